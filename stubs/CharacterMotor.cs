// Stand-in for the game engine's standard character scripts: FPSInputController turns the
// Horizontal and Vertical axes and the Jump button into input for CharacterMotor, which moves its
// object's CharacterController each frame under gravity.
using UnityEngine;

public struct CharacterMotorMovement {
	public float maxForwardSpeed, maxSidewaysSpeed, maxBackwardsSpeed;
}

public class CharacterMotor : MonoBehaviour {
	public CharacterMotorMovement movement;
	public float gravity = 20, jumpSpeed = 6;
	/// <summary>Sideways (x) and forward (z) input, each from -1 to 1.</summary>
	public Vector3 inputMoveDirection;
	public bool inputJump;
	float fallSpeed;
	bool jumping;

	public bool IsJumping() { return jumping; }

	void Update() {
		CharacterController controller = GetComponent<CharacterController>();
		Vector3 d = inputMoveDirection;
		Vector3 velocity = transform.TransformDirection(new Vector3(d.x * movement.maxSidewaysSpeed, 0,
			d.z * (d.z > 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed)));
		if (controller.isGrounded && inputJump && !jumping) {
			fallSpeed = jumpSpeed;
			jumping = true;
		}
		fallSpeed -= gravity * Time.deltaTime;
		controller.Move((velocity + Vector3.up * fallSpeed) * Time.deltaTime);
		if (controller.isGrounded) {
			fallSpeed = 0;
			jumping = false;
		}
	}
}

public class FPSInputController : MonoBehaviour {
	void Update() {
		CharacterMotor motor = GetComponent<CharacterMotor>();
		motor.inputMoveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		motor.inputJump = Input.GetButton("Jump");
	}
}
