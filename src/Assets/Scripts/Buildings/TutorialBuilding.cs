/*
 * Builds a fixed green tutorial building with a set name. Destroying it levels the inventory up
 * once if it is still at level 0, then moves the tutorial screen to its next state.
 */
using UnityEngine;

[System.Serializable]
public class TutorialBuilding : BuildingManager {
	
	public override void Awake () {
		base.Awake();
		
		Name = "Easy Target Manufacturers";
	}
	
	public override void Start () {
		base.Start ();
		Randomize();
	}
	
	protected override void Randomize () {
		_buildingType = (BuildingManager.BuildingType)(-1);
		
		Component[] _childRenderers = GetComponentsInChildren(typeof(Renderer));
		
		foreach (Renderer r in _childRenderers) {
			r.material.color = getColor();
		}
	}
	
	public override Color getColor () {
		return Color.green;
	}
	
	public override void Die () {
		base.Die ();
		
		InventoryControl _ic = GameStateMachine.instance.GetInventory();
		// The level-up is granted only from level 0, so destroying it again does not add more
		// levels.
		if(_ic.GetLevel() == 0)
			_ic.LevelUpOnce();
		
		TutorialGUI.instance.SetState4();
	}
}
