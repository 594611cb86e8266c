using UnityEngine;

public class Projectile : MonoBehaviour {
	
	private float lifeTime;
	
	void Start () {
		lifeTime = 0;
		// Each projectile lasts at most 0.3 s even with no hit.
		Destroy (gameObject, 0.3f);
	}
	
	// Update is called once per frame
	void Update () {
		lifeTime += Time.deltaTime;
	}
	
	void OnCollisionEnter(Collision collision) {
		Destroy (gameObject);
	}
}
