/*
 * Checks enemy behaviour through whole rounds: leaving the spawn point, running and shooting, hit
 * reactions, damage scaled by target area, death, scoring and the spawn budget. It also checks the
 * player's death screen and the hiscore file. Area reaches the TargetArea on a named child of the
 * enemy, and Game.Get and Game.Set read or force private fields.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EnemyTests {
	static TargetArea Area(Enemy enemy, string name) => enemy.transform.Find(name).GetComponent<TargetArea>();

	[Fact]
	public void EnemyComesOutOfTheBunkerRunsAtThePlayerAndShoots() {
		Game.Start();
		// After 3 s the bunker door and the dog flap must be opening and the enemy running, with z
		// between 15 and 19.5; the door closes a second later.
		Game.Run("press Confirm", "wait 3");
		Transform point = GameObject.Find("SpawnPoint").transform;
		Enemy enemy = Game.Find<Enemy>("Enemy(Clone)");
		Assert.True(point.Find("bunker").animation["OpenDoor"].enabled);
		Assert.True(point.Find("dog_spawn_house").animation["OpenFlap"].enabled);
		Assert.True(Game.Get<float>(point.GetComponent<SpawnPoint>(), "horAngle") > 5);
		Assert.InRange(enemy.transform.position.z, 15, 19.5f);
		Assert.True(enemy.transform.Find("soldier").animation["Run_forward"].enabled);
		Game.Run("wait 1");
		Assert.True(point.Find("bunker").animation["CloseDoor"].enabled);
		Game.Run("wait 2");
		// Six seconds into the round the enemy must stand 4.4 to 5.9 away and be firing, with the
		// player's health already under 750.
		Weapon ak = enemy.GetComponentInChildren<Weapon>();
		Assert.InRange(enemy.getTargetDistance(), 4.4f, 5.9f);
		Assert.True(ak.isShooting());
		Assert.True(Game.Player.getHealth() < 750);
		Assert.Equal("dog1", enemy.transform.Find("cuteDog/cuteDog").renderer.material.name);
		// In the cute look the enemy barks at volume 0.8; two seconds later its AK must be
		// reloading or hold more than 30 rounds.
		Game.Run("press Switch", "wait 0.5");
		Assert.True(enemy.barkSound.isPlaying);
		Assert.Equal(0.8f, enemy.barkSound.volume);
		Game.Run("wait 2");
		Assert.True(ak.isReloading() || ak.getMagazine() > 30);
	}

	[Fact]
	public void DeadEnemyDropsItsWeaponAndIsRemovedLater() {
		Enemy enemy = Game.Enemy(6);
		// Disabling the spawn point stops new enemies, so only this enemy is followed.
		Game.Find<SpawnPoint>("SpawnPoint").enabled = false;
		Area(enemy, "CollisionTop").hit(100, Vector3.zero);
		Transform soldier = enemy.transform.Find("soldier");
		Assert.True(soldier.animation["Death"].enabled);
		Assert.True(soldier.audio.isPlaying);
		Assert.True(enemy.transform.Find("cuteDog").audio.isPlaying);
		Assert.False(soldier.Find("SoldierArmature/Hips/Spine/AK").gameObject.activeSelf);
		Assert.Single(Game.All("FreeAK(Clone)"));
		Game.Player.transform.rotation = Quaternion.Euler(0, 180, 0);
		// The dog must remain from 24 s after death to 26 s, and the enemy must be destroyed
		// between 26 s and 46 s.
		Game.Run("wait 24");
		Assert.NotNull(enemy.transform.Find("cuteDog"));
		Game.Run("wait 2");
		Assert.Null(enemy.transform.Find("cuteDog"));
		Assert.True(enemy);
		Game.Run("wait 20");
		Assert.False(enemy);
	}

	[Fact]
	public void KillScoresTheEnemyScoreTimesTheAreaMultiplier() {
		Game.Enemy(6);
		// One shot at the starting aim kills an enemy that has been out for 6 s; its 50 points are
		// twice the 25 that the body kill below scores.
		Game.Run("press Fire", "wait 0.3");
		Assert.Contains("Score: | 50 |", Game.Screen);
	}

	[Fact]
	public void HitReactsAndSlowsDownAndDeathCountsOnce() {
		Enemy enemy = Game.Enemy();
		TargetArea middle = Area(enemy, "CollisionMiddle");
		// A hit of 50 to the middle leaves 50 health, sets upperBodyState to 2 and the slowdown to
		// 0.2; two more hits of 60 kill, and the score rises only once, to 25.
		enemy.hit(middle, 50, Vector3.zero);
		Assert.Equal(50, enemy.getHealth());
		Assert.Equal(2, Game.Get<int>(enemy, "upperBodyState"));
		Assert.Equal(0.2f, Game.Get<float>(enemy, "curSlowdown"));
		Assert.NotNull(GameObject.Find("HitParticles(Clone)"));
		enemy.hit(middle, 60, Vector3.zero);
		enemy.hit(middle, 60, Vector3.zero);
		Assert.True(enemy.isDead());
		Assert.Equal(25, Game.Logic.score);
		Assert.True(enemy.transform.Find("soldier").animation["Death_back"].enabled);
		Assert.NotNull(GameObject.Find("CatchParticles(Clone)"));
	}

	[Fact]
	public void TargetAreaScalesTheDamage() {
		Enemy enemy = Game.Enemy();
		// If health starts at 100, as the test above implies, a top hit of 30 costs 60 and a
		// bottom hit of 30 costs 15, so top doubles the damage and bottom halves it.
		Area(enemy, "CollisionTop").hit(30, Vector3.zero);
		Assert.Equal(40, enemy.getHealth());
		Area(enemy, "CollisionBottom").hit(30, Vector3.zero);
		Assert.Equal(25, enemy.getHealth());
	}

	[Fact]
	public void EnemyBudgetGrowsWithTimeAndLimitsTheDistance() {
		Game.Start();
		// After 100 s the budget allows distance 90 but not 91; after two spawns it refuses even
		// 10, and forcing timer to 100 lets it allow 300 but not 301.
		Game.Run("wait 100", "press Confirm");
		Assert.True(Game.Logic.canSpawnEnemy(90));
		Assert.False(Game.Logic.canSpawnEnemy(91));
		Game.Logic.enemySpawned(null);
		Game.Logic.enemySpawned(null);
		Assert.False(Game.Logic.canSpawnEnemy(10));
		Game.Set(Game.Logic, "timer", 100f);
		Assert.True(Game.Logic.canSpawnEnemy(300));
		Assert.False(Game.Logic.canSpawnEnemy(301));
	}

	[Fact]
	public void RefusedSpawnRetriesAfterHalfAnInterval() {
		Game.Start();
		// Two spawns beforehand use up the budget, so no enemy appears and the spawn timer lies
		// between 5 and 5.2 after 2.6 s.
		Game.Logic.enemySpawned(null);
		Game.Logic.enemySpawned(null);
		Game.Run("press Confirm", "wait 2.6");
		Assert.Null(GameObject.Find("Enemy(Clone)"));
		Assert.InRange(Game.Get<float>(Game.Find<SpawnPoint>("SpawnPoint"), "spawnTimer"), 5, 5.2f);
	}

	[Fact]
	public void DeathShowsTheScoreAndEntersTheHiscoreTable() {
		// The seeded hiscores are 5 down to 1; a score of 10 goes on top and 1 drops off, so five
		// lines remain.
		Game.Start("5\n4\n3\n2\n1\n");
		Game.Run("press Confirm");
		Game.Logic.score = 10;
		// 75 damage shows 90%, which fits a maximum of 750 hit points: 75 is 10% of 750.
		Game.Player.hit(null, 75, Vector3.zero);
		Game.Run("wait 0.1");
		Assert.True(GameObject.Find("Flash").GetComponent<GUITexture>().enabled);
		Assert.EndsWith("Health: | 90%", Game.Screen);
		Game.Player.hit(null, 1000, Vector3.zero);
		Assert.Equal(0, Game.Player.getHealth());
		Game.Run("wait 0.1");
		Assert.Equal("You are Dead!", Game.Screen);
		// After 3 s on the death screen time is frozen and the score screen shows; Confirm then
		// returns to the title's hiscore list.
		Game.Run("wait 3");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("You are Dead! | Score: | 10 | New Highscore | Press Enter to return", Game.Screen);
		Assert.Equal(new[] { "10", "5", "4", "3", "2" }, File.ReadAllLines("highscores"));
		Game.Run("press Confirm");
		Assert.StartsWith("The Same | Hiscores: | 1.  10 | 2.  5", Game.Screen);
	}

	[Fact]
	public void CuteDeathSaysGameOver() {
		Game.Start();
		Game.Run("press Confirm", "press Switch");
		Game.Player.hit(null, 1000, Vector3.zero);
		Game.Run("wait 3");
		Assert.Equal("Game Over! | Score: | 0 | Press Enter to return!", Game.Screen);
	}
}
