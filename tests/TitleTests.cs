/*
 * Checks the title screen's hiscore list and start keys, and how a new score is ranked into the
 * list of five and written back to the highscores file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void TitleShowsDefaultHiscoresAndConfirmStartsTheRound() {
		Game.Start();
		Assert.Equal("The Same | Hiscores: | 1.  500 | 2.  400 | 3.  300 | 4.  200 | 5.  100 | Press Enter to start", Game.Screen);
		Game.Run("press Fire");
		Assert.StartsWith("The Same", Game.Screen);
		Game.Run("press Confirm");
		Assert.Equal("[cross] | Score: | 0 | Ammo: | 120 | Health: | 100%", Game.Screen);
		Assert.True(Game.Find<AudioSource>("Music").isPlaying);
	}

	[Fact]
	public void TitleListsTheHiscoreFileAndJumpStarts() {
		// The string seeds the hiscore file, one score per line, so the title shows these values
		// instead of the defaults.
		Game.Start("9\n8\n7\n6\n5\n");
		Assert.Equal("The Same | Hiscores: | 1.  9 | 2.  8 | 3.  7 | 4.  6 | 5.  5 | Press Enter to start", Game.Screen);
		Game.Run("press Jump");
		Assert.StartsWith("[cross] | Score: | 0", Game.Screen);
	}

	[Fact]
	public void HiscoreInsertionShiftsTheLowerScoresDown() {
		Game.Start();
		Assert.Equal(1, Game.Saved.insertHiscore(450));
		Assert.Equal(new[] { 500, 450, 400, 300, 200 }, Game.Saved.hiScores);
		// 200 equals the lowest kept score, so it is not inserted and the call returns -1.
		Assert.Equal(-1, Game.Saved.insertHiscore(200));
		Assert.Equal(0, Game.Saved.insertHiscore(501));
		Assert.Equal(new[] { "501", "500", "450", "400", "300" }, File.ReadAllLines("highscores"));
	}
}
