/*
 * Sets the attached audio source to full volume in the nonMuteMode visual mode and mutes it in
 * every other mode.
 */
using UnityEngine;

public class MuteSwitcher : MonoBehaviour, ISwitchable {
	
	public int nonMuteMode = GameLogic.CUTE_MODE;
	
	public void setVisualMode(int mode) {
		if (mode != nonMuteMode) {
			GetComponent<AudioSource>().volume = 0;
		} else {
			GetComponent<AudioSource>().volume = 1;
		}
	}
	
}
