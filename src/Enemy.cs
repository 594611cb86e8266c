/*
 * Drives one enemy made of a soldier model and a dog model moving as one body. Start caches child
 * transforms, sets up layered animations on both models and then calls restart to reset combat
 * state. Each Update picks a dog material by distance; while alive it tracks line of sight, fires
 * and reloads the carried Weapon, moves toward a smoothed player position and turns to face it.
 * After death it shows a caught ball, freezes and later destroys itself. hit lowers hit points and
 * plays a hit reaction or calls die, and lifeTime measured against lastHitTime times all
 * hit-related effects.
 */
using UnityEngine;

public class Enemy : Body, ISwitchable
{
	/// <summary>
	/// Seconds after a hit before upperBodyState returns to 0 and shooting may start again.
	/// </summary>
	public const float HIT_TIME = 2.5f;

	/// <summary>
	/// Seconds after a hit during which movement is held at 0.3 speed and dog animations are not
	/// refreshed.
	/// </summary>
	public const float SLOWDOWN_TIME = 0.7f;

	public float startHitPoints = 100.0f;

	protected Player player;

	Transform soldier;
	Transform dog;
	Transform animObj;
	Transform dogMesh;

	protected Transform mouthBall = null;


	/// <summary>
	/// Seconds spent in the current state; switchState resets it.
	/// </summary>
	float stateTimer = 0;


	protected float lifeTime = 0;
	/// <summary>
	/// 0 lets the enemy shoot, 1 means reloading, 2 means a hit reaction is playing.
	/// </summary>
	protected int upperBodyState = 0;

	enum State { None = 0, Standing, Running, StandAndShoot, Dead };


	protected AnimationState holdAnim = null;
	protected AnimationState shootAnim = null;
	protected AnimationState reloadAnim = null;
	protected AnimationState[] hitAnims = null;
	protected AnimationState barkAnim = null;
	protected AnimationState curDogAnim = null;


	protected Weapon curWeapon = null;

	protected Vector3 viewPos;
	
	protected Transform shootOrigin = null;

	protected bool spawning = false;

	protected float vertAngleLook = 0;
	protected float vertAngleShoot = 0;
	protected float horAngle = 0;

	protected float hitTimer = 0;

	protected Random random;

	protected int curHitAnim = 0;

	protected AnimationState curHitAnimState = null;

	/// <summary>
	/// Reset to 0 when both view rays hit something; otherwise it grows by frame time, and shooting
	/// waits until it exceeds 1 second.
	/// </summary>
	protected float seesTarget = 0;

	/// <summary>
	/// Compared with lifeTime; restart sets -10 so no hit window is open at the start.
	/// </summary>
	protected float lastHitTime = 0;



	protected bool  freeze = false;


	protected Transform   targetMiddleTransf = null;
	protected Transform   targetTopTransf = null;

	protected Vector3 targetLookDelta;
	protected float   targetLookDistance;
	protected Vector3 targetLookDir;

	/// <summary>
	/// Layer mask the view raycasts test against.
	/// </summary>
	protected int viewLayer = (1 << 9) | (1 << 13) | (1 << 0); 

	/// <summary>
	/// Seconds a hit ball takes to fly from its start point to hitArea.
	/// </summary>
	protected float catchBallTime = 0.5f;

	protected GameObject hitBall = null;
	protected Transform  hitArea = null;
	protected Vector3    hitBallStartPos;

	public int score = 25;

	public GameObject hitParticles = null;
	public GameObject catchParticles = null;

	private State state;

	public Transform freeWeapon = null;

	public AudioSource barkSound;

	public AudioClip[] dieSounds;


	public Material[] dogMats = null;

	/// <summary>
	/// -1 matches no LOD index, so the first Update always assigns a material.
	/// </summary>
	private int curMatId = -1;

	private void   setWeapon(Weapon weapon)
	{
		curWeapon = weapon;
		weapon.setCarrier(this);
		// The huge reserve means only the magazine running empty triggers reloads.
		weapon.setAmmo(5000000);
	}


	public void restart()
	{
		// None makes the next switchState play its animation without a crossfade.
		state = State.None;

		dead = false;

		soldier.animation.Play("Hold_mg");

		hitPoints = startHitPoints;
		
		vertAngleLook = 0;
		
		upperBodyState = 0;
		hitTimer = 0;
		curHitAnim = 0;
		
		seesTarget = 0;
		
		lastHitTime = -10;
		
		freeze = false;

		lifeTime = 0;

		hitBall = null;
	}
	

	public override void Start()
	{

		base.Start();
	
		slowDownDelay = 0.6f;

		player = playerObject.GetComponent<Player>();

		soldier = transform.Find("soldier");
		dog     = transform.Find("cuteDog");
		dogMesh = transform.Find("cuteDog/cuteDog");

		shootOrigin = transform.Find("soldier/SoldierArmature/Hips/Spine/RayOrigin");


		targetMiddleTransf = transform.Find("cuteDog/TargetAreaTop");
		targetTopTransf = transform.Find("cuteDog/TargetAreaMiddle");

		soldier.animation.wrapMode = WrapMode.Loop;

		// Indexes up to 5, so dieSounds must hold at least six clips.
		soldier.audio.clip = dieSounds[(int)(Random.value * 6) % 6];



		holdAnim = soldier.animation["Hold_mg"];
		shootAnim = soldier.animation["Shoot"];


		setWeapon(transform.GetComponentInChildren<Weapon>());

		hitAnims = new AnimationState[3];
		

		// Requires a scene object named WaterCollider with a collider.
		Physics.IgnoreCollision(collider,GameObject.Find("WaterCollider").collider, true);
		

		if(player)
		{
			viewPos = player.transform.position;
		}

		



		// animConfig reads clips from animObj, so these calls configure the soldier.
		animObj = soldier;

		
		animConfig("Run_forward",true);
		animConfig("Shoot",false,1.5f);

		animConfig("Death",false);
		animConfig("Death_back",false); 


		// Layer 1 pose limited to the spine; speed 0 means its time is set by hand each frame to
		// aim up or down.
		holdAnim.layer = 1;
		holdAnim.weight = 1;
		holdAnim.AddMixingTransform(transform.Find("soldier/SoldierArmature/Hips/Spine"));
		holdAnim.speed = 0f;


		shootAnim.layer = 2;
		shootAnim.weight = 1;
		shootAnim.speed = 1.0f;
		shootAnim.blendMode = AnimationBlendMode.Additive;
		// Additive and held on its last frame until shotCallback restarts it.
		shootAnim.wrapMode = WrapMode.ClampForever;
			
		// Reload and the three hit reactions play on the upper body only, through the spine mixing
		// transform.
		reloadAnim = animConfig("Reload",1,"Hips/Spine");
		
		hitAnims[0]= animConfig("Hit_LeftArm",1,"Hips/Spine");
		hitAnims[1] = animConfig("Hit_Body",1,"Hips/Spine");
		hitAnims[2] = animConfig("Hit_RightArm",1,"Hips/Spine");

		foreach(AnimationState anim in hitAnims)
		{
			anim.speed = 1.4f;
		}





		// From here animObj points at the dog; the layered animConfig overload always mixes
		// soldier bones, so it is used only above.
		animObj = dog;

		mouthBall = transform.Find("cuteDog/Armature/Main/Neck/Head/Ball_lowPoly");
		mouthBall.renderer.enabled = false;

		curDogAnim = null;
		
		dog.animation["Run"].speed = 1.9f;
		dog.animation["Walk"].speed = 2.4f;
		dog.animation["Wait"].speed = 0.9f;

		dog.animation["Jump_sommersault"].speed = 1.1f;

		dog.animation["Jump_miss"].speed = SLOWDOWN_TIME;

		barkAnim = dog.animation["Bark"];
		
		// Additive on layer 1 and limited to the head, so a bark overlays whatever the dog body
		// plays.
		barkAnim.layer = 1;
		barkAnim.weight = 1;
		barkAnim.wrapMode = WrapMode.ClampForever;
		barkAnim.AddMixingTransform(transform.Find("cuteDog/Armature/Main/Neck/Head"));

		barkAnim.blendMode = AnimationBlendMode.Additive;




		random = new Random();


		motorSpeed = 7.1f;

		// Runs after animation setup because restart plays Hold_mg.
		restart();

		setVisualMode(gameLogic.getVisualMode());
	}


	/// <summary>
	/// Crossfades only on change, so calling every frame does not restart the clip.
	/// </summary>
	protected void setDogAnimation(AnimationState anim, float crossFade)
	{
		if(anim != curDogAnim)
		{
			dog.animation.CrossFade(anim.name, crossFade);
			curDogAnim = anim;
		}
	}

	protected void setDogAnimation(string anim, float crossFade)
	{
		AnimationState state = dog.animation[anim];

		setDogAnimation(state, crossFade);
	}

	protected void refreshDogAnimation()
	{
		// During the hit window the dog's hit animation plays undisturbed; clearing curDogAnim
		// forces a fresh crossfade when the window closes.
		if(lifeTime - lastHitTime  > SLOWDOWN_TIME)
		{
			switch(state)
			{
				case State.Running:
			{
				if(curWeapon.isReloading())
					setDogAnimation("Walk",0.4f);
				else
					setDogAnimation("Run",0.4f);

			}
				break;
				case State.StandAndShoot:
			{
				if(curWeapon.isReloading())
					setDogAnimation("Stand",0.35f);
				else
					setDogAnimation("Wait",0.35f);

			}
				break;
				default:
					break;
					
			}
		}
		else
		{
				curDogAnim = null;
		}
	}

	public float    getStateTimer()
	{
		return stateTimer;
	}


	//----------------------------------------------------------------------------
	private AnimationState animConfig(string key,int layer, string bone)
	{
		AnimationState anim = animObj.animation[key];
		
		anim.layer = layer;
		anim.weight = 1;
		anim.wrapMode = WrapMode.ClampForever;
		anim.AddMixingTransform(transform.Find("soldier/SoldierArmature/" + bone));
		
		return anim;
	}
	
	private void animConfig(string key, bool loop,float speed)
	{
		animObj.animation[key].speed = speed;
		
		if(loop)
			soldier.animation[key].wrapMode = WrapMode.Loop;
		else
			soldier.animation[key].wrapMode = WrapMode.Once;
	}
	
	private void animConfig(string key, bool loop)
	{
		animConfig(key,loop,1f);
	}
	
	private void playAnim(string anim, bool fade )
	{
		if(fade)
			soldier.animation.CrossFade(anim);
		else
			soldier.animation.Play(anim, PlayMode.StopSameLayer);
	}

	private void playAnimDog(string anim, bool fade )
	{		
		if(fade)
			dog.animation.CrossFade(anim);
		else
			dog.animation.Play(anim, PlayMode.StopSameLayer);
	}
	
	
	private void    switchState(State newState)
	{
		// Same-state calls do nothing, so stateTimer keeps counting time in the current state.
		if(state != newState)
		{
			stateTimer = 0;
			
			// The first transition out of None plays instantly instead of fading; Dead has no
			// case, so it only resets the timer.
			bool fade = state != State.None;
			
			state = newState;
			
			switch(state)
			{
			case State.Running:

				playAnim("Run_forward",fade);


				break;
			case State.StandAndShoot:

				playAnim("Stand",fade);

				break;
			}
		}
	}
	
	public void    shotCallback(bool flash)
	{
		if(flash)
		{
			// Stop then Play restarts the recoil from frame zero on every flash shot.
			soldier.animation.Stop("Shoot");
			soldier.animation.Play("Shoot");

		}
	}

	public void    spawn()
	{
		spawning = true;
	}
	
	public void    stopSpawn()
	{
		spawning = false;

		targetRendererEnabled(true);
	}
	
	public void    reload()
	{
		curWeapon.releaseFire();
		curWeapon.reload();
		
		upperBodyState = 1;

		soldier.animation.CrossFade("Reload", 0.3f);


	}
	
	public void    stopReloading()
	{
		upperBodyState = 0;
	}

	protected void shoot()
	{
		curWeapon.pressFire();
	}

	public void rayShootCallback()
	{
		dog.animation.Stop("Bark");
		dog.animation.Play("Bark");

		barkSound.Play();
	}


	
	public override void Update()
	{
		base.Update();

		stateTimer += Time.deltaTime;

		// Uses the smoothed viewPos, not the player's exact position.
		targetLookDelta = viewPos - transform.position;
		targetLookDistance = targetLookDelta.magnitude;
		targetLookDir = targetLookDelta.normalized; 



		if(dead)
		{
			// True unless the player's forward points back toward this enemy, i.e. the player
			// faces away or sideways; cleanup also proceeds beyond 120 units or after 150 seconds.
			bool viewTowardsEnemy = Vector3.Dot(player.transform.forward, targetLookDir) > -0.01f;
			
			if(viewTowardsEnemy || targetLookDistance > 120f || stateTimer > 150f)
			{
				// The dog is removed after 25 seconds dead and the whole enemy after 45.
				if(stateTimer > 25f)
				{
					if(dog != null && dog.gameObject != null)
					{
						Destroy(dog.gameObject);
						dog = null;
					}

					if(stateTimer > 45f)
						Destroy(gameObject);
				}
			}

		}






		// Aims at a point 0.45 below viewPos.
		Vector3 shootDir = viewPos - transform.position - Vector3.up * 0.45f;

		float distToTarget = shootDir.magnitude;


		Vector3 viewDir = shootDir.normalized;




		// Truncated distance picks the LOD: 2.9 gives 0, 8.5 gives 1, 19.7 gives 2, 34 gives 3,
		// and anything from 35 gives 4.
		int distCat = (int)distToTarget;
		int newLod = 0;
		

		if(distCat < 3)
			newLod = 0;
		else if(distCat < 9)
			newLod = 1;
		else if(distCat < 20)
			newLod = 2;
		else if(distCat < 35)
			newLod = 3;
		else
			newLod = 4;


		// Clamped so fewer materials than five still work.
		if(newLod >= dogMats.GetLength(0))
			newLod = dogMats.GetLength(0) - 1;



		if(newLod != curMatId)
		{
			if((dog != null) && (dog.gameObject != null))
				dogMesh.renderer.material = dogMats[newLod];

			curMatId = newLod;

		}


		// Material LOD runs even outside the game; everything below needs an active game and no
		// freeze.
		if(!gameLogic.inGame())
			return;



		if(freeze)
			return;

		if (!dead)
		{
			// Called every frame, so it pins the factor; once neither case holds, Body.Update lets
			// it recover.
			if(lifeTime - lastHitTime < SLOWDOWN_TIME)
				setSlowDown(0.3f);
			else if(curWeapon.isReloading())
				setSlowDown(0.58f);

			
			
			// base.Update ran first, so this is the already slowed speed for this frame.
			float moveDist = motor.movement.maxForwardSpeed * Time.deltaTime;



			soldier.animation["Run_forward"].speed = curSlowdown * 2f;





			// Two rays: one straight to viewPos and one to the lowered aim point.
			if(Physics.Raycast(shootOrigin.position, targetLookDir, targetLookDistance, viewLayer)
			   && Physics.Raycast(shootOrigin.position, viewDir, distToTarget, viewLayer))
				seesTarget = 0;
			else
				seesTarget += Time.deltaTime;
					                     
			                     
			if(spawning)
			{
				vertAngleLook = 0;

				// While spawning the enemy walks straight ahead after 0.15 seconds and does not
				// aim.
				if(stateTimer > 0.15f)
				{
					switchState(State.Running);
					
					controller.Move(transform.TransformDirection(Vector3.forward) * moveDist);
					
					
				}
			}
			else
			{ 
				Vector3 targetLookDirXZ = new Vector3(viewDir.x,0,viewDir.z); 

				Vector3 horizDir = targetLookDirXZ.normalized; 
				
				
				
				if(upperBodyState == 1)
				{
					if(!curWeapon.isReloading())
						stopReloading();
					
					// Returns to the hold pose once the reload clip has finished.
					if(reloadAnim.time >= reloadAnim.length)
						soldier.animation.CrossFade("Hold_mg",0.3f);
				}
				
				if(upperBodyState >= 2)
				{
					hitTimer += Time.deltaTime;
					
					if(curHitAnimState != null && curHitAnimState.time >= curHitAnimState.length)
					{
						soldier.animation.CrossFade("Hold_mg",0.3f);
						curHitAnimState = null;
					}
					
					// Only after HIT_TIME can shooting start again.
					if(hitTimer >= HIT_TIME)
						upperBodyState = 0;
				}
				
				
				
				if(seesTarget > 0) 
				{
					if(curWeapon.getMagazine() <= 0 && !curWeapon.isReloading())
						reload();
					
					// Fires only within 19 units, with the upper body idle, after the 1-second
					// delay, and when not already firing or reloading.
					if(targetLookDistance < 19f && upperBodyState == 0)
					{
						if(seesTarget > 1f && !curWeapon.isShooting() && !curWeapon.isReloading())
							shoot();
					}
					else
					{
						if(curWeapon.isShooting())
							curWeapon.releaseFire();
					}
					
					
					
					
				}
				else 
				{
					if(curWeapon.isShooting())
						curWeapon.releaseFire();
					
				}
				
				
				// Hysteresis: a running enemy keeps running until within 4.5, a standing one waits
				// until the target is beyond 5.8; without a clear view it closes to 14.
				float viewDist = state != State.Running ? 5.8f : 4.5f;

				if(seesTarget <= 0)
				    viewDist = 14;
				
				if(targetLookDistance > viewDist)
				{
					switchState(State.Running);


					// Movement starts 0.2 seconds after switching to Running; the small upward
					// component keeps the move off the ground.
					if(stateTimer > 0.2 )
					{
						controller.Move(new Vector3(targetLookDir.x, 0.01f, targetLookDir.z) * moveDist);
					}
				}
				else
				{
					switchState(State.StandAndShoot);
				}
				
				
				if(!dead)
				{
					// Vertical angle is acos of the horizontal length: for direction (0.6, 0.8, 0)
					// that is acos(0.6) ≈ 0.93 rad, signed by y. The clamp to 1 keeps rounding
					// from making Acos return NaN.
					float horDirMag = Mathf.Sqrt(targetLookDir.x * targetLookDir.x + targetLookDir.z * targetLookDir.z);
					
					if(horDirMag > 0)
					{
						if(horDirMag > 1)
							horDirMag = 1;

						if(targetLookDir.y > 0)
							vertAngleLook = Mathf.Acos(horDirMag);
						else
							vertAngleLook = -Mathf.Acos(horDirMag);
						
						// Yaw measured from +z: horizDir (1,0,0) gives acos(0) = π/2, which
						// becomes 90 degrees below.
						if(horizDir.x > 0)
							horAngle = Mathf.Acos(horizDir.z);
						else
							horAngle = -Mathf.Acos(horizDir.z);


						horDirMag = Mathf.Sqrt(viewDir.x * viewDir.x + viewDir.z * viewDir.z);

						if(horDirMag > 1)
							horDirMag = 1;

						if(viewDir.y > 0)
							vertAngleShoot = Mathf.Acos(horDirMag);
						else
							vertAngleShoot = -Mathf.Acos(horDirMag);

						horAngle = horAngle / Mathf.PI * 180f;

						
						transform.rotation = Quaternion.Euler(new Vector3(0,horAngle,0));

						RaycastHit groundHit = new RaycastHit();

						if(Physics.Raycast(transform.position + Vector3.up * 0.2f,
						                   Vector3.down, out groundHit,10f, 1<<9))
						{
							// Tilts the body 30% of the way toward the ground normal.
							transform.rotation = Quaternion.FromToRotation(Vector3.up, (Vector3.up * 0.7f + groundHit.normal * 0.3f).normalized)
								* transform.rotation;
						}


						// Points both target areas' up axis at the target.
						targetMiddleTransf.rotation = Quaternion.FromToRotation(Vector3.up,targetLookDir);
						targetTopTransf.rotation = Quaternion.FromToRotation(Vector3.up,targetLookDir);
					}

				}			
			}
			
			// Maps the look angle into clip time: level gives 0.5, 45 degrees up gives 0.75, and
			// the result is capped at 0.9.
			holdAnim.time = 0.5f + vertAngleLook / Mathf.PI;
			
			if(holdAnim.time > 0.9f)
				holdAnim.time = 0.9f;
			
			
			// Pitch is negated because a positive x rotation turns the forward axis downward.
			shootOrigin.rotation = Quaternion.Euler(new Vector3(-vertAngleShoot/Mathf.PI * 180,horAngle,0));

			// Target areas are visible only after spawning and within 50 units.
			targetRendererEnabled(!spawning && targetLookDistance < 50f);

			refreshDogAnimation();

			
		}
		else if(lifeTime - lastHitTime > 1.2f)
		{
			// 1.2 seconds after the fatal hit the enemy freezes, so later Updates return early and
			// the dog stays sitting.
			freeze = true;

			if(dog != null)
			{
				dog.animation.CrossFade("Sit",0.4f);
			}

		}
		else if(mouthBall != null)
		{
			// Once the ball's flight time is over, the ball in the dog's mouth appears and the
			// flying ball is removed.
			if(lifeTime - lastHitTime > catchBallTime && !mouthBall.renderer.enabled)
			{
				mouthBall.renderer.enabled = true;

				Destroy(hitBall,0f);

				hitBall = null;
			}
		}


		
		if(hitBall)
		{
			// Fraction of the flight completed since the last hit.
			float f = (lifeTime - lastHitTime) / catchBallTime;

			// A dead enemy's ball flies the full path into the mouth; for a living enemy it stops
			// at 95% and bounces off.
			if(f <= (dead ? 1 : 0.95f))
			{
				float f2 = f * 2f - 1f;

				// Parabolic lift peaking at 1 mid-flight: f 0.25 gives f2 -0.5 and add 0.75.
				float add = 1f - f2 * f2;				
				
				hitBall.transform.position = hitBallStartPos * (1 - f) + hitArea.position * f + Vector3.up * add;
		
			}
			else if(!dead)
			{
				// The bounced ball gets its collider back and flies away from hitArea with some
				// random spread.
				hitBall.collider.enabled = true;

				Vector3 v = (hitBallStartPos - hitArea.position).normalized;

				hitBall.rigidbody.velocity = v * 4f  + Random.insideUnitSphere * 2;

				Destroy(hitBall, 8f);

				hitBall.audio.Play();
				hitBall = null;
			}
		}



		lifeTime += Time.deltaTime;

	}



	public void FixedUpdate()
	{
		// Each physics step closes 90% of the gap, so viewPos trails the player slightly.
		viewPos += (player.transform.position - viewPos) * 0.9f;
	}





	protected void targetRendererEnabled(bool enabled)
	{
		// Guards against enemies without a target area child.
		if(!targetMiddleTransf)
			return;

		targetMiddleTransf.renderer.enabled = enabled;
		targetTopTransf.renderer.enabled = enabled;
	}




	public void die(TargetArea targetArea)
	{
		if(!dead)
		{
			// Guarded by dead, so a second fatal hit cannot run this twice; collisions and
			// movement are switched off first.
			base.collider.enabled = false;
			transform.FindChild("CollisionTop").collider.enabled = false;
			transform.FindChild("CollisionMiddle").collider.enabled = false;
			transform.FindChild("CollisionBottom").collider.enabled = false;

			curWeapon.stop();

			
			soldier.animation.Stop();
			
			base.collider.enabled = false;
			
			switchState(State.Dead);
			
			barkAnim.weight = 0;
			
			// The death animation comes from the target area that was hit.
			playAnim(targetArea.getAnimKey(),false);

			dog.animation.CrossFade(targetArea.catchCuteKey,0.35f);
			
			
			
			controller.enabled = false;
			motor.enabled = false;
			
			targetRendererEnabled(false);



			RaycastHit groundHit = new RaycastHit();
			
			if(Physics.Raycast(transform.position + Vector3.up * 0.2f,
			                   Vector3.down, out groundHit,10f, 1<<9))
			{
				// The soldier leans 60% toward the ground normal, the dog only 20%.
				soldier.transform.rotation = Quaternion.FromToRotation(Vector3.up, (Vector3.up * 0.4f + groundHit.normal * 0.6f).normalized)
					* soldier.transform.rotation;

				dog.transform.rotation = Quaternion.FromToRotation(Vector3.up, (Vector3.up * 0.8f + groundHit.normal * 0.2f).normalized)
					* dog.transform.rotation;
			}


			soldier.audio.Play();
			dog.audio.Play();

			dead = true;


			if(freeWeapon)
			{
				// Swaps the held weapon for a free copy that is removed after 60 seconds.
				Transform t = (Transform)Instantiate(freeWeapon, curWeapon.transform.position, curWeapon.transform.rotation);

				curWeapon.gameObject.SetActive(false);

				Destroy(t.gameObject, 60);
			}
		}
	}
	
	public override void hit(TargetArea targetArea, float damage, Vector3 force)
	{
		GameObject ps = null;
		if(!dead)
		{
			// Opens the hit window used by slowdown, dog animation and ball timing.
			lastHitTime = lifeTime;

			hitPoints -= damage;
			
			if(hitPoints < 0)
				hitPoints = 0;
			
			
			if(hitPoints <= 0)
			{
				// gameLogic is told of the kill before die changes any state.
				gameLogic.enemyKilled(this, targetArea);

				die(targetArea);
				
			    ps = (GameObject)Instantiate(catchParticles, targetArea.transform.position, Quaternion.FromToRotation(Vector3.forward,targetLookDir));
				
			}
			else
			{
				int anim = 0;
				
				// Redraws until the index differs from the last reaction; Random.value can be
				// exactly 1, giving 3, and % 3 maps that to 0.
				do
				{
					anim = (int)(Random.value*3f) % 3;
				} while(anim == curHitAnim);
				
				curHitAnimState = hitAnims[anim];
				
				hitTimer = 0;
				
				
				curHitAnim = anim;
				
				
				soldier.animation.Play(curHitAnimState.name);
				dog.animation.CrossFade(targetArea.hitCuteKey,0.35f);
				
				upperBodyState = 2;

				setSlowDown(0.2f);
				
				ps = (GameObject)Instantiate(hitParticles, targetArea.transform.position, Quaternion.FromToRotation(Vector3.forward,targetLookDir));
				
			}
			
			Destroy(ps, 2f);
		}
	}

	public float getTargetDistance()
	{
		return targetLookDistance;
	}



	public void  setHitBall(GameObject ball, Transform area)
	{
		// A replaced ball gets its collider back so it is not left floating.
		if(hitBall != null)
			hitBall.collider.enabled = true;

		hitBall = ball;
		hitArea = area;

		hitBallStartPos = ball.transform.position;
	}


	public void    setVisualMode(int mode)
	{
		if(dog)
		{
			// Dog sounds are audible only in cute mode and soldier death audio only in war mode;
			// the dog check matters because the dog may already be destroyed.
			barkSound.volume = mode == GameLogic.CUTE_MODE ? 0.8f : 0f;
			dog.audio.volume = (mode == GameLogic.CUTE_MODE ? 1 : 0);
		}


		soldier.audio.volume = (mode == GameLogic.WAR_MODE ? 1 : 0);


	}
}
