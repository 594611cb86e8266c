/*
 * Plays a random clip from clips at random intervals: first after 5–30 s, then every 10–35 s, and
 * skips playback while the audio source is disabled.
 */
using UnityEngine;

public class Tree : MonoBehaviour {

	private float timer;
	public AudioClip[] clips;
	
	void Start () {
		timer = Random.value * 25 + 5;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			audio.clip = clips[(int)(Random.value * clips.Length) % clips.Length];
			if (audio.enabled) {
				audio.Play();
			}
			timer = 10 + Random.value * 25;
		}
	}
}
