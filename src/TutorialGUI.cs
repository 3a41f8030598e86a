using UnityEngine;
// The single-player tutorial: pages shown over the loading screen, before TerrainManager builds the city (it waits for Done).
// "Next" walks through the states, "Skip" ends them; the Options' "Skip Tutorial" has TerrainManager end it at once.
[System.Serializable]
public class TutorialGUI : MonoBehaviour
{
	[System.NonSerialized]
	public static TutorialGUI instance;
	private TutorialState _state = TutorialState.State1;
	private static readonly string[] Pages = {
		"Welcome, console cowboy.\nMove with WASD, look with the mouse, jump with Space and sprint with Shift.",
		"All around you are servers that you can hack.\nGet close to a small one and right click on it with your Icebreaker.",
		"Ice defends the servers: shoot it with the left mouse button.\nHacked servers drop items and bitcreds; press I or E for your inventory.",
		"You've grown stronger! Press T to spend your talent points.\nFind the End building at the edge of the city to win.",
	};
	void Awake() { instance = this; }
	public TutorialState GetState() { return _state; }
	public void SetStateDone() { _state = TutorialState.Done; }
	public void SetState4() { _state = TutorialState.State4; }

	public virtual void OnGUI()
	{
		if (_state == TutorialState.Done || GameStateMachine.instance.getstate() != GameState.Loading)
			return;
		Rect box = new Rect(Screen.width / 2 - 250, Screen.height / 2 + 30, 500, 110);
		GUI.Box(box, "Tutorial (" + ((int)_state + 1) + "/" + Pages.Length + ")\n" + Pages[(int)_state]);
		if (GUI.Button(new Rect(box.x + 10, box.yMax - 30, 100, 20), "Next"))
			_state++;
		if (GUI.Button(new Rect(box.xMax - 110, box.yMax - 30, 100, 20), "Skip"))
			SetStateDone();
	}
}
