/*
 * Checks the switch between the war and cute looks and the round controls. It covers what Switch
 * changes in lights, fog, camera, renderers, volumes and the screen text, then the automatic
 * switch, the time counted in each look, save mode, the F12 time display, pause, exit and the
 * shown health.
 */
using UnityEngine;
using Xunit;

public class LookTests {
	[Fact]
	public void SwitchFlipsEveryPartBetweenWarAndCute() {
		Enemy enemy = Game.Enemy();
		Game.Run("press Switch");
		// In the cute look the screen shows balls and happiness in place of ammo and health, and
		// the camera drops layer 9 and clears only depth instead of drawing the skybox.
		Assert.Equal("[cuteCross] | Score: | 0 | Balls: | 40 | Happiness: | 100%", Game.Screen);
		Camera camera = Game.Find<Camera>("Main Camera");
		Assert.False(Game.Find<Light>("SunLight").enabled);
		Assert.True(Game.Find<Light>("SunLightCartoon").enabled);
		Assert.False(RenderSettings.fog);
		Assert.Equal(0.5f, RenderSettings.ambientLight.r);
		Assert.Equal(0, camera.cullingMask & (1 << 9));
		Assert.False(camera.GetComponent<Skybox>().enabled);
		Assert.Equal(CameraClearFlags.Depth, camera.clearFlags);
		Assert.False(Game.Find<Renderer>("WarLook").enabled);
		Assert.True(Game.Find<Renderer>("CuteLook").enabled);
		Assert.Equal(0.4f, Game.Find<AudioSource>("Music").volume);
		Assert.Equal(1, Game.Find<AudioSource>("MuteSwitcher").volume);
		Assert.Equal(0, Game.Player.curWeapon.shootSound.volume);
		Assert.Equal(1, Game.Player.curBall.audio.volume);
		Assert.Equal(0, Game.Find<AudioSource>("WarSound").volume);
		Assert.Equal(0.8f, enemy.barkSound.volume);
		Assert.Equal(0, enemy.transform.Find("soldier").audio.volume);
		Game.Run("press Switch");
		Assert.StartsWith("[cross] | Score: | 0 | Ammo: | 120 | Health:", Game.Screen);
		Assert.True(RenderSettings.fog);
		Assert.Equal(CameraClearFlags.Skybox, camera.clearFlags);
		Assert.Equal(0, Game.Find<AudioSource>("Music").volume);
		Assert.Equal(1, enemy.transform.Find("soldier").audio.volume);
		// After the two switches the auto-switch counter must lie between 39 and 50.
		Assert.InRange(Game.Saved.autoSwitchCounter, 39, 50);
	}

	[Fact]
	public void LookSwitchesByItselfAfter22SecondsAndTimeIsCounted() {
		Game.Start();
		// At 21.8 s the look is still war and at 22.2 s it is cute, so the automatic switch falls
		// in between; the war and cute timers then add up to about 22.2 s.
		Game.Run("press Confirm", "wait 21.8");
		Assert.True(Game.Logic.isWarSetting());
		Game.Run("wait 0.4");
		Assert.False(Game.Logic.isWarSetting());
		Assert.InRange(Game.Saved.autoSwitchCounter, 0, 19.2f);
		Assert.InRange(Game.Saved.warTimer, 21.9f, 22.1f);
		Assert.InRange(Game.Saved.cuteTimer, 0.1f, 0.3f);
	}

	[Fact]
	public void SaveModeKeepsTheCuteLookAndStopsCounting() {
		Game.Start();
		// F10 turns on save mode; Switch still gives the cute look, but the cute time stays under
		// 0.1 s.
		Game.Run("press Confirm", "press F10", "press Switch", "wait 1");
		Assert.StartsWith("[cuteCross]", Game.Screen);
		Assert.True(Game.Saved.cuteTimer < 0.1f);
	}

	[Fact]
	public void F12HeldShowsTheTimeInEachLook() {
		Game.Start();
		Game.Run("press Confirm", "wait 1", "hold F12");
		// Holding F12 replaces the health with the seconds spent in each look, about 1.0 for war
		// and 0 for cute.
		Assert.Matches(@"\| War: 1\.0\d*s; Cute: 0s$", Game.Screen);
		Game.Run("release F12");
		Assert.EndsWith("100%", Game.Screen);
	}

	[Fact]
	public void PauseFreezesTheRoundUntilPressedAgain() {
		Game.Start();
		// Vertical 1 would walk the player forward, but while paused z stays at 0; after unpausing
		// it passes 6 within 1 s.
		Game.Run("press Confirm", "axis Vertical 1", "press Pause", "wait 1");
		Assert.EndsWith("| Paused", Game.Screen);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, Game.Player.transform.position.z, 1);
		Game.Run("press Pause", "wait 1");
		Assert.EndsWith("100%", Game.Screen);
		Assert.True(Game.Player.transform.position.z > 6);
	}

	[Fact]
	public void ExitInARoundGoesBackToTheTitle() {
		Game.Start();
		Game.Run("press Confirm", "press Exit");
		Assert.StartsWith("The Same | Hiscores:", Game.Screen);
		// Exit only leaves the round and does not quit the engine.
		Assert.False(Engine.quit);
	}

	[Fact]
	public void ShownHealthNeverRises() {
		Game.Start();
		Game.Run("press Confirm");
		Game.Player.hit(null, 75, Vector3.zero);
		Game.Run("wait 0.1");
		Assert.EndsWith("Health: | 90%", Game.Screen);
		// Forcing hit points back to 750 must not raise the shown 90%.
		Game.Set(Game.Player, "hitPoints", 750f);
		Game.Run("wait 0.1");
		Assert.EndsWith("Health: | 90%", Game.Screen);
	}
}
