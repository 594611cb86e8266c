using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scene in a fresh working folder, one test at a time.
/// </summary>
public static class Game {
	public static void Start(string highscores = null) {
		Engine.Reset();
		UnityEngine.Random.seed = 1;
		string folder = Path.Combine(Path.GetTempPath(), "the-same-" + Guid.NewGuid());
		Directory.CreateDirectory(folder);
		Directory.SetCurrentDirectory(folder);
		if (highscores != null)
			File.WriteAllText("highscores", highscores);
		Engine.levels.Add(Scene.Build);
		Engine.LoadLevel(0);
		Engine.Frame(Program.FRAME_TIME);
	}

	public static void Run(params string[] commands) {
		foreach (string command in commands)
			Assert.Null(Program.Run(command));
	}

	public static string Screen => Program.Drawn();

	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
