/*
 * Switches this camera between the war and cute looks when GameLogic pushes a mode through
 * ISwitchable, setting its culling mask, skybox and clear flags.
 */
using UnityEngine;

public class FlexCamera: MonoBehaviour, ISwitchable {
    /// <summary>
    /// Each mask keeps layers 0 to 30 except the cleared bits: layer 14 in war mode, layers 9, 12
    /// and 13 in cute mode.
    /// </summary>
    const int WAR_MASK = int.MaxValue & ~(1 << 14);
    const int CUTE_MASK = int.MaxValue & ~((1 << 13) | (1 << 12) | (1 << 9));
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void setVisualMode(int mode) {
        GetComponent<Camera>().cullingMask = mode == GameLogic.WAR_MODE ? WAR_MASK : CUTE_MASK;

        camera.GetComponent<Skybox>().enabled = (mode == GameLogic.WAR_MODE);

        if (mode == GameLogic.WAR_MODE) {
            camera.clearFlags = CameraClearFlags.Skybox;
        }
        else {
             camera.clearFlags = CameraClearFlags.Depth;
        }
    }
}
