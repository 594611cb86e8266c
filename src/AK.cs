/*
 * A fully automatic weapon with a 35-round magazine. Firing is paced by a countdown: every 0.047 s
 * a toggle flips, and a round fires only when the toggle turns on, so rounds leave about 0.094 s
 * apart while firing is held. Each round adds 0.95 to the look rotation, plays the shot sound,
 * casts a ray and spends one round. An empty magazine plays the dry-fire sound instead.
 */
using UnityEngine;

public class AK : Weapon {

	private float counter;
	private int shotCounter;
	private bool shootSwitch;

	public override int getMagazineSize() {
		return 35;
	}

	protected override void startShooting() {
		animation.wrapMode = WrapMode.Loop;
		if (!carrier) {
			animation.Play("Shoot");
		}
		shotCounter = 0;
	}

	protected override void stopShooting() {
		setShotEffectEnabled(false);
	}
	
	public override void Start() {
		base.Start();

		animation["Shoot"].speed = 12;
		counter = 0;
		
		reloadTime = 1.9f;
		
		ammo = 210;
	}
	
	public override void Update() {
		
		base.Update();
		
		if (counter > 0) {
			counter -= Time.deltaTime;
		}
		
		if (isShooting()) {
			if (counter <= 0) {
				counter = 0.047f;
				shootSwitch = !shootSwitch;
				setShotEffectEnabled(shootSwitch && isWarSetting());
				if (carrier) {
					carrier.shotCallback(shootSwitch);
				}
				if (shootSwitch) {
					shotCounter++;
					if (magazine > 0) {
						if (mouseLook)
							mouseLook.addRotationY(0.95f);
						if (shootSound)
							shootSound.Play();
						// The third argument is false on every sixth round of a burst (shotCounter
						// 6, 12, …) and true on all others.
						rayShoot(10, 0.5f, shotCounter % 6 != 0);
						magazine--;
						if (magazine == 0) {
							animation.Stop();
						}
					} else {
						setShotEffectEnabled(false);
						if (dryShootSound)
							dryShootSound.Play();
					}
				}
			}
		} else {
			setShotEffectEnabled(false);
			shootSwitch = false;
		}
	}
}
