/*
 * Passes a hit to its impact effect and, when a rigidbody exists and both force and forceInfluence
 * are nonzero, pushes it along the hit direction.
 */
using UnityEngine;

public class Surface : MonoBehaviour 
{
	public ImpactEffect impactEffect;
	public float forceInfluence = 0;

	public bool receiveBlood = true;
	void Start () 
	{
	
	}
	

	public void hitAt(Transform receiver, Vector3 position, Vector3 direction, Vector3 normal, float force, bool sound)
	{
		if(impactEffect != null)
			impactEffect.spawn(receiver, position, direction, normal, sound);
			 


		if(rigidbody && force != 0&& forceInfluence != 0)
		{
			rigidbody.AddForceAtPosition(force * forceInfluence * direction, position); 
		}


	}

	void Update () 
	{
		
	}
}
