using UnityEngine;
[System.Serializable]
public class TutorialGUI : MonoBehaviour
{
	[System.NonSerialized]
	public static TutorialGUI instance;
	void Awake() { instance = this; }
	public TutorialState GetState() { return TutorialState.Done; }
	public void SetStateDone() { }
	public void SetState4() { }
}
