using UnityEngine;

/// <summary>
/// Turns the body about y by the "Mouse X" axis or, with pitch set, tilts the camera by the
/// "Mouse Y" axis between minimumY and maximumY degrees; the weapons add their kick to that tilt.
/// </summary>
public class MouseLook : MonoBehaviour {

	public bool pitch = false;
	public float sensitivity = 5f;
	public float minimumY = -60f;
	public float maximumY = 60f;

	private float rotationY = 0;

	void Update () {
		if (pitch)
			addRotationY(Input.GetAxis("Mouse Y") * sensitivity);
		else
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivity, 0);
	}

	public void addRotationY(float angle) {
		rotationY = Mathf.Clamp(rotationY + angle, minimumY, maximumY);
		// A positive tilt looks up, which is a negative turn about x.
		transform.localRotation = Quaternion.Euler(-rotationY, 0, 0);
	}
}
