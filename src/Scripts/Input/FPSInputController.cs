/*
 * Each frame, for the locally owned player, reads the horizontal and vertical axes while the game
 * state is Running or PlayerList. It zeroes that input while the buff manager reports
 * immobilization, and hands the result, rotated by the player's facing, to the CharacterMotor.
 */
using UnityEngine;

/*
	The FPSInputController derives the input direction of the player
	and passes it on to the CharacterMotor.
*/

[System.Serializable]
[RequireComponent(typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]
public class FPSInputController : Photon.MonoBehaviour
{
	private CharacterMotor motor;
	protected BuffManager _buffManager;
	
	public virtual void Awake()
	{
		motor = GetComponent<CharacterMotor>();
		_buffManager = transform.GetComponent<BuffManager>();
	}

	public virtual void Update()
	{
		// With no photonView the check passes, so a player without one still reads input.
		if (photonView && !photonView.isMine)
			return;
			
		Vector3 directionVector = Vector3.zero;
		
		if (GameStateMachine.instance)
		{
			var state = GameStateMachine.instance.getstate();
			
			if (state == GameState.Running || state == GameState.PlayerList)
			{
				directionVector = new Vector3(Input.GetAxis("Horizontal"),0,Input.GetAxis("Vertical"));
			}
		}
			
		if (_buffManager.IsImmobilized())
			directionVector = Vector3.zero;

		if (directionVector != Vector3.zero)
		{
			var directionLength = directionVector.magnitude;
			directionVector /= directionLength;
			
			// Clamping then squaring the length keeps the direction but reshapes speed. A 0.5
			// input becomes 0.25, and diagonal keys (length about 1.41) clamp to 1, so diagonals
			// are no faster than straight moves.
			directionLength = Mathf.Min(1, directionLength);
			directionLength *= directionLength;
			
			directionVector *= directionLength;
		}
		
		// Pass the input to the character motor //
		motor.inputMoveDirection = transform.rotation * directionVector;
	}
}
