/*
 * A bunker that spawns an enemy every spawnFrequency seconds of play and aims a turret. Aim is set
 * by scrubbing two speed-zero clips on separate layers, RotateZ for heading and RotateX for pitch,
 * each limited to its bone by a mixing transform. After a spawn, the door and flap open once the
 * enemy's state timer passes 0.05 s. After 1.15 s the spawn ends, the door closes and collision
 * with the spawn point is restored.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

	public Transform enemyObj;
	public float spawnFrequency = 10;
	public AudioSource shootSound;
	
	protected float spawnTimer;
	protected GameLogic gameLogic;
	protected Player player;
	protected int spawnCount;
	private Transform bunker;
	protected Transform house;
	private Collider bunkerCollider;
	private Transform gun;
	protected Transform shaft;
	
	protected AnimationState rotZAnim;
	protected AnimationState rotXAnim;
	protected float horAngle;
	protected float vertAngle;
	protected Enemy spawnedEnemy = null;
	protected bool doorOpen;
	protected bool searching;
	protected float targetTimer;
	
	protected Transform shotEffect;
	protected Renderer shotEffectRenderer;
	protected Light shotEffectLight;
	protected float shootTimer;
	protected bool shootSwitch;
	protected bool shooting;
	
	private void Start () {
		gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
		player = GameObject.Find("Player").GetComponent<Player>();

		bunker = transform.Find("bunker");
		bunkerCollider = bunker.Find("Collider").collider;
		gun = bunker.Find("BunkerArmature").Find("Main/Weapon_RotZ");
		rotZAnim = bunker.animation["RotateZ"];
		rotXAnim = bunker.animation["RotateX"];
		rotZAnim.wrapMode = WrapMode.Loop;

		house = transform.Find("dog_spawn_house");
		shotEffect = bunker.Find("BunkerArmature/Main/Weapon_RotZ/Weapon_RotX/shot_effect");
		if (shotEffect)
			shotEffectRenderer = (Renderer) shotEffect.GetComponent("Renderer");
		else
			shotEffectRenderer = null;
		Transform shotEffectLightT = bunker.Find("BunkerArmature/Main/Weapon_RotZ/Weapon_RotX/shot_effect_light");
		if (shotEffectLightT)
			shotEffectLight = shotEffectLightT.GetComponent<Light>();
		else
			shotEffectLight = null;
		
		rotZAnim.AddMixingTransform(bunker.Find("BunkerArmature/Main/Weapon_RotZ"));
		rotZAnim.speed = 0;
		rotZAnim.layer = 1;
		rotXAnim.AddMixingTransform(bunker.Find("BunkerArmature/Main/Weapon_RotZ/Weapon_RotX"));
		rotXAnim.speed = 0;
		rotXAnim.layer = 2;

		restart();
	}
	
	private void restart() {
		// The first spawn comes after a quarter interval of play: with the default of 10, the
		// timer starts at 7.5 and passes 10 after 2.5 s.
		spawnTimer = spawnFrequency * 3 / 4;
		spawnCount = 0;
		bunker.animation.Play("RotateZ");
		bunker.animation.Play("RotateX");
		
		spawnedEnemy = null;
		doorOpen = false;
		searching = true;
		shotEffectRenderer.enabled = false;
		shotEffectLight.enabled = false;
		shootTimer = 0;
		shootSwitch = false;
		shooting = false;
		targetTimer = 1;
	}
	
	private void Update () {
		if (gameLogic.inGame()) {
			spawnTimer += Time.deltaTime;
		}
		
		Vector3 t = player.transform.position - gun.position;
		
		Vector3 horDir = t.normalized;
		Vector3 target = new Vector3(t.x, 0, t.z);
		float targetMag = target.magnitude;
		float horDirMag = Mathf.Sqrt(horDir.x * horDir.x + horDir.z * horDir.z);
		
		targetTimer += Time.deltaTime;
		// horDirMag is zero only when the player is straight above or below the gun, where no
		// heading exists, so aiming is skipped then.
		if (horDirMag > 0) {
			if (searching) {
				// Searching ends only when the horizontal distance drops below 0.27. Until then,
				// once targetTimer passes 1 s (restart sets it to 1, so at once), the heading
				// sweeps at 2 rad/s and pitch eases 6% per frame toward -0.04.
				if (targetMag < 0.27) {
					targetTimer = 0;
					searching = false;
				}
				if (searching && targetTimer > 1.0f) {
					horAngle += 2.0f * Time.deltaTime;
					vertAngle += (-0.04f - vertAngle) * 0.06f;
				}
			}
			// The heading is wrapped into 0..2π and the clip time is set to heading/2π; for
			// example, a heading of π gives time 0.5, and a pitch of 0 also gives time 0.5.
			float rightVecAngle = horAngle + transform.eulerAngles.y / 180 * Mathf.PI - Mathf.PI / 2;
			for (; rightVecAngle < 0; rightVecAngle += 2 * Mathf.PI) {}
			for (; rightVecAngle > 2 * Mathf.PI; rightVecAngle -= 2 * Mathf.PI) {}
			rotXAnim.time = 0.5f + vertAngle / Mathf.PI;
			rotZAnim.time = rightVecAngle / Mathf.PI / 2;
			
			shootTimer -= Time.deltaTime;
			if (shootTimer < 0) {
				if (!shooting && shootSwitch) {
					shootSwitch = false;
					shotEffectRenderer.enabled = false;
					shotEffectLight.enabled = false;
				}
				shootTimer = 0;
			}
			gun.rotation = Quaternion.Lerp(gun.rotation,
				Quaternion.Euler(new Vector3(0, horAngle / Mathf.PI * 180, 0)), 0.5f);
		}
		
		if (gameLogic.inGame()) {
			if (spawnedEnemy) {
				if (spawnedEnemy.getStateTimer() > 1.15f) {
					spawnedEnemy.stopSpawn();
					bunker.animation.Play("CloseDoor");
					if (collider.enabled && spawnedEnemy.collider.enabled)
						Physics.IgnoreCollision(spawnedEnemy.collider, collider, false);
					spawnedEnemy = null;
					doorOpen = false;
				} else if (spawnedEnemy.getStateTimer() > 0.05f && !doorOpen) {
					doorOpen = true;
					bunker.animation.Play("OpenDoor");
					house.animation.Play("OpenFlap");
				}
			}
			
			// A refused spawn sets the timer to half the interval, so the check repeats after
			// another half interval (5 s with the default).
			if (spawnTimer > spawnFrequency) {
				float dist = (player.transform.position - transform.position).magnitude;
				if (gameLogic.canSpawnEnemy(dist)) {
					spawnTimer = 0;
					spawnEnemy();
				} else {
					spawnTimer = spawnFrequency / 2;
				}
			}
		}
	}
	
	public void spawnEnemy() {
		if (!enemyObj)
			return;
		Transform actor = (Transform) Instantiate(enemyObj, transform.position, transform.rotation);
		spawnedEnemy = actor.GetComponent<Enemy> ();
		spawnedEnemy.spawn ();
		gameLogic.enemySpawned (spawnedEnemy);
		// The new enemy ignores both the spawn point and bunker colliders so it can leave through
		// them; only the spawn point one is restored when the spawn ends.
		Physics.IgnoreCollision(actor.collider, collider);
		Physics.IgnoreCollision(actor.collider, bunkerCollider);

		doorOpen = false;
	}
}
