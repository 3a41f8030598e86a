using UnityEngine;

// Turns its transform with the mouse: about Y by "Mouse X" when sensitivityX is set (the player), about X by "Mouse Y"
// when sensitivityY is set (the head); MouseOptions sets each on its own object.
[System.Serializable]
public class MouseLook : MonoBehaviour
{
	public float sensitivityX;
	public float sensitivityY;
	public bool PauseInput;
	private float _rotationY;

	public virtual void Update()
	{
		if (!PauseInput)
			Turn(Input.GetAxis("Mouse X") * sensitivityX, Input.GetAxis("Mouse Y") * sensitivityY);
	}

	public void Sway(float sway)
	{
		Turn(sensitivityX != 0 ? Random.Range(-sway, sway) : 0, sensitivityY != 0 ? Random.Range(-sway, sway) : 0);
	}

	private void Turn(float x, float y)
	{
		if (x != 0)
			transform.Rotate(0, x, 0);
		if (y == 0)
			return;
		_rotationY = Mathf.Clamp(_rotationY + y, -60f, 60f);
		transform.localRotation = Quaternion.Euler(-_rotationY, transform.localRotation.eulerAngles.y, 0);
	}
}
