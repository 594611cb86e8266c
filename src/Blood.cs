/*
 * Each frame casts a short ray along every blood particle's motion; on a hit it looks for an
 * impact effect on the struck object or its Surface, may spawn a blood mark there, and ends the
 * particle.
 */
using UnityEngine;
using System;


public class Blood : MonoBehaviour 
{
	const int rayLayers = (1 << 9) | (1 << 13) ;

	void Start () 
	{
	
	}

	void Update () 
	{
		Particle[] particles = particleEmitter.particles;

    	bool changed = false;

		if (Time.deltaTime > 0)
		{
			for(int i = 0; i < particles.Length; i++) 
			{
				RaycastHit hit = new RaycastHit();

				Vector3 veloDir = particles[i].velocity;

				veloDir.Normalize();

				bool hitSth = Physics.Raycast(particles[i].position,veloDir,out hit,0.4f, rayLayers);

				if(hitSth)
				{
					Transform t = hit.transform;
					ImpactEffect imp = t.GetComponent<ImpactEffect>();

					if(imp == null)
					{
						Surface surf = t.GetComponent<Surface>();

						if(surf != null)
							imp = surf.impactEffect;

					}


					if(imp)
					{
						// With bloodReceiveProb 0.25, roughly one hit in four leaves a mark.
						if(UnityEngine.Random.value <= imp.bloodReceiveProb)
						{
							imp.spawnBlood(t,hit.point,hit.normal, particles[i].size * 4);
						
						}
					}


					// Nearly zero energy makes the emitter drop the particle on its next step, so
					// it does not pass through the surface.
					particles[i].energy = 0.001f;

					changed = true;
				}
			}

			// The particles array is a copy of the emitter's data, so edits only take effect once
			// it is assigned back.
			if(changed)
		        particleEmitter.particles = particles;
		}
	}
}
