/*
 * A ball that removes itself once it drops below height 0.85. If it was then moving faster than 1
 * unit/s, it spawns a splash that is destroyed after 3 seconds, and the splash's sound is muted in
 * the war setting.
 */
using UnityEngine;

public class Ball : GameLogicObject, ISwitchable {

	public Transform waterSplash;

	// Update is called once per frame
	void Update() {
		base.Update();
		
		Vector3 p = transform.position;
		if (p.y < 0.85f) { // Water face
			Destroy(this.gameObject);
			if (waterSplash) {
				if (rigidbody.velocity.magnitude > 1) {
					Transform o = (Transform) Instantiate(waterSplash,
						transform.position, Quaternion.Euler(-90, 0, 0));
					if (o.audio) {
						o.audio.Play();
						if (gameLogic.isWarSetting())
							o.audio.volume = 0;
					}
					Destroy(o.gameObject, 3);
				}
			}
		}
	}

	public void setVisualMode(int mode) {
		GetComponent<AudioSource>().volume = mode == GameLogic.CUTE_MODE ? 1 : 0;
	}
}
