/*
 * Draws the leveling screen while the game state machine is in the Leveling state. It shows three
 * draggable windows (total stats, talent spending and shortcuts) and a tooltip. Talent choices are
 * staged in each Talent's currentPoints and in TempTalentPoints, a copy of the available points
 * read once per visit, and nothing reaches the inventory until the confirm button applies them.
 * Every way out goes through ExitGracefully, which discards staged points and forces a fresh read
 * on the next visit. The inventory is looked up lazily from the game state machine, and OnGUI
 * draws nothing until it is found.
 */
using UnityEngine;
using System;
[System.Serializable]
public class LevelingGUI : MonoBehaviour {
	private InventoryControl inventory = null; //cache

	private GUISkin skin = null;

	/// <summary>
	/// Holds the tooltip captured during the talent window's repaint pass so OnGUI can draw it
	/// outside the windows; an empty string means no tooltip.
	/// </summary>
	private string _toolTip = string.Empty;

	//Talents windows
	private int TALENT_WINDOW_ID = 1;
	private Rect _talentWindowRect = new Rect(10, 10, 450, 100);

	/// <summary>
	/// False until OnGUI copies the inventory's talent points into TempTalentPoints. ExitGracefully
	/// and ConfirmTalents clear it, so the next frame rereads the points and recomputes each
	/// talent's allocated count.
	/// </summary>
	private bool HaveReadTalentPoints = false;
	private int TempTalentPoints = 0;
	private UnityScript.Lang.Array Talents = new UnityScript.Lang.Array();
	/// <summary>
	/// Recomputed on every TalentWindow pass; true when any talent has staged points, which turns
	/// the confirm button red.
	/// </summary>
	private bool _needToConfirmTalents = false;
	private bool _spendTalents = true;

	private int ABILITY_WINDOW_ID = 3;
	private Rect _abilityWindowRect = new Rect(750, 10, 500, 20);
	
	private bool HaveReadAbilityPoints = false;
	private int TempAbilityPoints = 0;
	private int[] TempAssignedAbilities = null;
	private bool _needToConfirmAbilities = false;


	private int AFFIX_WINDOW_ID = 2;
	private Rect _affixWindowRect = new Rect(520, 10, 250, 100);

	private bool _maximizeAffixWindow = true;

	private Vector2 _affixScroll = Vector2.zero;

	private int POINTS_WINDOW_ID = 4;
	private Rect _pointsWindowRect = new Rect(10, 10, 500, 100);

	private int RETURN_WINDOW_ID = 10; //leave above everything else - main return window
	private Rect _returnWindowRect = new Rect(10, 1200, 10, 10);

	private bool _haveDisplayedConfirmHint = false;
	private bool _haveDisplayedTalentHint = false;
	private bool _haveDisplayedAbilityHint = false;
	private bool _haveDisplayedNewAbilityHint = false;

	/// <summary>
	/// The talent list is built once here; later code only resets and refills the counters on its
	/// entries.
	/// </summary>
	public virtual void Awake(){ 
		CreateTalents();
		SetupLinks ();
	}

	/// <summary>
	/// Leaves inventory null when no GameStateMachine instance exists yet; OnGUI calls this again
	/// each frame until the lookup succeeds.
	/// </summary>
	public virtual void SetupLinks() {
		if (!GameStateMachine.instance)
			return;
		inventory = GameStateMachine.instance.GetInventory ();
	}

	public virtual void OnGUI() { 
		if (!inventory) { //provide an opt out
			SetupLinks ();
			return;
		}
		if (GameStateMachine.instance.getstate() == GameState.Leveling){
			if (!skin)
				skin = PrefabContainer.instance.getSolidSkin();

			if (skin)
				GUI.skin = skin;
			
			// Read once per visit because the staged counter must survive across frames while the
			// player clicks + and -; rereading it every frame would undo each click.
			if (!HaveReadTalentPoints){
				TempTalentPoints = inventory.GetTalentPoints();
				HaveReadTalentPoints = true;
				GetSpentTalentPoints();
			}
				
			// Menu, Jump and Talents all return to the running state and discard staged points;
			// Inventory discards them the same way but switches to the inventory state.
			if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Talents"))
				LeaveScreen();
			else if (Input.GetButtonDown("Inventory")){
				ExitGracefully();
				GameStateMachine.instance.setstate_inventory();
			}

			GUI.backgroundColor = Color.cyan;
			
			// Each window's returned rect is clamped and stored back, so dragged positions persist
			// between frames.
			_affixWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(AFFIX_WINDOW_ID, _affixWindowRect, AffixWindow, "Total Stats"));
			_pointsWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(POINTS_WINDOW_ID, _pointsWindowRect, PointsWindow, "Spend Talent Points"));
			_returnWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(RETURN_WINDOW_ID, _returnWindowRect, ReturnWindow, "Shortcuts"));

			if (_toolTip != string.Empty)
				DisplayToolTip();

			// Shown at most once per component lifetime, on the first leveling frame where the
			// inventory reports a nonzero talent point count.
			if (!_haveDisplayedTalentHint && inventory.GetTalentPoints() != 0){
				_haveDisplayedTalentHint = true;
				HintGUI.instance.NewHint("Protip:\nTalent points represent that you have become a better hacker.  To assign one, click the + next to a talent and then click confirm.");
			}
		}
	}

	/// <summary>
	/// Callback for the points window; it only forwards to TalentWindow.
	/// </summary>
	void PointsWindow(int id){
		TalentWindow(id);
	}
	
	/// <summary>
	/// Discards staged points only. Allocated counts and the inventory stay untouched, and clearing
	/// the flag makes the next visit reread the available points and allocations.
	/// </summary>
	private void ExitGracefully(){
		for (var i = 0; i < Talents.length; i++){
			Talent tal = Talents[i] as Talent;
			tal.currentPoints = 0;
		}

		HaveReadTalentPoints = false;
	}
	
	private void LeaveScreen(){
		ExitGracefully();
		GameStateMachine.instance.setstate_running();
	}

	private void ReturnWindow(int id){
		if (skin)
			GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;

		GUI.depth = 10;
		GUILayout.BeginVertical();
		if (GUILayout.Button("Return"))
			LeaveScreen();
		if (GUILayout.Button("Inventory")){
			ExitGracefully();
			GameStateMachine.instance.setstate_inventory();
		}
		if (GUILayout.Button("Menu")){
			ExitGracefully();
			GameStateMachine.instance.setstate_escapemenu();
		}
		GUILayout.EndVertical();
		//make the window able to be dragged around
		GUI.DragWindow(new Rect(0, 0, 100000, 20));
	}


	/// <summary>
	/// Each row stages one point per click. The - button moves a point from the talent back to
	/// TempTalentPoints if the talent has any, and + moves one in if TempTalentPoints is at least
	/// 1, so their sum stays fixed until confirmed.
	/// </summary>
	void TalentWindow(int id){
		if (skin)
			GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		
		GUI.depth = 5; //needs to be near top
		GUILayout.Label("Talent points to spend: " + TempTalentPoints);
		GUILayout.Label("------------------------------------------------------------");

		// Reset before the loop and set again by any row that still has staged points.
		_needToConfirmTalents = false;
		for (var i = 0; i < Talents.length; i++){
			GUILayout.BeginHorizontal();
			Talent tal = Talents[i] as Talent;
			GUILayout.Label(tal.description);
			GUILayout.FlexibleSpace();

			if (GUILayout.Button(" - ")){
				if (tal.currentPoints >= 1){
					tal.currentPoints--;
					TempTalentPoints++;
				}
			}
			GUILayout.Label("" + tal.currentPoints);

			float currAffix = inventory.GetAffixTotal(tal.affix);
			// Preview value: with a current total of 20 and 3 staged points on an amount-5 talent,
			// the tooltip shows 35.
			float affixWithPoints = currAffix + tal.currentPoints * tal.amount;
			string tip = tal.affix + "\nCurrent: " + inventory.GetAffixTotal(tal.affix) + "\n" + "With Points: " + affixWithPoints;
			// The tooltip attached to the + button is what SetToolTip captures at the end of this
			// window.
			if (GUILayout.Button(new GUIContent(" + ", tip))){
				if (TempTalentPoints >= 1){
					TempTalentPoints--;
					tal.currentPoints++;
				}
			}

			GUILayout.Label("Points spent: " + tal.allocated);
			GUILayout.EndHorizontal();
			if (tal.currentPoints > 0)
				_needToConfirmTalents = true;
		}
		GUILayout.Label("------------------------------------------------------------");
		GUILayout.Label("Talent choices are permanent!");
		
		if (_needToConfirmTalents){
			GUI.backgroundColor = Color.red;
		}else{
			GUI.backgroundColor = Color.cyan;
		}
		
		// Applies the staged points and then leaves; by the time LeaveScreen runs ExitGracefully,
		// every currentPoints is already zero.
		if (GUILayout.Button("Confirm Talents & Return")){
			ConfirmTalents();
			LeaveScreen();
		}

		// Must run inside the window after the buttons are made, so GUI.tooltip reflects whichever
		// button is hovered.
		SetToolTip();

		//this needs to be called after buttons are created, so we need to call it at the end
		GUI.DragWindow(new Rect(0, 0, 100000, 20));
	}
	
	/// <summary>
	/// Adds currentPoints times amount to each talent's affix in the inventory, moves the staged
	/// count into allocated, and subtracts the staged total from the inventory's talent points. For
	/// example, 2 points on an amount-6 talent add 12 to the affix and remove 2 points. The
	/// subtraction uses a fresh inventory read, not TempTalentPoints.
	/// </summary>
	private void ConfirmTalents(){		
		HaveReadTalentPoints = false;
		var total = 0;
		for (var i = 0; i < Talents.length; i++){
			Talent tal = Talents[i] as Talent;
			inventory.AddTalent(tal.affix, tal.currentPoints*tal.amount);
			total += tal.currentPoints;
			tal.allocated += tal.currentPoints;
			tal.currentPoints = 0;
		}
		
		inventory.SetTalentPoints(inventory.GetTalentPoints() - total);
		HaveReadTalentPoints = false;
	}

	/// <summary>
	/// Collapsing sets the height to 20 so the layout window shrinks to its header. Expanding needs
	/// no height change because GUILayout grows the window to fit its content.
	/// </summary>
	void AffixWindow(int id){
		if (skin)
			GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		
		GUI.depth = 6; //needs to be near top

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (_maximizeAffixWindow){
			if (GUILayout.Button(" - ")){
				_maximizeAffixWindow = false;
				_affixWindowRect.height = 20;
			}
		}else{
			if (GUILayout.Button("Expand"))
				_maximizeAffixWindow = true;
		}
		GUILayout.EndHorizontal();
		// The CurrentSave key names the save slot, and that name with SaveName appended is the key
		// that stores the handle.
		var currentSave = PlayerPrefs.GetString("CurrentSave", string.Empty);
		var handle = PlayerPrefs.GetString(currentSave + "SaveName", string.Empty);
		GUILayout.Label("Handle: " + handle);
		if (_maximizeAffixWindow){
			GUILayout.Label("Level: " + inventory.GetLevel());
			// Equipment slot 0 is treated as the left-click item. When it is present, DPS is shown
			// only if positive, and the stat list uses totals that include that item.
			Item weapon = inventory.Equipment[0];
			float dps;
			if (weapon != null){
				dps = weapon.getDPSFinal();
				if (dps > 0){
					GUILayout.Label("Left Click DPS: " + dps);			
					// Any DPS above 9000 triggers the Impossible achievement, and this check
					// repeats on every frame the window is expanded.
					if (dps > 9000)
						AchievementManager.instance.Achieve(AchievementIndex.Impossible);
				}
			}else
				GUILayout.Label("Equip an Item to Left Click to see stats here!");
			GUILayout.Label("Max RAM: " + inventory.GetMaxRAM());
			GUILayout.Label("RAM Regenerated Per Second: " + inventory.GetRAMPerSecond());
			GUILayout.Label("Servers remaining: " + BuildingStatistics.instance.GetBuildingsRemaining());
			GUILayout.Space(12);
			if (weapon != null)
				GUILayout.Label("Left Click Item Stats:");
			else
				GUILayout.Label("Total Stats from Items & Talents:");
			_affixScroll = GUILayout.BeginScrollView(_affixScroll, GUILayout.Width(250), GUILayout.Height(360));
			// Shows one label per Affix enum value, each formatted by
			// ItemGenerator.GetAffixTooltip.
			System.Array values = System.Enum.GetValues(typeof(Affix));
			foreach (Affix val in values){
				if (weapon != null){
					GUILayout.Label(ItemGenerator.GetAffixTooltip(val, inventory.GetAffixTotal(val, weapon)));
				}else{
					GUILayout.Label(ItemGenerator.GetAffixTooltip(val, inventory.GetAffixTotal(val)));
				}
			}
			GUILayout.EndScrollView();
		}
		//this needs to be called after buttons are created, so we need to call it at the end
		GUI.DragWindow(new Rect(0, 0, 100000, 20));
	}

	
	/// <summary>
	/// Each Talent pairs an affix with the amount one point adds to it; the order here is the row
	/// order in the talent window.
	/// </summary>
	private void CreateTalents(){
		Talents = new UnityScript.Lang.Array();
		Talents.Add(new Talent(Affix.HackSpeed, 5));
		Talents.Add(new Talent(Affix.WeaponDamagePercentage, 5));
		Talents.Add(new Talent(Affix.AttackSpeed, 6));
		Talents.Add(new Talent(Affix.WeaponRange, 5));		
		Talents.Add(new Talent(Affix.CritChance, 1));
		Talents.Add(new Talent(Affix.CritMultiplier, 10));
		Talents.Add(new Talent(Affix.Accuracy, 1));		
		Talents.Add(new Talent(Affix.LootFind, 15));		
		Talents.Add(new Talent(Affix.MaxHealthPercentage, 5));		
		Talents.Add(new Talent(Affix.PercentRAM, 5));		
		Talents.Add(new Talent(Affix.RAMPerSecondPercentage, 5));
	}

	/// <summary>
	/// Recovers allocated counts by dividing the inventory's stored talent total for each affix by
	/// that talent's amount and truncating; for example, 17 stored on an amount-5 talent gives 3.
	/// </summary>
	private void GetSpentTalentPoints() {
		if (!inventory)
			return;
		foreach (object talent in Talents){
			Talent tal = talent as Talent;
			tal.allocated = (int)(UnityScript.Lang.UnityBuiltins.parseFloat(inventory.GetTalent(tal.affix))/UnityScript.Lang.UnityBuiltins.parseFloat(tal.amount));
		}
	}
	
	/// <summary>
	/// Updates only during Repaint, and only when GUI.tooltip differs from the cached value. The
	/// cache is cleared first and then replaced if the new tip is nonempty, so moving off every
	/// button leaves it empty.
	/// </summary>
	private void SetToolTip(){
		if (Event.current.type == EventType.Repaint && GUI.tooltip != _toolTip) {
			if (_toolTip != string.Empty)
				_toolTip = string.Empty;
			if (GUI.tooltip != string.Empty)
				_toolTip = GUI.tooltip;
		}
	}
	
	private void DisplayToolTip() {
		if (skin)
			GUI.skin = skin;
		GUIHelper.DisplayToolTip(_toolTip);
	}
	
	public virtual void Main(){}
}
