/*
 * A burst weapon: each press fires up to shotsPerClick rounds and then releases fire on its own. A
 * toggle flips every 0.044 s and rounds fire only when it turns on, so burst rounds come about
 * 0.088 s apart. Because isMachineGun is false, Player does not release fire when the button goes
 * up.
 */
using UnityEngine;

public class Rifle : Weapon {

	private int shotsPerClick = 3;

	private float counter;
	private bool shootSwitch;
	private int shotCounter;

	public override int getMagazineSize() {
		return 120;
	}

	protected override void startShooting() {
		shotCounter = 0;
		if (!carrier) {
			if (magazine > 0) {
				curAnim = "Shoot";
				animation.Play("Shoot");
			}
		}
	}

	protected override void stopShooting() {
		setShotEffectEnabled(false);
	}
	
	public override void Start() {
		base.Start();
		
		animation["Shoot"].speed = 12;
		animation["Walk"].speed = 1.3f;
		counter = 0;
		
		reloadTime = 1.05f;
	}
	
	public override bool isMachineGun() {
		return false;
	}
	
	public override void Update() {
		
		base.Update();
		
		if (counter > 0) {
			counter -= Time.deltaTime;
		}
		
		if (isShooting()) {
			if (counter <= 0) {
				// In the war setting the three rounds add +1.05, -1.05 and +1.05 to the look
				// rotation, so this final -1.05 returns the view to where the burst began.
				if (shotCounter >= shotsPerClick) {
					if (mouseLook && isWarSetting())
						mouseLook.addRotationY(-1.05f);
					releaseFire();
				} else {
					counter = 0.044f;
					shootSwitch = !shootSwitch;
					setShotEffectEnabled(shootSwitch && isWarSetting());
					if (carrier) {
						carrier.shotCallback(shootSwitch);
					}
					if (shootSwitch) {
						shotCounter++;
						if (magazine > 0) {
							if (mouseLook && isWarSetting())
								mouseLook.addRotationY(1.05f * (shotCounter % 2 == 1 ? 1 : -1));
							if (shootSound)
								shootSound.Play();
							// The third argument is false only on the first round of the burst.
							rayShoot(50, 0.5f, shotCounter != 1);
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
			}
		} else {
			setShotEffectEnabled(false);
			shootSwitch = false;
		}
	}
}
