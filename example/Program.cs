// The start: builds the scene as level 0, runs frames from the commands typed on standard input
// and prints after each what the game drew in the last frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program {
	public const float FRAME_TIME = 1 / 60f;

	public static void Main() {
		Engine.levels.Add(Scene.Build);
		Engine.LoadLevel(0);
		Engine.Frame(FRAME_TIME);
		Console.WriteLine(Drawn());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.WriteLine(Run(line) ?? Drawn());
		Engine.End();
	}

	/// <summary>
	/// Runs one command: wait S, press NAME, hold NAME, release NAME or axis NAME VALUE. Returns a
	/// message for an unknown command, else null.
	/// </summary>
	public static string Run(string command) {
		string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float value = 0;
		bool number = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		if (w.Length == 2 && w[0] == "wait" && number)
			Frames((int)Math.Round(value * 60));
		else if (w.Length == 2 && w[0] == "press") {
			Input.Set(w[1], true);
			Frames(1);
			Input.Set(w[1], false);
			Frames(1);
		}
		else if (w.Length == 2 && (w[0] == "hold" || w[0] == "release")) {
			Input.Set(w[1], w[0] == "hold");
			Frames(1);
		}
		else if (w.Length >= 3 && w[0] == "axis" && number)
			Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), value);
		else
			return "Unknown command: " + command;
		return null;
	}

	/// <summary>
	/// Runs frames; when the last one loaded a level, one more, so that the new level is shown.
	/// </summary>
	static void Frames(int count) {
		bool loaded = false;
		for (int i = 0; i < count && !Engine.quit; i++)
			loaded = Engine.Frame(FRAME_TIME);
		if (loaded)
			Engine.Frame(FRAME_TIME);
	}

	/// <summary>
	/// What OnGUI drew in the last frame: each text once, line breaks as spaces, textures by name.
	/// </summary>
	public static string Drawn() {
		List<string> items = new List<string>();
		foreach (string item in Engine.drawn)
			if (items.Count == 0 || items[items.Count - 1] != item.Replace('\n', ' '))
				items.Add(item.Replace('\n', ' '));
		return string.Join(" | ", items);
	}
}
