/*
 * Base class for a weapon whose firing and reloading run through pressFire, releaseFire and a
 * reload countdown that Update runs down before reloadingFinished refills the magazine from
 * reserve ammo. rayShoot casts a ray from rayOrigin, damages any BodyPart or TargetArea it hits,
 * spawns an impact effect up the hit object's parents and may throw a rigid ball. setVisualMode
 * mutes the weapon sounds outside war mode and sets the ball sound the opposite way. Subclasses
 * supply startShooting, stopShooting and getMagazineSize, and Start must run first to set up
 * layers, effects and the magazine.
 */
using UnityEngine;

public abstract class Weapon : GameLogicObject, ISwitchable {
	
	public AudioSource shootSound;
	public AudioSource reloadSound;
	public AudioSource startReloadSound;
	public AudioSource dryShootSound;
	
	public MouseLook mouseLook;
	public int additionalLayer;
	
	public Texture aimCross;
	public Texture cuteCross;
	
	public Transform ballTransform;
	public Renderer ballRenderer;
	public GameObject rigidBall;
	
	protected bool shooting;
	private bool noFade;
	
	public Transform rayOrigin;
	
	/// <summary>
	/// Reserve rounds; each finished reload takes magazineSize from it.
	/// </summary>
	protected int ammo;
	protected int magazineSize;
	protected int magazine;
	
	/// <summary>
	/// Any positive value means a reload is running.
	/// </summary>
	private float reloadTimer;
	protected float reloadTime;
	private float lastShotTime;
		
	protected bool stopped;
	
	protected Enemy carrier;
	
	protected int rayCastLayer;
	protected int worldRayCastLayer;
	
	protected float lifeTime;
	
	protected Transform shotEffect1;
	protected Renderer shotEffect1Renderer;
	
	protected Transform shotEffect2;
	protected Renderer shotEffect2Renderer;
	
	protected Light shotEffectLight;
	
	public string curAnim;
			
	public virtual void Start () {
		base.Start ();
		
		shooting = false;
		noFade = true;
						
		shotEffect1 = transform.Find("Armature/main/shot_effect");
		if(shotEffect1)
			shotEffect1Renderer = shotEffect1.GetComponent("Renderer") as Renderer;
	
		shotEffect2 = transform.Find("Armature/main/shot_effect_back");
		if(shotEffect2)
			shotEffect2Renderer = shotEffect2.GetComponent("Renderer") as Renderer;
				
		Transform l = transform.Find("Armature/main/shot_effect_light");
		if(l)
			shotEffectLight = l.GetComponent<Light>();
		else
			shotEffectLight = null;
		
		setShotEffectEnabled(false);
		
		magazineSize = getMagazineSize();
		magazine = magazineSize;
		stopped = false;
		// Keeps the ball visible and the gap since the last shot large before any shot is fired.
		lastShotTime = -10f;
		
		// Bits 0, 9 and 13 form the world mask; normal shots add additionalLayer, wrapped to
		// 0..31, so for example 10 adds 1024.
		rayCastLayer = (1<<0)|(1<<9)|(1<<13);
		worldRayCastLayer = rayCastLayer;
		rayCastLayer |= 1<<(additionalLayer&31);
		
		animation["Reload"].wrapMode = WrapMode.Once;
		animation["Jump"].wrapMode = WrapMode.Once;
		animation["Stand"].wrapMode = WrapMode.Loop;
		animation["Walk"].wrapMode = WrapMode.Loop;
		
		setVisualMode(gameLogic.getVisualMode());
	}
	
	protected bool isWarSetting() {
		return gameLogic.isWarSetting();
	}
	
	protected abstract void startShooting ();
	
	protected abstract void stopShooting ();

	public virtual bool isMachineGun() {
		return true;
	}
	
	public void setCarrier(Enemy carrier) {
		this.carrier = carrier;
	}
	
	public void setNoFade(bool noFade) {
		this.noFade = noFade;
	}
	
	public int getAmmo() {
		return ammo;
	}
	
	public void setAmmo(int ammo) {
		this.ammo = ammo;
	}

	public int getMagazine() {
		return magazine;
	}
	
	public abstract int getMagazineSize();
	
	public void refillMagazine() {
		// Reload only acts if the magazine is not already full.
		ammo = getMagazineSize();
		reload();
	}
	
	public float getLastShotTimeDiff() {
		return lifeTime-lastShotTime;
	}
	
	protected void setShotEffectEnabled(bool enabled) {
		if(shotEffect1) {
			// (int)(Random.value*100+50)/50 is 1 or 2, or 3 only at exactly 1.0, so the turn is
			// 180, 270 or 360 degrees; e.g. 0.3 gives 80, then 1, then 180.
			shotEffect1.Rotate(0, (int)(Random.value*100+50)/50*90+90, 0);
			shotEffect1Renderer.enabled = enabled;
		}
		
		if(shotEffect2) {
			shotEffect2.Rotate(0, (int)(Random.value*100+50)/50*90+90, 0);
			shotEffect2Renderer.enabled = enabled;
		}
		
		if(shotEffectLight)
			shotEffectLight.enabled = enabled;
	}
	
	/// <summary>
	/// With onlyWorld set, only the world layers are hit and the carrier callback, the ball and the
	/// shot time are skipped.
	/// </summary>
	public void rayShoot(float damage, float force, bool onlyWorld) {
		
		if(rayOrigin) {
			
			if(!onlyWorld && carrier)
				carrier.rayShootCallback();
			
			bool wars = gameLogic.isWarSetting();
	
			RaycastHit hit = new RaycastHit();
			Vector3 dir = rayOrigin.TransformDirection(Vector3.forward);
			
			GameObject ball = null;
			if(rigidBall && !onlyWorld) {
				
				ballTransform.animation.Play("Throw");
				ballTransform.audio.Play();
				
				ball = (GameObject) Instantiate(rigidBall, transform.position, transform.rotation);
				if(isWarSetting())
					ball.audio.volume = 0;
			}

			Enemy enemy = null;
						
			if(!onlyWorld)
				lastShotTime = lifeTime;
			
			// The ray starts one unit ahead of rayOrigin and reaches 60 units.
			if (Physics.Raycast (rayOrigin.position+dir, dir, out hit, 60.0f, onlyWorld ? worldRayCastLayer : rayCastLayer)) {
				
				Transform obj = hit.transform;			

				BodyPart bodyPart = obj.GetComponent<BodyPart>();
				if(bodyPart)
					bodyPart.hit(damage, dir*force);
				
				TargetArea ta = obj.GetComponent<TargetArea>();
				if(ta) {
					ta.hit(damage, dir*force);
					
					Transform e = ta.transform.parent;
					if(e != null)
						enemy = e.GetComponent<Enemy>();
					
					// A ball that hits an enemy goes to it with collision off, which skips the
					// launch step below.
					if(enemy && rigidBall && !onlyWorld) {
						ball.collider.enabled = false;
						enemy.setHitBall(ball, ta.transform);
					}
				}
				
				// Only when the hit transform has no Enemy does the loop climb its parents to the
				// first ImpactEffect or Surface, with ImpactEffect winning on the same object.
				if( !obj.GetComponent<Enemy>() ) {
					while (obj != null) {
						ImpactEffect ie = obj.GetComponent<ImpactEffect>();
						if(ie == null) {
							Surface s = obj.GetComponent<Surface>();
							if(s != null) {
								s.hitAt(obj, hit.point, dir, hit.normal, force, wars);
								break;
							}
						}
						else
						{
							ie.spawn(obj, hit.point, dir, hit.normal, wars);
							break;
						}
						obj = obj.transform.parent;
					}
				}
			}
			
			// A free ball flies at 18 units per second plus 2.5 upward and is destroyed after 8
			// seconds.
			if(rigidBall && !onlyWorld && !enemy) {
				float speed = 18.0f;
				ball.rigidbody.velocity = speed*dir + Vector3.up*2.5f;	
				Destroy(ball, 8);
			}
			
			if(ball)
				ball.rigidbody.angularVelocity = new Vector3(Random.value, Random.value, Random.value) * 10;
			
		}
	}
	
	public virtual void reload() {		
		// Shooting is cleared even when no reserve ammo remains to start the timer.
		if(magazine < magazineSize) {
			
			shooting = false;
			if(ammo > 0) {
				
				if(startReloadSound)
					startReloadSound.Play();

				reloadTimer = reloadTime;
				
				if(reloadSound)
					reloadSound.Play();
				
				if(!carrier) {
					curAnim = "Reload";
					animation.Play("Reload"); 

					if(ballTransform)
						ballTransform.animation.Play("NewBall");
				}
			}
		}
	}
		
	public virtual void stop() {
		if(reloadSound)
			reloadSound.Stop();		
		// Set before releaseFire to block its automatic reload; zeroing the timer cancels a reload
		// without calling reloadingFinished.
		stopped = true;
		releaseFire();
		reloadTimer = 0;
		animation.Stop();
		if(ballTransform)
			ballTransform.animation.Stop();
	}
		
	protected virtual void reloadingFinished() {
		// The full size leaves the reserve whatever rounds were still loaded, clamped at zero;
		// e.g. 45 with size 30 leaves 15.
		ammo -= magazineSize;
		if(ammo < 0)
			ammo = 0;
		magazine = magazineSize;
	}
	
	public bool isReloading() {
		return reloadTimer > 0;
	}

	public bool isNoFade() {
		return noFade;
	}
	
	public bool isShooting() {
		return shooting; 
	}
	
	public void pressFire() {
		
		// With an empty magazine but reserve ammo, pressing reloads instead of firing.
		if(!isReloading() && !shooting) {
			
			if(magazine == 0 && ammo == 0) {
				if(dryShootSound)			
					dryShootSound.Play();
			}
			else if(magazine > 0) {
				shooting = true;
				startShooting();
			}
			else if(ammo > 0) {
				reload();
			}
		}
	}
	
	public void releaseFire() {
		// Skipped when the weapon is stopped or already reloading.
		if(!stopped && !isReloading() && magazine <= 0)
			reload();

		if(shooting) {
			noFade = true;
			stopShooting();
		}
		
		shooting = false;
	}
	
	public virtual void Update () {
		base.Update();
		
		lifeTime += Time.deltaTime;
		
		if(isReloading()) {
			reloadTimer -= Time.deltaTime;

			if(reloadTimer < 0)
				reloadingFinished();
		}
			
		// The ball is hidden for 0.1 seconds after each shot and while the magazine is empty.
		if(ballRenderer)
			ballRenderer.enabled = magazine > 0 && lifeTime-lastShotTime > 0.1f;
	}
		
		
	public virtual void drawCross(GameLogic gameLogic) {
		// War setting draws the larger aimCross, otherwise the smaller cuteCross.
		if(!isReloading() && magazine > 0) {
			if(isWarSetting())
				GUI.DrawTexture(gameLogic.projCenteredRect(0, 0, 0.10f), aimCross, ScaleMode.ScaleToFit);
			else
				GUI.DrawTexture(gameLogic.projCenteredRect(0, 0, 0.065f), cuteCross, ScaleMode.ScaleToFit);
		}
	}
		
	public virtual void setVisualMode(int mode) {
		// c is 1 only in WAR_MODE; weapon sounds get c and the ball audio gets 1-c, so one of the
		// two sets is silent.
		float c = mode != GameLogic.WAR_MODE ? 0 : 1;
		
		shootSound.volume = c;
		if(reloadSound)
			reloadSound.volume = c;
		if(startReloadSound)
			startReloadSound.volume = c;
		if(dryShootSound)
			dryShootSound.volume = c;
		
		// Follows gameLogic's setting, not the mode argument.
		if(!isWarSetting())
			setShotEffectEnabled(false);

		if(ballTransform)
			ballTransform.audio.volume = 1-c;

	}
			
}
