using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void TitleShowsHiscoresAndConfirmStartsTheRound() {
		Game.Start();
		Assert.Equal("The Same | Hiscores: | 1.  500 | 2.  400 | 3.  300 | 4.  200 | 5.  100 | Press Enter to start", Game.Screen);
		Game.Run("press Fire");
		Assert.StartsWith("The Same", Game.Screen);
		Game.Run("press Confirm");
		Assert.Equal("[cross] | Score: | 0 | Ammo: | 120 | Health: | 100%", Game.Screen);
	}
}
