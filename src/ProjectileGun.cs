/*
 * A 10-round weapon that loops its shoot animation and sound while firing and stops both on
 * release. Its Update override only resets a 0.025 s countdown while firing and casts no rays.
 */
using UnityEngine;

public class ProjectileGun : Weapon {

	private float counter;

	public override int getMagazineSize() {
		return 10;
	}

	protected override void startShooting() {
		animation.wrapMode = WrapMode.Loop;
		animation.Play("Shoot");
		shootSound.Play();
	}
	
	protected override void stopShooting() {
		shootSound.Stop();
		setShotEffectEnabled(false);
	}

	public override void Start() {
		base.Start();
		
		animation["Shoot"].speed = 12;
		counter = 0;
	}
	
	public override void Update() {
		base.Update();
		
		if (isShooting()) {
			counter -= Time.deltaTime;
			if (counter <= 0) {
				counter = 0.025f;
			}
		} else {
			counter = 0;
		}
	}
}
