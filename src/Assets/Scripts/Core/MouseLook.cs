using UnityEngine;

[System.Serializable]
public class MouseLook : MonoBehaviour
{
	public float sensitivityX;
	public float sensitivityY;
	public bool PauseInput;

	public void Sway(float sway) { throw new System.NotImplementedException("Player issue"); }
}
