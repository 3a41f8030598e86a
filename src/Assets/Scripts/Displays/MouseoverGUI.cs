/*
 * Draws a top-center info panel for whatever the player is looking at, and a center-screen
 * crosshair whose icon reflects that target. OnGUI fetches the player transform from
 * GameStateMachine when it has none. It draws only in the Running or Chat states with the "Display
 * GUI" preference on. It calls Mouseover before DisplayCrosshair, because Mouseover resets and
 * then sets _crosshair, which DisplayCrosshair reads in the same pass. Mouseover raycasts from the
 * player's "Head" child and picks an enemy, building, player, effect or powerup display. Four
 * flags let each tutorial hint fire once per component lifetime.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class MouseoverGUI : MonoBehaviour {
	
	//General
	public LayerMask mask = -1;
	
	/// <summary>
	/// Fixed at 2 here, so the constructor yields a 240x70 box, a 20-pixel spacer and 220x30 bars.
	/// </summary>
	private int UI_Scale = 2; //Size by which to scale all 'textures'
		
	//boxes and bars constants
	private int box_width;
	private int box_height;
	private int spacer;
	private int bar_width;
	private int bar_height;
	private float box_left_bound;
	private int box_top_bound;
	private float bar_left_bound;
	private int bar_top_bound;
	
	private GUISkin skin;
	
	//Crosshairs
	public Texture2D[] CrosshairTexture; //Mix of Textures and their Actions
	private int _crosshairHeight = 64;
	private int _crosshairWidth = 64;
	private CrosshairType _crosshair = CrosshairType.Normal;
	
	//Mouseover Stuffs
	private float _clickDistance = 5;
	
	private bool _haveDisplayedHackableHint = false;
	private bool _haveDisplayedEnemyHint = false;
	private bool _haveDisplayedEndBuildingHint = false;
	private bool _haveDisplayedStoreHint = false;
	
	//Objects
	private Transform Player;

	/// <summary>
	/// Screen.width is read once here; Mouseover recomputes both left bounds on every call so the
	/// panel stays centered. With scale 2, the box top is at 20, the bar top at 40, and the bar
	/// starts 10 pixels right of the box.
	/// </summary>
	public MouseoverGUI() {
		box_width = 120 * UI_Scale;
		box_height = 35 * UI_Scale;
		spacer = 10 * UI_Scale;
		bar_width = box_width - spacer;
		bar_height = 15 * UI_Scale;
		box_left_bound = Screen.width * 0.5f - box_width * 0.5f;
		box_top_bound = spacer;
		bar_left_bound = box_left_bound + spacer * 0.5f;
		bar_top_bound = box_top_bound + spacer;
	}

	public virtual void Start () {
		skin = PrefabContainer.instance.getSolidSkin();
	}

	public virtual void OnGUI () {
		// The lookup is retried on every GUI call until a player exists; until then nothing is
		// drawn.
		if(!Player) { 
			Player = GameStateMachine.instance.GetPlayer();
			if(!Player) return;
		}
		// The skin is applied only if Start obtained one; otherwise the current GUI.skin stays.
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		
		GameState gstate = GameStateMachine.instance.getstate();
		
		if( gstate == GameState.Running || gstate == GameState.Chat)
			if(PlayerPrefsX.GetBool("Display GUI", true)) {
				Mouseover();
				DisplayCrosshair();
			}
	}
	
	// Do not change, is the biggest fuck off routine
	private void Mouseover() {
		
		if(skin)GUI.skin = skin;
		
		// Example: a width of 1920 gives box_left_bound 1920*0.5 - 120 = 840 and bar_left_bound
		// 850.
		box_left_bound = Screen.width * 0.5f - box_width * 0.5f;
		bar_left_bound = box_left_bound + spacer * 0.5f;
		
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
		// Only the origin is moved to the head; the direction stays the main camera's ray through
		// the viewport center.
		ray.origin = Player.Find("Head").position;
		RaycastHit hit = new RaycastHit();
		
		//Set default crosshair
		_crosshair = CrosshairType.Normal;

		// Range is 1000 units; the default mask of -1 tests every layer.
		if(Physics.Raycast(ray, out hit, 1000, mask.value)){

			if(hit.transform.CompareTag("Enemy")){
				
				_crosshair = CrosshairType.Enemy;
				
				//Determine if a mouse click causes a hack
				EnemyAI enemy = (EnemyAI)hit.transform.GetComponent(typeof(EnemyAI));
				// An Enemy-tagged object without EnemyAI returns here with the crosshair already
				// set to Enemy and no panel drawn.
				if(!enemy) return;
				
				//Global GUI Color
				GUI.backgroundColor = enemy.GetColor();
				// Color is a struct, so the copy must be written back after forcing alpha to 1.
				var color = GUI.backgroundColor;
				color.a=1;
				GUI.backgroundColor = color;
				
				DisplayEnemyHealth(hit.transform);
				
				//Display a hint for the enemy
				if(!_haveDisplayedEnemyHint) { 
					_haveDisplayedEnemyHint = true;
					HintGUI.instance.NewHint("Protip:\nThe server is launching Black Ice to defend itself! Shoot at them to disable them.");
				}
				
			} else if (hit.transform.CompareTag("Hackable")){
				
				// The BuildingManager is looked up on the parent, then on the grandparent. A
				// parentless hackable leaves the crosshair at Normal.
				if(!hit.transform.parent) return;
				BuildingManager building = (BuildingManager)hit.transform.parent.GetComponent(typeof(BuildingManager));
				if(building == null) {
					building = (BuildingManager)hit.transform.parent.parent.GetComponent(typeof(BuildingManager));
					if(building == null) { 
						Debug.Log("Couldn't find building for hackable object: " + hit.transform);
						return;
					}
				}
				
				//GlGUI Color
				GUI.backgroundColor = building.getColor();
				var color = GUI.backgroundColor;
				color.a=1;
				GUI.backgroundColor = color;
				
				DisplayBuildingDifficulty(building);
				
				//Hints
				if(!_haveDisplayedHackableHint) { 
					_haveDisplayedHackableHint = true;
					if(HintGUI.instance) HintGUI.instance.NewHint("Protip:\nAll around you are servers that you can hack. The bigger, the higher security - so try to find a small one, get close, and right click on it.");
				}
				// Exact runtime-type comparison, so only an object whose type is exactly
				// EndBuildingManager matches here, not a subclass.
				if(building.GetType() == typeof(EndBuildingManager) && !_haveDisplayedEndBuildingHint) {
					_haveDisplayedEndBuildingHint = true;
					HintGUI.instance.NewHint("Protip:\nYou found it - the goal of your quest, the end of the line.  Hack this server - Finality, Inc. - to win.");
				}
				if(building.GetType() == typeof(StoreBuilding) && !_haveDisplayedStoreHint) {
					_haveDisplayedStoreHint = true;
					HintGUI.instance.NewHint("Protip:\nYou found a store.  Go up to it and left click it to buy and sell items.");
				}
				
				
				//Set Cross-Hair based on proximity
				
				//Determine the distance in the X-Z plane
				InventoryControl ic = (InventoryControl)Player.GetComponent(typeof(InventoryControl));
				Icebreaker iceBreaker = ic.GetIcebreaker();
				
				// Hack range uses horizontal distance from the camera. Example: hit point (10,5,0)
				// and camera (4,2,8) flatten to a difference of (6,0,-8), so dist is 10.
				Vector3 clickPoint = hit.point;
				clickPoint.y = 0; //flatten
				Vector3 playerPosition = Camera.main.transform.position;
				playerPosition.y = 0; //flatten
				Vector3 diff = clickPoint - playerPosition;
				float dist = diff.magnitude;
			
				// Priority is store, then info terminal, then hack. The first two use
				// hit.distance; hack uses the flattened distance against the icebreaker's range.
				if(building.GetType() == typeof(StoreBuilding) && hit.distance <= _clickDistance) { 
					_crosshair = CrosshairType.Store;
				} else if(hit.transform.GetComponent(typeof(InfoTerminalManager)) && hit.distance <= _clickDistance) {
					_crosshair = CrosshairType.Info;
				} else if(iceBreaker != null && iceBreaker.getRange() >= dist) {
					_crosshair = CrosshairType.Hack;
				}
				
			} else if(hit.transform.CompareTag("Player")){
				// Player, effect and powerup targets draw a panel but leave the crosshair at
				// Normal.
				DisplayPlayer(hit.transform);
				
			} else if(hit.transform.GetComponent(typeof(Effect))) {
				DisplayEffect(hit.transform);
			} else if(hit.transform.GetComponent(typeof(Powerup))) {
				DisplayPowerup(hit.transform);
			}
		}
	}

	
	/// <summary>
	/// Both fractions divide by maxHealth + maxShield, so the health and shield bars share one
	/// bar_width end to end. Example: health 60/100 and shield 20/50 give 0.4 and about 0.133. The
	/// health box is 88 wide; the shield box starts 88 pixels in and is about 29 wide.
	/// </summary>
	private void DisplayEnemyHealth(Transform enemyTransform) {
		
		EnemyAI enemy = (EnemyAI)enemyTransform.GetComponent(typeof(EnemyAI));
		
		Color boxColor = enemy.GetColor();
		boxColor.a = 1;
		string name = enemy.GetName();
		int currentHealth = enemy.GetCurrentHealth();
		int maxHealth = enemy.GetMaxHealth();
		bool isFriendly = enemy.GetFriendly();
		int currentShield = 0;
		int maxShield = 0;
		
		ShieldManager shield = (ShieldManager)enemy.GetComponent(typeof(ShieldManager));
		if(shield) { 
			//Shield.SmartBar Setup
			currentShield = (int)shield.getCurrentShield();
			maxShield = shield.getMaxShield();
		}
		
		float healthBarWidth = ( (float)currentHealth / ( (float)maxHealth + maxShield));
		float shieldBarWidth = ((float)currentShield / ( (float)maxHealth + maxShield ));
		
		string friendly = string.Empty; 
		if(isFriendly) friendly = friendly + " (Friendly)";
		
		//Control the GUI manuually to remove the health bar
		GUI.color = boxColor;
		GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, box_height), name + friendly);
		
		//Smart Health Text handling overrides any other text
		GUI.color = Color.red;
		// With a positive denominator, this is true only when currentHealth is negative; the text
		// label then replaces the bar.
		if( healthBarWidth < 0.00f ) { 
			GUI.Label(new Rect(bar_left_bound + 2*spacer, bar_top_bound + spacer/2, bar_width, bar_height), "DEREZZED");
		} else {
			string healthText = currentHealth + " / " + maxHealth;
			//placements override
			if( healthBarWidth < 0.30f  ) { 
				healthText = currentHealth.ToString();
			}
			GUI.Box(new Rect(bar_left_bound, bar_top_bound, bar_width * healthBarWidth, bar_height), healthText);
		}
		//Shield Bar
		if(shieldBarWidth > 0.00f){
			GUI.color = Color.cyan;
			string shieldText = currentShield + " / " + maxShield;
			//placements override
			if( shieldBarWidth < 0.30f  ) { 
				shieldText = currentShield.ToString();
			}
			GUI.Box(new Rect(bar_left_bound + bar_width * healthBarWidth, bar_top_bound, bar_width * shieldBarWidth, bar_height), shieldText);
		}
		
		//EnemyAffix
		string text = string.Empty;
		// The affix is searched on children as well. Its description goes in a centered label 27
		// pixels below the bar top.
		EnemyAffix enemyAffix = (EnemyAffix)enemyTransform.GetComponentInChildren(typeof(EnemyAffix));
		if(enemyAffix) text = text + enemyAffix.GetDescription() + " ";
		
		// GUI.skin is shared by every later GUI call, so the alignment is set back to UpperLeft
		// afterwards.
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(bar_left_bound, bar_top_bound + 27, bar_width, bar_height), text);
		
		//Reset
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		
	}

	/// <summary>
	/// Uses the enemy panel's layout with both shield values fixed at zero. The health fraction is
	/// therefore cur/max and no shield box is drawn.
	/// </summary>
	private void DisplayPlayer(Transform playerTransform) {

		InventoryControl ic = (InventoryControl)playerTransform.GetComponent(typeof(InventoryControl));

		Color boxColor = Color.cyan;
		string name = ic.GetName();
		int currentHealth = ic.GetHealth();
		int maxHealth = ic.GetMaxHealth();
		int currentShield = 0;
		int maxShield = 0;
		
		float healthBarWidth = ( (float)currentHealth / ((float)maxHealth + maxShield));
		float shieldBarWidth = ( (float)currentShield / ((float)maxHealth + maxShield ));

		//Control the GUI manuually to remove the health bar
		GUI.color = boxColor;
		GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, box_height), name);
			
		//Smart Health Text handling overrides any other text
		GUI.color = Color.red;
		if( healthBarWidth < 0.00f ) { 
			GUI.Label(new Rect(bar_left_bound + 2*spacer, bar_top_bound + spacer/2, bar_width, bar_height), "DEREZZED");
		} else {
			string healthText = currentHealth + " / " + maxHealth;
			//placements override
			if( healthBarWidth < 0.30f  ) { 
				healthText = currentHealth.ToString();
			}
			GUI.Box(new Rect(bar_left_bound, bar_top_bound, bar_width * healthBarWidth, bar_height), healthText);
		}
		//Shield Bar
		if(shieldBarWidth > 0.00f){
			GUI.color = Color.cyan;
			string shieldText = currentShield + " / " + maxShield;
			//placements override
			if( shieldBarWidth < 0.30f  ) { 
				shieldText = currentShield.ToString();
			}
			GUI.Box(new Rect(bar_left_bound + bar_width * healthBarWidth, bar_top_bound, bar_width * shieldBarWidth, bar_height), shieldText);
		}
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(bar_left_bound, bar_top_bound + 27, bar_width, bar_height), "Human Hacker");
		
		//Reset
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}

	/// <summary>
	/// Store buildings get an extra line in the title. The loot level is drawn as the difficulty,
	/// three spacers in from the bar start.
	/// </summary>
	private void DisplayBuildingDifficulty(BuildingManager building){
		
		string name = building.getName();
		if(building is StoreBuilding) name = name + "\nLeft click to shop!";
		GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, box_height), name);
		
		//Difficulty Level
		GUI.Label(new Rect(bar_left_bound + 3*spacer, bar_top_bound + spacer/2, bar_width, bar_height), "Hack Difficulty: " + building.getLootLevel());

	}
	
	/// <summary>
	/// A shorter panel, spacer*2 high (40 pixels at scale 2), tinted with the effect's color at
	/// full alpha.
	/// </summary>
	private void DisplayEffect(Transform tform){
		Effect eff = (Effect)tform.GetComponent(typeof(Effect));
		GUI.backgroundColor = eff.GetColor();
		var color = GUI.backgroundColor;
		color.a=1;
		GUI.backgroundColor = color;
		GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, spacer*2), eff.Description());
	}

	private void DisplayPowerup(Transform tform){
		var p = (Powerup)tform.GetComponent(typeof(Powerup));
		GUI.backgroundColor = Color.cyan;
		GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, spacer*2), p.GetName());
	}

	/// <summary>
	/// Draws a 64x64 texture centered on screen, nudged 1 pixel right. Normal uses index 0, Enemy
	/// index 0 tinted red, Hack 1, Store 2 tinted green and Info 3, so CrosshairTexture needs at
	/// least four entries. Each tint restores the previous GUI.color afterwards.
	/// </summary>
	public virtual void DisplayCrosshair () {
		
		GUI.color = Color.white;
		Rect crosshairPosition = new Rect(Screen.width * 0.5f - _crosshairWidth * 0.5f + 1, Screen.height * 0.5f - _crosshairHeight * 0.5f, _crosshairWidth, _crosshairHeight);
		if (_crosshair == CrosshairType.Hack) {
			GUI.Label(crosshairPosition, CrosshairTexture[1]);
		} else if (_crosshair == CrosshairType.Enemy) {
			var prevColor = GUI.color;
			GUI.color = Color.red;
			GUI.Label(crosshairPosition, CrosshairTexture[0]);
			GUI.color = prevColor;
		} else if (_crosshair == CrosshairType.Store) {
			var prevColor = GUI.color;
			GUI.color = Color.green;
			GUI.Label(crosshairPosition, CrosshairTexture[2]);
			GUI.color = prevColor;
		} else if(_crosshair == CrosshairType.Info) {
			GUI.Label(crosshairPosition, CrosshairTexture[3]);
		} else {
			GUI.Label(crosshairPosition, CrosshairTexture[0]);
		}
	}
}
