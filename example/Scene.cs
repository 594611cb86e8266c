// The scene that the engine would load as level 0, built in code: every object, child, component
// and field that the scripts look up, with blank placeholders for art. The player stands on the
// ground at the origin facing +z, the spawn point is 20 units ahead facing the player, and the
// ammo spots are 5 units to the left and right.
using UnityEngine;

public static class Scene {
	public const int CHARACTER_LAYER = 8, GROUND_LAYER = 9, PLAYER_HIT_LAYER = 10, ENEMY_HIT_LAYER = 11, BALL_LAYER = 14;

	public static void Build() {
		GameLogic gameLogic = new GameObject("GameLogic").AddComponent<GameLogic>();
		gameLogic.labelStyle = new GUIStyle();
		gameLogic.warFont = new Font { name = "war" };
		gameLogic.cuteFont = new Font { name = "cute" };
		gameLogic.warEndgameFont = new Font { name = "warEndgame" };
		gameLogic.cuteEndgameFont = new Font { name = "cuteEndgame" };
		if (GameObject.Find("PersistentVariables") == null)
			new GameObject("PersistentVariables").AddComponent<PersistentVariables>();

		BuildPlayer();
		GameObject ammo = Make("Ammo", null, 0, 1.5f, 0);
		ammo.AddComponent<Ammo>();
		Make("AmmoSign", ammo).AddComponent<Renderer>();
		Make("BallSign", ammo).AddComponent<Renderer>();
		Make("rifle_edit", Make("rifle_magazine", ammo)).AddComponent<Renderer>();
		Make("balls", ammo).AddComponent<Renderer>();
		GameObject ammoLight = Make("AmmoLight", ammo);
		ammoLight.AddComponent<Light>();
		ammoLight.AddComponent<AmmoLight>();
		Make("AmmoSpot", null, -5, 1, 0).tag = "AmmoSpot";
		Make("AmmoSpot", null, 5, 1, 0).tag = "AmmoSpot";

		Make("SunLight").AddComponent<Light>();
		Make("SunLightCartoon").AddComponent<Light>();
		Make("GameArea").AddComponent<Renderer>();
		BuildTerrain();
		Make("Dust_titleScreen");
		Make("TitleScreenCamera", null, 0, 10, -10).AddComponent<Camera>();
		Box(Make("WaterCollider", null, 0, -0.5f, 0), 4, new Vector3(1000, 1, 1000));
		BuildSpawnPoint();

		GameObject music = Make("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<Music>();
		GameObject tree = Make("Tree", null, 10, 1, 10);
		tree.AddComponent<AudioSource>();
		tree.AddComponent<Tree>().clips = new[] { new AudioClip { name = "leaves" }, new AudioClip { name = "bird" } };
		for (int mode = 0; mode < 2; mode++) {
			GameObject look = Make(mode == 0 ? "WarLook" : "CuteLook");
			look.AddComponent<Renderer>();
			look.AddComponent<DefaultSwitcher>().visibleMode = mode;
		}
		GameObject mute = Make("MuteSwitcher");
		mute.AddComponent<AudioSource>();
		mute.AddComponent<MuteSwitcher>();
		Make("Billboard", null, 0, 3, 10).AddComponent<Billboard>();
	}

	static void BuildPlayer() {
		GameObject playerObject = Make("Player", null, 0, 2, 0);
		playerObject.layer = CHARACTER_LAYER;
		playerObject.AddComponent<CharacterController>();
		playerObject.AddComponent<CharacterMotor>();
		playerObject.AddComponent<FPSInputController>();
		playerObject.AddComponent<MouseLook>();
		Player player = playerObject.AddComponent<Player>();
		GameObject camera = Make("Main Camera", playerObject, 0, 0.7f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<FlexCamera>();
		camera.AddComponent<Skybox>();
		camera.AddComponent<MouseLook>().pitch = true;
		Make("WarSound", camera).AddComponent<AudioSource>();

		Rifle rifle = MakeWeapon<Rifle>("Rifle", camera, ENEMY_HIT_LAYER);
		GameObject rifleObject = rifle.gameObject;
		rifle.mouseLook = camera.GetComponent<MouseLook>();
		rifle.aimCross = new Texture { name = "cross" };
		rifle.cuteCross = new Texture { name = "cuteCross" };
		ShotEffects(Make("main", Make("Armature", rifleObject)), true);
		rifle.rayOrigin = Make("RayOrigin", rifleObject).transform;
		GameObject ball = Make("Ball", rifleObject, 0.2f, -0.2f, 0.5f);
		ball.AddComponent<Animation>();
		ball.AddComponent<AudioSource>();
		rifle.ballRenderer = ball.AddComponent<Renderer>();
		rifle.ballTransform = player.curBall = ball.transform;
		rifle.rigidBall = BallPrefab();
		player.curWeapon = rifle;

		GameObject hitBox = Box(Make("HitBox", playerObject), PLAYER_HIT_LAYER, new Vector3(1, 2, 1));
		hitBox.AddComponent<TargetArea>();
	}

	static GameObject BallPrefab() {
		GameObject ball = Engine.Prefab("RigidBall");
		Box(ball, BALL_LAYER, new Vector3(0.2f, 0.2f, 0.2f));
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<AudioSource>();
		GameObject splash = Engine.Prefab("WaterSplash");
		splash.AddComponent<AudioSource>();
		ball.AddComponent<Ball>().waterSplash = splash.transform;
		return ball;
	}

	static void BuildTerrain() {
		GameObject ground = Box(Make("Terrain"), GROUND_LAYER, new Vector3(120, 2, 120));
		TerrainData data = new TerrainData { heightmapResolution = 5, alphamapResolution = 4, splatPrototypes = new SplatPrototype[10] };
		float[,,] splat = new float[4, 4, 10];
		for (int i = 0; i < 16; i++)
			splat[i / 4, i % 4, i % 5] = 1;
		data.SetAlphamaps(0, 0, splat);
		data.SetHeights(4, 4, new float[,] { { 0.5f } });
		ground.AddComponent<Terrain>().terrainData = data;
		ground.AddComponent<FlexTerrain>();
		ImpactEffect impact = ground.AddComponent<ImpactEffect>();
		impact.impactObj = Effect("Impact", true).transform;
		impact.smokeObj = Effect("Smoke", false).transform;
		impact.bulletObj = Engine.Prefab("BulletHole").transform;
		impact.bloodObj = Engine.Prefab("BloodMark").transform;
	}

	static GameObject Effect(string name, bool sound) {
		GameObject effect = Engine.Prefab(name);
		effect.AddComponent<ParticleEmitter>();
		effect.AddComponent<ParticleAnimator>();
		if (sound)
			effect.AddComponent<AudioSource>();
		return effect;
	}

	static void BuildSpawnPoint() {
		GameObject point = Box(Make("SpawnPoint", null, 0, 2, 20), 0, new Vector3(2, 0.4f, 2), new Vector3(0, -0.8f, 0));
		point.transform.rotation = Quaternion.Euler(0, 180, 0);
		point.AddComponent<SpawnPoint>().enemyObj = EnemyPrefab();
		GameObject bunker = Make("bunker", point);
		bunker.AddComponent<Animation>();
		Box(Make("Collider", bunker), 0, new Vector3(2, 0.4f, 2), new Vector3(0, -0.8f, 0));
		GameObject rotX = Make("Weapon_RotX", Make("Weapon_RotZ", Make("Main", Make("BunkerArmature", bunker))));
		ShotEffects(rotX, false);
		Make("dog_spawn_house", point).AddComponent<Animation>();
	}

	static Transform EnemyPrefab() {
		GameObject enemyObject = Engine.Prefab("Enemy");
		enemyObject.layer = CHARACTER_LAYER;
		enemyObject.AddComponent<CharacterController>();
		enemyObject.AddComponent<CharacterMotor>();
		Enemy enemy = enemyObject.AddComponent<Enemy>();

		GameObject soldier = Make("soldier", enemyObject);
		soldier.AddComponent<Animation>();
		soldier.AddComponent<AudioSource>();
		GameObject spine = Make("Spine", Make("Hips", Make("SoldierArmature", soldier)));
		MakeWeapon<AK>("AK", spine, PLAYER_HIT_LAYER).rayOrigin = Make("RayOrigin", spine, 0, 0.45f, 0).transform;

		GameObject dog = Make("cuteDog", enemyObject);
		dog.AddComponent<Animation>();
		dog.AddComponent<AudioSource>();
		foreach (string part in new[] { "cuteDog", "TargetAreaTop", "TargetAreaMiddle" })
			Make(part, dog).AddComponent<Renderer>();
		GameObject head = Make("Head", Make("Neck", Make("Main", Make("Armature", dog))));
		Make("Ball_lowPoly", head).AddComponent<Renderer>();
		enemy.barkSound = head.AddComponent<AudioSource>();

		HitArea(enemyObject, "CollisionTop", 0.7f, 0.5f, 2, "Death");
		HitArea(enemyObject, "CollisionMiddle", 0.1f, 0.7f, 1, "Death_back");
		HitArea(enemyObject, "CollisionBottom", -0.6f, 0.6f, 0.5f, "Death");

		enemy.dieSounds = new AudioClip[6];
		for (int i = 0; i < 6; i++)
			enemy.dieSounds[i] = new AudioClip { name = "die" + i };
		enemy.dogMats = new Material[5];
		for (int i = 0; i < 5; i++)
			enemy.dogMats[i] = new Material { name = "dog" + i };
		enemy.hitParticles = Particles("HitParticles");
		enemy.catchParticles = Particles("CatchParticles");
		enemy.freeWeapon = Engine.Prefab("FreeAK").transform;
		return enemyObject.transform;
	}

	static void HitArea(GameObject enemy, string name, float y, float height, float multiplier, string animKey) {
		TargetArea area = Box(Make(name, enemy, 0, y, 0), ENEMY_HIT_LAYER, new Vector3(0.8f, height, 0.8f)).AddComponent<TargetArea>();
		area.damageMultiplier = area.scoreMultiplier = multiplier;
		area.animKey = animKey;
	}

	/// <summary>
	/// Hit particles with blood that sprays down to the ground.
	/// </summary>
	static GameObject Particles(string name) {
		GameObject particles = Engine.Prefab(name);
		GameObject blood = Make("Blood", particles);
		blood.transform.localRotation = Quaternion.Euler(90, 0, 0);
		ParticleEmitter emitter = blood.AddComponent<ParticleEmitter>();
		emitter.emit = true;
		emitter.localVelocity = new Vector3(0, 0, 3);
		blood.AddComponent<Blood>();
		return particles;
	}

	static T MakeWeapon<T>(string name, GameObject parent, int additionalLayer) where T : Weapon, new() {
		GameObject o = Make(name, parent);
		T weapon = o.AddComponent<T>();
		o.AddComponent<Animation>();
		weapon.shootSound = o.AddComponent<AudioSource>();
		weapon.reloadSound = o.AddComponent<AudioSource>();
		weapon.startReloadSound = o.AddComponent<AudioSource>();
		weapon.dryShootSound = o.AddComponent<AudioSource>();
		weapon.additionalLayer = additionalLayer;
		return weapon;
	}

	static void ShotEffects(GameObject parent, bool back) {
		Make("shot_effect", parent).AddComponent<Renderer>();
		if (back)
			Make("shot_effect_back", parent).AddComponent<Renderer>();
		Make("shot_effect_light", parent).AddComponent<Light>();
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	static GameObject Box(GameObject o, int layer, Vector3 size, Vector3 center = default) {
		Collider box = o.AddComponent<Collider>();
		box.size = size;
		box.center = center;
		o.layer = layer;
		return o;
	}
}
