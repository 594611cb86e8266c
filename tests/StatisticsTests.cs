/*
 * Checks when the game writes the statistics file: on F2, on Exit from the title, at the end of a
 * run, and when a timer runs out. Each test starts a fresh game, drives it with scripted input,
 * then reads the file's lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatisticsTests {
	/// <summary>
	/// Parses the second and third space-separated tokens of line i as floats.
	/// </summary>
	static float[] Line(int i) => File.ReadAllLines("statistics")[i].Split(' ').Skip(1).Take(2).Select(float.Parse).ToArray();

	[Fact]
	public void F2SavesTheTimeInEachLookSinceTheLastSave() {
		Game.Start();
		Game.Run("press Confirm", "wait 3", "press Switch", "wait 2", "press F2", "press F2");
		string[] lines = File.ReadAllLines("statistics");
		Assert.Equal(2, lines.Length);
		Assert.EndsWith(" True", lines[0]);
		Assert.InRange(Line(0)[0], 3, 3.1f);
		Assert.InRange(Line(0)[1], 2, 2.1f);
		Assert.InRange(Line(1)[0] + Line(1)[1], 0, 0.05f);
		Assert.Equal(lines[0].Split(' ')[0], lines[1].Split(' ')[0]);
	}

	[Fact]
	public void ExitOnTheTitleAndTheEndOfTheRunSaveStatistics() {
		Game.Start();
		Game.Run("press Exit");
		Assert.True(Engine.quit);
		Assert.Single(File.ReadAllLines("statistics"));
		Engine.End();
		Assert.Equal(2, File.ReadAllLines("statistics").Length);
	}

	[Fact]
	public void StatisticsAreSavedEachHour() {
		Game.Start();
		// The timer starts 0.01 seconds short of 3600, so the 0.1-second wait must produce exactly
		// one line.
		Game.Set(Game.Saved, "autoSaveStatisticsTimer", 3599.99f);
		Game.Run("wait 0.1");
		Assert.Single(File.ReadAllLines("statistics"));
	}
}
