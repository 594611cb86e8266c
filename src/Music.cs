/*
 * Background music that starts with the game and plays at the set volume only in cute mode,
 * staying silent otherwise. After game over it fades by multiplying the volume by 0.98 each frame.
 */
using UnityEngine;

public class Music : GameLogicObject, IGameOverCallback, ISwitchable {

	public float volume = 0.4f;
	
	private bool fadeOut = false;
	
	// Update is called once per frame
	void Update () {
		if (fadeOut) {
			volume *= 0.98f;
			refreshVolume();
			if (audio.volume <= 0)
				fadeOut = false;
		}
	}
	
	private void refreshVolume() {
		audio.volume = gameLogic.getVisualMode() == GameLogic.CUTE_MODE ? volume : 0;
	}

	public void onStartGame(int mode) {
		audio.Play();
	}

	public void onGameOver(int mode) {
		fadeOut = true;
	}
	
	public void setVisualMode(int mode) {
		refreshVolume();
	}
}
