// Stands in for Unity Standard Assets' CharacterMotor script: walks, falls and jumps its object's CharacterController.
using System;
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	[Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 10f;
		public float maxSidewaysSpeed = 10f;
		public float maxBackwardsSpeed = 10f;
		public float gravity = 10f;
	}

	[Serializable]
	public class CharacterMotorJumping
	{
		public float baseHeight = 1f;
	}

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;

	const float maxFallSpeed = 20f;
	Vector3 velocity;
	bool lastInputJump;
	float jumpPressTime = -100f;

	public void FixedUpdate()
	{
		CharacterController controller = GetComponent<CharacterController>();
		if (!controller) return;
		float dt = Time.fixedDeltaTime;
		if (inputJump && !lastInputJump) jumpPressTime = Time.time;
		lastInputJump = inputJump;

		Vector3 local = Quaternion.Inverse(transform.rotation) * inputMoveDirection;
		local = new Vector3(local.x * movement.maxSidewaysSpeed, 0f, local.z * (local.z > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed));
		Vector3 walk = transform.rotation * local;

		bool grounded = controller.isGrounded;
		float vy = velocity.y - movement.gravity * dt;
		if (grounded && vy < 0f) vy = -0.1f;
		if (grounded && inputJump && Time.time - jumpPressTime < 0.2f)
		{
			vy = Mathf.Sqrt(2f * jumping.baseHeight * movement.gravity);
			jumpPressTime = -100f;
		}
		// Walk velocity is set at once, where Standard Assets' CharacterMotor accelerates toward
		// it, and a held jump adds no extra height as it does there.
		velocity = new Vector3(walk.x, Mathf.Max(vy, -maxFallSpeed), walk.z);
		controller.Move(velocity * dt);
	}
}
