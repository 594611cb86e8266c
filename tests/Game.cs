/*
 * Drives the scene through the engine stub for the tests. Start resets the engine, seeds the
 * random generator, moves into a new temporary folder and loads the scene, and Run feeds text
 * commands to Program one at a time. The other members look objects up by name and use reflection
 * to read or write fields, private ones included.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
		// A new folder for each start keeps one test's highscores file away from the others; the
		// shared engine state and current folder are why tests run one at a time.
		string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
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

	public static GameObject[] All(string name) => UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(o => o.name == name).ToArray();

	public static Player Player => Find<Player>("Player");
	public static GameLogic Logic => Find<GameLogic>("GameLogic");
	public static PersistentVariables Saved => Find<PersistentVariables>("PersistentVariables");

	/// <summary>Starts a round; the first enemy has come out of the bunker after the given seconds.</summary>
	public static Enemy Enemy(float seconds = 4) {
		Start();
		Run("press Confirm", "wait " + seconds);
		return Find<Enemy>("Enemy(Clone)");
	}

	/// <summary>
	/// Also searches base classes, because GetField does not return private fields declared in a
	/// base class.
	/// </summary>
	static FieldInfo Field(Type t, string name) => t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(t.BaseType, name);
	public static T Get<T>(object o, string field) => (T)Field(o.GetType(), field).GetValue(o);
	public static void Set(object o, string field, object value) => Field(o.GetType(), field).SetValue(o, value);
}
