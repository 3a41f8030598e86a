using UnityEngine;
// The single-player tutorial: once the player is in, it sets the game running and spawns the TutorialBuilding (Building,
// the prefab's name) in the zone TerrainManager keeps clear at the start; its four states follow that building's four
// steps. It is Done once the talent point the building gives is spent; then TerrainManager (which waits for Done offline)
// builds the city in the Loading state. The Options' "Skip Tutorial" and a multiplayer room end it at once.
[System.Serializable]
public class TutorialGUI : MonoBehaviour
{
	[System.NonSerialized]
	public static TutorialGUI instance;
	public string Building;
	private TutorialState _state = TutorialState.State1;
	private BuildingManager _building;
	private static readonly string[] Lines = {
		"Walk up to the green server and right click on it to hack it with your Icebreaker.",
		"Stay in range of the server and shoot the ice that defends it (left click).",
		"Kill the remaining enemies to finish the hack.",
		"Hacked! Press T and spend the talent point you earned.",
	};
	void Awake() { instance = this; }
	public TutorialState GetState() { return _state; }
	public void SetStateDone() { _state = TutorialState.Done; }
	public void SetState4() { _state = TutorialState.State4; }

	void Update()
	{
		if (_state == TutorialState.Done || !GameStateMachine.instance.GetPlayer())
			return;
		if (!_building)
		{
			_building = (BuildingManager)SpawnManager.instance.SpawnBuilding(Building, new Rect(-3, 5, 6, 6)).GetComponent(typeof(BuildingManager));
			GameStateMachine.instance.setstate_running();
		}
		_state = (TutorialState)_building.GetState();
		if (_state == TutorialState.State4 && GameStateMachine.instance.getstate() == GameState.Running && GameStateMachine.instance.GetInventory().GetTalentPoints() == 0)
		{
			SetStateDone();
			GameStateMachine.instance.setstate_loading();
		}
	}

	public virtual void OnGUI()
	{
		if (_state != TutorialState.Done && GameStateMachine.instance.getstate() == GameState.Running)
			GUI.Box(new Rect(Screen.width / 2 - 300, 100, 600, 24), Lines[(int)_state]);
	}
}
