/*
 * An object kept alive across scene loads that holds the hi-score table, the current visual mode
 * and the play-time counters. Start reads five scores from the highscores file, one integer per
 * line; if the file is absent, it fills the table with 500, 400, 300, 200 and 100. insertHiscore
 * rewrites that file after every call, and statistics lines are appended every hour of play and on
 * quit.
 */
using UnityEngine;
using System.IO;

public class PersistentVariables : MonoBehaviour {

	public const int HI_SCORE_COUNT = 5;
	
	public const bool STATISTICS_ENABLED = false;
	
	public bool switchedSetting = false;
	private bool saveMode = false;
	private float autoSaveStatisticsTimer = 0;
	
	public int[] hiScores;
	public int visualMode;
	public float warTimer;
	public float cuteTimer;
	public float autoSwitchCounter = 22;
	
	private float warTimerOffset;
	private float cuteTimerOffset;
	private int runID;

	void Start () {
		DontDestroyOnLoad(gameObject);
		
		hiScores = new int[HI_SCORE_COUNT];
		StreamReader r = null;
		if (File.Exists("highscores")) {
			r = new StreamReader("highscores");
		}
		for (int i = 0; i < HI_SCORE_COUNT; i++) {
			if (r != null) {
				string line = r.ReadLine();
				// A file with fewer lines leaves the remaining slots at 0, and a line that is not
				// an integer makes int.Parse throw.
				if (line != null)
					hiScores[i] = int.Parse(line); 
			} else {
				hiScores[i] = (HI_SCORE_COUNT - i) * 100;
			}
		}
		if (r != null) {
			r.Close();
		}

		visualMode = GameLogic.WAR_MODE;
		runID = (int) (Random.value * 5000000);
	}

	// returns position if success
	public int insertHiscore(int score) {
		// pos stays -1 when the score beats no entry, and ties do not count because the comparison
		// is strict. After the insert, each lower entry moves down one slot and the last one drops
		// out; for example, [500,400,300,200,100] with 350 becomes [500,400,350,300,200] and the
		// method returns 2.
		int pos = -1;
		int scoreToShift = 0;
		int oldScore;
		for (int i = 0; i < HI_SCORE_COUNT; i++) {
			if (pos >= 0) { // After insertion
				oldScore = hiScores[i];
				hiScores[i] = scoreToShift;
				scoreToShift = oldScore;
				continue;
			}
			if (score > hiScores[i]) {
				pos = i;
				scoreToShift = hiScores[i];
				hiScores[i] = score;
			}
		}
		StreamWriter w = new StreamWriter("highscores", false);
		for (int i = 0; i < HI_SCORE_COUNT; i++) {
			w.WriteLine(hiScores[i]);
		}
		w.Flush();
		w.Close();
		return pos;
	}
	
	public void setSaveMode(bool enabled) {
		visualMode = GameLogic.CUTE_MODE;
		saveMode = enabled;
	}
	
	/// <summary>
	/// Appends the run id, the seconds in the war and cute looks since the last save and whether the
	/// look was switched by hand to the statistics file.
	/// </summary>
	public void saveStatistics() {
		StreamWriter w = new StreamWriter("statistics", true);
		w.WriteLine(runID + " " + (warTimer - warTimerOffset) + " " + (cuteTimer - cuteTimerOffset) + " " + switchedSetting);
		w.Close();
		warTimerOffset = warTimer;
		cuteTimerOffset = cuteTimer;
	}
	
	public bool isSaveMode() {
		return saveMode;
	}
	
	void Update() {
		autoSaveStatisticsTimer += Time.deltaTime;
		if (autoSaveStatisticsTimer > 3600) {
			saveStatistics();
			autoSaveStatisticsTimer = 0;
		}
	}
	
	void OnApplicationQuit() {
		saveStatistics();
	}
}
