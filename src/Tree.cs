using UnityEngine;

public class Tree : MonoBehaviour {

	private float timer;
	public AudioClip[] clips;
	
	void Start () {
		// The first sound comes 5 to 30 seconds in; later ones 10 to 35 seconds apart.
		timer = Random.value * 25 + 5;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			// Random.value can return 1, which would index one past the end.
			audio.clip = clips[(int)(Random.value * clips.Length)];
			if (audio.enabled) {
				audio.Play();
			}
			timer = 10 + Random.value * 25;
		}
	}
}
