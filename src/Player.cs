/*
 * The player body reads fire and movement input to drive the current weapon and chooses the Walk,
 * Stand or Jump animation for both the weapon and the ball. It takes damage scaled by shield and
 * shows a full-screen flash after hits. The flash alpha decays by 3% each physics step and is
 * shown only in the war setting or after death: red in war, black otherwise.
 */
using UnityEngine;

public class Player : Body, ISwitchable {

	private bool ENABLE_CHEAT_BUTTONS = false;

	public Weapon curWeapon;
	public Transform curBall;
	
	protected int jumping;
	protected GUITexture flashTex;
	private float flash;
	private float flashRed;
	private AudioSource warSound;
	private Vector3 spawnPosition;

	private float shield = 1.0f;
	
	public CharacterMotorMovement charMovement;
	
	public override void Start() {
		base.Start();
		
		jumping = 0;
		hitPoints = getMaxHealth();
		
		// A 1×1 white texture stretched over the screen serves as the tinted overlay; the object's
		// x and y scale of 0 leaves the pixel inset alone to set its size.
		Texture2D t = new Texture2D(1, 1);
		t.SetPixel(0, 0, Color.white);
		t.Apply();
		GameObject o = new GameObject("Flash");
		o.transform.localScale = new Vector3(0, 0, 1);
		flashTex = (GUITexture) o.AddComponent("GUITexture");
		flashTex.pixelInset = new Rect(0, 0, Screen.width + 1, Screen.height + 1);
		flashTex.texture = t;
		flash = 0;
		refreshFlash();
		flashRed = 1;
		
		motorSpeed = 7.05f;
		
		warSound = transform.Find("Main Camera/WarSound").GetComponent<AudioSource>();
		
		curBall.animation["Walk"].speed = 1.8f;
	}

	public void setVisible(bool visible) {
		if (visible)
			transform.position = spawnPosition;
		else {
			spawnPosition = transform.position;
			transform.position = new Vector3(1000, 1000, 1000);
		}
	}
	
	public void refreshFlash() {
		flashTex.enabled = flash > 0.01f && (gameLogic.isWarSetting () || isDead());
		if (flashTex.enabled) {
			if (gameLogic.isWarSetting()) {
				flashTex.color = new Color(flashRed * 0.7f, 0, 0, flash * 0.3f);
			} else {
				flashTex.color = new Color(0, 0, 0, flash * 0.15f);
			}
		}
	}
	
	public void collectAmmo() {
		if (curWeapon) {
			curWeapon.refillMagazine();
		}
	}
	public void setFlashRed(float red) {
		flashRed = red;
	}
	public float getFlashRed() {
		return flashRed;
	}
	public float getFlashAlpha() {
		return flash;
	}
	public void setFlashAlpha(float alpha) {
		flash = alpha;
	}
	public float getMaxHealth() {
		return 750f;
	}

	public void setControlsEnabled(bool enabled) {
		GetComponent<MouseLook>().enabled = enabled;
		GetComponent<CharacterController>().enabled = enabled;
		GetComponent<CharacterMotor>().enabled = enabled;
		transform.FindChild("Main Camera").GetComponent<MouseLook>().enabled = enabled;
	}
	
	/// <summary>
	/// Returning when the clip is already current keeps a request repeated every frame from
	/// restarting the blend. When the weapon's no-fade flag is set, the weapon and the ball switch
	/// straight to the clip without crossfading.
	/// </summary>
	private void playAnim(string anim) {
		if (curWeapon.curAnim == anim)
			return;
		curWeapon.curAnim = anim;
		if (!curWeapon.isNoFade()) {
			curWeapon.animation.CrossFade(anim);
			curBall.animation.CrossFade(anim);
		} else {
			curWeapon.animation.Play(anim, PlayMode.StopAll);
			curBall.animation.Play(anim, PlayMode.StopAll);
		}
	}
	
	public void FixedUpdate() {
		flash *= 0.97f;
		refreshFlash();
	}

	public override void Update() {
		base.Update();
		
		if (gameLogic.isTitleScreen()) {
			return;
		}

		if (!isDead() && !gameLogic.isPaused()) {
			if (Input.GetButtonDown("Fire")) {
				curWeapon.pressFire();
				// jumping is 1 after a fire press, 2 while airborne from a jump (which blocks
				// Walk/Stand until landing), and 0 once grounded.
				jumping = 1;
			}
			
			if (Input.GetButtonUp("Fire") && curWeapon.isMachineGun()) {
				curWeapon.releaseFire();
			}
			
			if (ENABLE_CHEAT_BUTTONS && Input.GetButtonUp("Cheat1")) {
				hitPoints += 200;
			}
			
			// On landing after a jump or a fire press, no-fade holds only for the rest of this
			// frame, since the end of Update clears it, so the Walk or Stand chosen below snaps
			// in.
			if (controller.isGrounded) {
				if (jumping > 0) {
					curWeapon.setNoFade(true);
				}
				jumping = 0;
			}
			if (motor.IsJumping() && jumping == 0) {
				jumping = 2;
				if (!curWeapon.isShooting() && !curWeapon.isReloading()) {
					playAnim("Jump");
				}
			}
			
			if (!curWeapon.isShooting()) {
				if (jumping < 2 && !curWeapon.isReloading() && curWeapon.getLastShotTimeDiff() > 0.3f) {
					float horizontal = Input.GetAxis("Horizontal");
					float vertical = Input.GetAxis("Vertical");
					if (horizontal != 0 || vertical != 0) {
						playAnim("Walk");
					} else {
						playAnim("Stand");
					}
				}
			}
		}
		curWeapon.setNoFade(false);
	}
	
	public override void hit(TargetArea targetArea, float damage, Vector3 force) {
		if (!isDead()) {
			hitPoints -= damage * shield;
			flash = 1;
		}
		if (hitPoints < 0)
			hitPoints = 0;
	}

	public void setVisualMode(int mode) {
		if (mode == GameLogic.CUTE_MODE) {
			flashTex.enabled = false;
		}
		warSound.volume = mode == GameLogic.WAR_MODE ? 1 : 0;
	}
}
