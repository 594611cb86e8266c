/*
 * Drives the player's rifle and an enemy's AK with scripted input and checks movement, bursts,
 * recoil, dry fire, reloading, damage and the ammo depot. Load sets the magazine through Game.Set
 * and the reserve through setAmmo.
 */
using UnityEngine;
using Xunit;

public class WeaponTests {
	static Weapon Rifle => Game.Player.curWeapon;

	static void Load(Weapon weapon, int magazine, int ammo) {
		Game.Set(weapon, "magazine", magazine);
		weapon.setAmmo(ammo);
	}

	[Fact]
	public void AxesWalkAndTurnAndJumpJumps() {
		Game.Start();
		// One second at full Vertical axis carries the player about 7 units along z, and y settles
		// back to 2 after the jump.
		Game.Run("press Confirm", "axis Vertical 1", "wait 0.5");
		Assert.Equal("Walk", Rifle.curAnim);
		Game.Run("wait 0.5", "axis Vertical 0", "wait 0.1");
		Transform player = Game.Player.transform;
		Assert.InRange(player.position.z, 6.9f, 7.1f);
		Assert.Equal(2, player.position.y, 2);
		Assert.Equal("Stand", Rifle.curAnim);
		// 0.1 seconds of Mouse X at 1 turns the player 30 degrees; Mouse Y -1 tilts only the
		// camera down.
		Game.Run("axis Mouse X 1", "wait 0.1", "axis Mouse X 0", "axis Mouse Y -1", "wait 0.1", "axis Mouse Y 0");
		Assert.Equal(30, player.eulerAngles.y, 1);
		Assert.True(player.Find("Main Camera").forward.y < -0.4f);
		Game.Run("press Jump", "wait 0.2");
		Assert.True(player.position.y > 2.5f);
		Assert.Equal("Jump", Rifle.curAnim);
		Game.Run("wait 0.6");
		Assert.Equal(2, player.position.y, 2);
		Assert.Equal("Stand", Rifle.curAnim);
	}

	[Fact]
	public void RifleFiresABurstOfThreeWithRecoil() {
		Game.Start();
		Game.Run("press Confirm", "press Fire");
		// Recoil raises rotationY to 1.05 at once; half a second later it is back to 0 and three
		// rounds have left the 120.
		Assert.Equal(1.05f, Game.Get<float>(Rifle.mouseLook, "rotationY"), 2);
		Assert.True(Rifle.animation["Shoot"].enabled);
		Game.Run("wait 0.5");
		Assert.Contains("| Ammo: | 117 |", Game.Screen);
		Assert.True(Rifle.shootSound.isPlaying);
		Assert.Equal(0, Game.Get<float>(Rifle.mouseLook, "rotationY"), 2);
	}

	[Fact]
	public void EmptyRifleClicksDryAndHidesTheCrosshair() {
		Game.Start();
		Game.Run("press Confirm");
		Load(Rifle, 0, 0);
		Game.Run("press Fire", "wait 0.3");
		Assert.Equal("Score: | 0 | Ammo: | 0 | Health: | 100% | Go to the ammo depot!", Game.Screen);
		Assert.True(Rifle.dryShootSound.isPlaying);
		Assert.False(Rifle.shootSound.isPlaying);
		Game.Run("press Switch");
		Assert.EndsWith("| Go to the ball basket!", Game.Screen);
	}

	[Fact]
	public void FireReloadsAnEmptyMagazineFromTheReserve() {
		Game.Start();
		Game.Run("press Confirm");
		// A reserve of 250 fills the magazine to 120 and leaves 250 - 120 = 130; the reload, with
		// the crosshair hidden, lasts over 0.5 seconds and ends within 1.1.
		Load(Rifle, 0, 250);
		Rifle.pressFire();
		Assert.True(Rifle.isReloading());
		Assert.False(Rifle.isShooting());
		Game.Run("wait 0.5");
		Assert.DoesNotContain("[cross]", Game.Screen);
		Game.Run("wait 0.6");
		Assert.Equal(120, Rifle.getMagazine());
		Assert.Equal(130, Rifle.getAmmo());
		Load(Rifle, 0, 25);
		Rifle.releaseFire();
		Game.Run("wait 1.1");
		Assert.Equal(120, Rifle.getMagazine());
		Assert.Equal(0, Rifle.getAmmo());
		// With the reserve at 0, reload does not start.
		Rifle.reload();
		Assert.False(Rifle.isReloading());
	}

	[Fact]
	public void OnlyTheFirstRoundOfABurstHitsAnEnemy() {
		Enemy enemy = Game.Enemy(6);
		// Three rounds against 1000 hit points leave 900, so the burst deals 100 in all.
		Game.Set(enemy, "hitPoints", 1000f);
		Game.Run("press Fire", "wait 0.4");
		Assert.Equal(900, enemy.getHealth());
	}

	[Fact]
	public void AKFiresWhileHeldUntilTheMagazineIsEmpty() {
		Enemy enemy = Game.Enemy();
		Weapon ak = enemy.GetComponentInChildren<Weapon>();
		Game.Set(enemy, "freeze", true);
		ak.pressFire();
		Game.Run("wait 0.5");
		// After 3.5 seconds of held fire the magazine is empty; releasing fire then starts a
		// reload.
		Assert.InRange(ak.getMagazine(), 28, 31);
		Game.Run("wait 3");
		Assert.Equal(0, ak.getMagazine());
		ak.releaseFire();
		Assert.True(ak.isReloading());
	}

	[Fact]
	public void AmmoDepotRefillsTheMagazineAndMoves() {
		Game.Start();
		Game.Run("press Confirm");
		Transform ammo = GameObject.Find("Ammo").transform;
		Assert.Equal(5, ammo.position.x);
		Quaternion light = ammo.Find("AmmoLight").rotation;
		float scale = ammo.Find("AmmoSign").localScale.x;
		Load(Rifle, 0, 0);
		// Strafing right for 0.8 seconds animates the depot's light and sign and moves it from x 5
		// to -5; walking back does not move it again.
		Game.Run("axis Horizontal 1", "wait 0.8", "axis Horizontal 0");
		Assert.NotEqual(light, ammo.Find("AmmoLight").rotation);
		Assert.NotEqual(scale, ammo.Find("AmmoSign").localScale.x);
		Assert.Equal(-5, ammo.position.x);
		Game.Run("wait 1.5");
		Assert.Equal("[cross] | Score: | 0 | Ammo: | 120 | Health: | 100%", Game.Screen);
		Game.Run("axis Horizontal -1", "wait 1.6", "axis Horizontal 0", "wait 0.1");
		Assert.Equal(-5, ammo.position.x);
	}
}
