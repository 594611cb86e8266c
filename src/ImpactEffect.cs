/*
 * Spawns the effects of a hit at a surface point: an impact effect turned to face along the
 * surface normal, an optional mirrored copy, occasional smoke, and a bullet-hole decal. spawnBlood
 * places a scaled blood decal the same way. Decals are parented to the hit object, and every
 * spawned object is destroyed after a fixed time: 3 s for impacts, 6 s for smoke, 60 s for decals.
 */
using UnityEngine;

public class ImpactEffect : MonoBehaviour {
	public Transform impactObj;
    public Transform bulletObj;
    public float bloodReceiveProb = 0.4f;
    public Transform bloodObj;
    public Transform smokeObj;
    public float bloodSize = 2.0f;
    public float bloodOffset = 0.02f;
    public bool doubleSided;
    /// <summary>
    /// Counting impacts from 0, smoke appears on impacts 0, 3, 6 and so on when this is 3.
    /// </summary>
    public int smokeEvery = 3;
    int impactCount = 0;
	
    public void spawn(Transform receiver, Vector3 position, Vector3 direction, Vector3 normal, bool sound) {
        // Prefabs with a ParticleAnimator are aimed along local up, others along local forward, so
        // the rotation turns the matching axis onto the normal.
        bool useForward = impactObj.GetComponent("ParticleAnimator") == null;
        Transform tmp = (Transform)Instantiate(
			impactObj, 
			position,
			Quaternion.FromToRotation(useForward ? Vector3.forward : Vector3.up, normal));

        ParticleAnimator pa = (ParticleAnimator)tmp.GetComponent("ParticleAnimator");
        if (tmp.audio) {
            tmp.audio.Play();
            // With sound false the clip still starts, but at volume 0.
            if (!sound) {
                tmp.audio.volume = 0;
            }
        }

        if (pa != null)
			pa.particleEmitter.Emit();

        Destroy(tmp.gameObject, 3.0f);

        if (doubleSided) {
			tmp = (Transform)Instantiate(
                impactObj,
				position,
				Quaternion.FromToRotation(useForward ? Vector3.back : Vector3.down, normal));

			pa = (ParticleAnimator)tmp.GetComponent("ParticleAnimator");
			if (pa != null)
				pa.particleEmitter.Emit();

			Destroy(tmp.gameObject, 3.0f);
        }

        if (smokeObj) {
            if (impactCount++ % smokeEvery == 0) {
                tmp = (Transform)Instantiate(
			            smokeObj,
			            position,
			            Quaternion.FromToRotation(useForward ? Vector3.forward : Vector3.up, normal));

                pa = (ParticleAnimator)tmp.GetComponent("ParticleAnimator");
                if (pa != null)
                    pa.particleEmitter.Emit();
                Destroy(tmp.gameObject, 6.0f);
            }
        }

        if (bulletObj) {
            // The 0.01 offset along the normal lifts the decal off the surface, the random spin
            // around the normal varies each mark, and parenting makes it move with the receiver.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, normal);
            Transform bullet = (Transform)Instantiate(
               bulletObj, position + normal * 0.01f, rot);
            bullet.RotateAround(bullet.position, bullet.up, Random.value * 360);
            bullet.parent = receiver;
            Destroy(bullet.gameObject, 60.0f);
        }
    }

    public void spawnBlood(Transform receiver, Vector3 position, Vector3 normal, float size) {
        if (bloodObj) {
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, normal);
            Transform blood = (Transform)Instantiate(
                bloodObj, position + normal * bloodOffset, rot);
            blood.RotateAround(blood.position, blood.up, Random.value * 360);
            // size scales bloodSize uniformly: size 0.5 with bloodSize 2 gives scale 1.
            blood.localScale = new Vector3(size * bloodSize, size * bloodSize, size * bloodSize);
            blood.parent = receiver;
            Destroy(blood.gameObject, 60.0f);
        }
    }

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
