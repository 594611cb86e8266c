/*
 * Drives whole rounds through Game and checks the visible effects of shots and objects: impacts,
 * smoke, bullet holes, blood marks, the ball weapon, water splashes, the terrain copy, trees,
 * billboards, music and projectiles. Each test starts from a fresh scene through Game.Start or
 * Game.Enemy and feeds commands. It then looks objects up by name, mostly by the "(Clone)" names
 * that Instantiate gives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests {
	/// <summary>
	/// Builds a named object at a world position with a default collider, which the stub physics
	/// treats as a unit box, to serve as a target or obstacle.
	/// </summary>
	static GameObject Box(string name, Vector3 position) {
		GameObject o = new GameObject(name);
		o.transform.position = position;
		o.AddComponent<Collider>();
		return o;
	}

	[Fact]
	public void GroundHitsSpawnImpactsSmokeAndBulletHoles() {
		Game.Start();
		// Tilting the view with Mouse Y for 0.1 s before firing aims the shot at the ground; in
		// the war look that one shot must leave three impacts, one smoke and bullet holes parented
		// to Terrain.
		Game.Run("press Confirm", "axis Mouse Y -1", "wait 0.1", "axis Mouse Y 0", "press Fire", "wait 0.3");
		GameObject[] impacts = Game.All("Impact(Clone)");
		Assert.Equal(3, impacts.Length);
		Assert.True(impacts[0].audio.isPlaying);
		Assert.Equal(1, impacts[0].audio.volume);
		Assert.Single(Game.All("Smoke(Clone)"));
		Assert.All(Game.All("BulletHole(Clone)"), hole => Assert.Equal("Terrain", hole.transform.parent.name));
		// After Switch the same kind of shot must give a silent impact at volume 0 and a second
		// smoke.
		Game.Run("press Switch", "press Fire", "wait 0.3");
		Assert.Equal(0, Game.All("Impact(Clone)").Last().audio.volume);
		Assert.Equal(2, Game.All("Smoke(Clone)").Length);
	}

	[Fact]
	public void DoubleSidedImpactsAreMirroredAndSurfacesArePushed() {
		Game.Start();
		Game.Run("press Confirm");
		ImpactEffect ground = Game.Find<ImpactEffect>("Terrain");
		// With doubleSided on, one hit on the crate gives two impacts, because the crate's Surface
		// reuses the terrain's effect; with the default mass of 1, the push leaves a z velocity of
		// 5.
		ground.doubleSided = true;
		GameObject crate = Box("Crate", new Vector3(0, 2.7f, 6));
		Rigidbody body = crate.AddComponent<Rigidbody>();
		Surface surface = crate.AddComponent<Surface>();
		surface.impactEffect = ground;
		surface.forceInfluence = 10;
		Game.Run("press Fire");
		Assert.Equal(2, Game.All("Impact(Clone)").Length);
		Assert.Equal(5, body.velocity.z, 2);
	}

	[Fact]
	public void BloodParticlesLeaveBloodMarksOnTheGround() {
		Enemy enemy = Game.Enemy();
		enemy.transform.Find("CollisionMiddle").GetComponent<TargetArea>().hit(50, Vector3.zero);
		// Marks must appear within 1 s of a body hit and all lie at y 1.02, to two places.
		Game.Run("wait 1");
		GameObject[] marks = Game.All("BloodMark(Clone)");
		Assert.NotEmpty(marks);
		Assert.All(marks, mark => Assert.Equal(1.02f, mark.transform.position.y, 2));
	}

	[Fact]
	public void BallFliesToTheEnemyThatDiedAndTheDogHoldsIt() {
		Enemy enemy = Game.Enemy(6);
		// Switch gives the ball weapon; the flying ball's collider is off, and once the enemy dies
		// the ball is gone and the ball on the dog's head is shown.
		Game.Run("press Switch", "press Fire");
		GameObject ball = GameObject.Find("RigidBall(Clone)");
		Assert.False(ball.collider.enabled);
		Game.Run("wait 0.7");
		Assert.True(enemy.isDead());
		Assert.True(enemy.transform.Find("cuteDog/Armature/Main/Neck/Head/Ball_lowPoly").renderer.enabled);
		// A destroyed object converts to false, so this checks that the flying ball was destroyed.
		Assert.False(ball);
	}

	[Fact]
	public void BallHittingALiveEnemyIsFlungBack() {
		Enemy enemy = Game.Enemy(6);
		// 1000 hit points keep the enemy alive, so the ball bounces back with its collider on,
		// moving toward negative z and playing its sound.
		Game.Set(enemy, "hitPoints", 1000f);
		Game.Run("press Fire", "wait 0.6");
		GameObject ball = GameObject.Find("RigidBall(Clone)");
		Assert.True(ball.collider.enabled);
		Assert.True(ball.rigidbody.velocity.z < -1);
		Assert.True(ball.audio.isPlaying);
	}

	[Fact]
	public void BallFallingIntoTheWaterSplashesMutedInWar() {
		Game.Start();
		GameObject prefab = Game.Player.curWeapon.rigidBall;
		// One ball falls in the war look and one after Switch; the splash volumes come out 0 and
		// then 1, so splashes are muted only in war.
		foreach (string command in new[] { "wait 0.1", "press Switch" }) {
			Game.Run(command);
			GameObject ball = (GameObject)Object.Instantiate(prefab, new Vector3(100, 0.9f, 0), Quaternion.identity);
			ball.rigidbody.velocity = Vector3.down * 5;
			Game.Run("wait 0.1");
		}
		GameObject[] splashes = Game.All("WaterSplash(Clone)");
		Assert.Equal(new[] { 0f, 1f }, splashes.Select(s => s.audio.volume));
		Assert.True(splashes[0].audio.isPlaying);
	}

	[Fact]
	public void TerrainIsCopiedToLayer14WithSplatLayersMoved() {
		Game.Start();
		GameObject copy = GameObject.Find("Terrain(Clone)");
		Assert.Equal(14, copy.layer);
		Assert.False(copy.collider.enabled);
		TerrainData original = Game.Find<Terrain>("Terrain").terrainData;
		Assert.Equal(original.GetHeights(0, 0, 5, 5), copy.GetComponent<Terrain>().terrainData.GetHeights(0, 0, 5, 5));
		float[,,] before = original.GetAlphamaps(0, 0, 4, 4);
		float[,,] after = copy.GetComponent<Terrain>().terrainData.GetAlphamaps(0, 0, 4, 4);
		// The copy's splat layers 0 to 4 must be empty, and its layers 5 to 9 must hold what the
		// original has in layers 0 to 4.
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 4; y++)
				for (int i = 0; i < 5; i++) {
					Assert.Equal(0, after[x, y, i]);
					Assert.Equal(before[x, y, i], after[x, y, i + 5]);
				}
	}

	[Fact]
	public void TreesSoundMusicFadesAndBillboardsFaceThePlayer() {
		Game.Start();
		// After thirty seconds the tree's sound timer must lie between 0 and 35, and the
		// billboard's up axis must point at the player, with a dot product of 1 to three places.
		Game.Run("press Confirm", "press Switch", "wait 30");
		AudioSource tree = Game.Find<AudioSource>("Tree");
		Assert.True(tree.isPlaying);
		Assert.Contains(tree.clip, Game.Find<Tree>("Tree").clips);
		Assert.InRange(Game.Get<float>(Game.Find<Tree>("Tree"), "timer"), 0, 35);
		Transform billboard = GameObject.Find("Billboard").transform;
		Vector3 toPlayer = (Game.Player.transform.position - billboard.position).normalized;
		Assert.Equal(1, Vector3.Dot(billboard.up, toPlayer), 3);
		// Killing the player must fade the music below 0.2 within 1 s.
		Game.Player.hit(null, 1000, Vector3.zero);
		Game.Run("wait 1");
		Assert.True(Game.Find<Music>("Music").volume < 0.2f);
	}

	[Fact]
	public void ProjectileGunLoopsWhileFireIsHeldAndProjectilesGo() {
		Game.Start();
		GameObject gunObject = new GameObject("ProjectileGun");
		Animation animation = gunObject.AddComponent<Animation>();
		ProjectileGun gun = gunObject.AddComponent<ProjectileGun>();
		gun.shootSound = gunObject.AddComponent<AudioSource>();
		new GameObject("Shot").AddComponent<Projectile>();
		// A falling projectile with a rigidbody must be gone within 0.1 s; the Shot object has no
		// rigidbody and must be gone only after firing for 0.5 s.
		Box("Falling", new Vector3(0, 1.52f, 8)).AddComponent<Rigidbody>().gameObject.AddComponent<Projectile>();
		Game.Run("wait 0.1");
		Assert.Null(GameObject.Find("Falling"));
		gun.pressFire();
		Game.Run("wait 0.5");
		Assert.True(animation["Shoot"].enabled);
		Assert.Equal(WrapMode.Loop, animation.wrapMode);
		Assert.True(gun.shootSound.isPlaying);
		Assert.Null(GameObject.Find("Shot"));
		// Releasing fire must stop the shoot sound at once, with no frame run in between.
		gun.releaseFire();
		Assert.False(gun.shootSound.isPlaying);
	}
}
