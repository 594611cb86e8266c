using UnityEngine;

public class AmmoLight : MonoBehaviour {
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins at 120 degrees per second, independent of frame rate.
		float angleChange = Time.deltaTime * 120;
		transform.Rotate(angleChange, 0, 0);
	}
}
