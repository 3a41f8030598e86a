/*
 * Draws the player's stacked bottom-left status panels: location, health, RAM, XP and hack
 * progress. A level-up prompt appears at the bottom right. Awake publishes a static instance and
 * fetches the player and inventory. OnGUI retries that lookup until a player exists, then re-reads
 * UI_Scale from PlayerPrefs and recomputes the layout on every pass. DisplayRAM and
 * DisplayHackTimer store their rectangles, which GetEmptyRamRect and GetHackRect return to
 * callers.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class RamDisplay : MonoBehaviour {
	private InventoryControl inventory;
	private Transform Player; //This is actually a handle on the player's controller - NOT the player's true transform!
	public Texture2D RAM_Bar_Texture;
	public Texture2D HealthBarTexture;
	public Texture2D HackBarTexture;
	private LinkController link;
	
	/// <summary>
	/// Overwritten on every OnGUI pass from the "UI_Scale" preference, default 2, so an inspector
	/// value does not persist.
	/// </summary>
	public int UI_Scale = 2; //Size by which to scale all 'textures'
		
	//boxes and bars constants
	private int box_width;
	private int box_height;
	private int spacer;
	private float bar_width;
	private int bar_height;
	
	private GUISkin skin;
	
	/// <summary>
	/// Both stay zero-sized until their display method first runs.
	/// </summary>
	private Rect _hackRect = new Rect(0,0,0,0);
	private Rect _emptyRamRect = new Rect(0,0,0,0);
	
	[System.NonSerialized]
	public static RamDisplay instance;
	
	private bool _demo = false;
	
	/// <summary>
	/// With scale 2, the box is 220x80, the spacer 20, and the bar 220 - 50 = 170 wide and 30 high.
	/// </summary>
	public RamDisplay() {
		box_width = 110 * UI_Scale;
		box_height = 40 * UI_Scale;
		spacer = 10 * UI_Scale;
		bar_width = box_width - 2.5f * spacer;
		bar_height = 15 * UI_Scale;
	}
	
	public virtual void OnApplicationQuit() {
		instance = null;
	}
	
	public virtual void Awake () {
		// Takes the first RamDisplay found in the scene and only logs when none exists; execution
		// continues either way.
		instance = (RamDisplay)FindObjectOfType(typeof(RamDisplay));
		if(instance == null) 
			Debug.Log("Could not locate a RamDisplay object. \n" +
				"You must have exactly one RamDisplay in the scene.");
		SetupLinks();
		
		_demo = PlayerPrefsX.GetBool("Demo", false);
		
	}
	
	// Use this for initialization
	public virtual void Start () {
		skin = PrefabContainer.instance.getSolidSkin();
	}
	
	public virtual void SetupLinks() {
		Player = GameStateMachine.instance.GetPlayer();
		inventory = GameStateMachine.instance.GetInventory();
	}

	public virtual void OnGUI () {
		// Nothing is drawn without a state machine or when the GUI preference is off.
		if(!GameStateMachine.instance || !PlayerPrefsX.GetBool("Display GUI", true)) return;
		
		if(!Player) { 
			SetupLinks();
			// That frame is skipped even when SetupLinks succeeds; drawing starts on the next
			// pass.
			return;
		}
		GUI.depth = 10;
		if(skin)GUI.skin = skin;
		
		GUI.backgroundColor = Color.cyan;
		
		// Example: scale 3 gives a 330x120 box, a 30-pixel spacer and a 255x45 bar.
		UI_Scale = PlayerPrefs.GetInt("UI_Scale", 2);
		box_width = 110 * UI_Scale;
		box_height = 40 * UI_Scale;
		spacer = 10 * UI_Scale;
		bar_width = box_width - 2.5f * spacer;
		bar_height = 15 * UI_Scale;
		
		GameState gstate = GameStateMachine.instance.getstate();
		
		if(gstate == GameState.Running || gstate == GameState.Chat) {
			DisplayLocation();
			DisplayRAM();
			DisplayXP();
			DisplayHealth();
			GUI.backgroundColor = Color.cyan;
			// The hack timer depends on inventory holding a hack link, so it is drawn only while
			// hacking.
			if(inventory.IsHacking())
				DisplayHackTimer();
		}
		
		
		// The level-up prompt also shows in the Inventory and Shopping states, where the stat
		// panels are hidden.
		switch(gstate) {
			case GameState.Running:
			case GameState.Inventory:
			case GameState.Shopping:
			case GameState.Chat:
				DisplayLevelUp();
				break;
		}
		
	}

	public virtual void DisplayLocation () {
		// Panels stack by offset from the screen bottom. At a height of 1080 and scale 2, location
		// sits at 950, health at 860 and RAM at 980.
		float screen_height = (Screen.height - box_height) - (2.5f * spacer);
		int hack_bar_left_bound = spacer;
		// The int casts truncate toward zero, so -2.7 shows as -2.
		int current_x = (int)Player.position.x;
		int current_y = (int)Player.position.y;
		int current_z = (int)Player.position.z;
		GUI.Box (new Rect(hack_bar_left_bound, screen_height, box_width, spacer+5), "Location: (" + current_x + "," + current_y + "," + current_z + ")");
	}

	public virtual void DisplayCredits () {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		int screen_height = (Screen.height - box_height) - 5 * spacer;
		int hack_bar_left_bound = spacer;
		GUI.Box (new Rect(hack_bar_left_bound, screen_height, box_width, spacer+5), "Bitcreds: " + inventory.GetCredits());
	}

	public virtual void DisplayHealth () {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		int screen_height = (Screen.height - box_height) - 7 * spacer;
		int hack_bar_left_bound = spacer;
		GUI.Box (new Rect(hack_bar_left_bound, screen_height, box_width, spacer+5), "Health: " + inventory.GetHealth() + " / " + inventory.GetMaxHealth());
		int left_of_box = hack_bar_left_bound + spacer/2;
		int top_of_box = screen_height + 2 * spacer;
		int cur = inventory.GetHealth();
		int max = inventory.GetMaxHealth();
		// Any positive health shows at least 1%. Example: 1/500 is 0.002, raised to 0.01, giving a
		// 1.7-pixel bar labelled "1%".
		float percent = Mathf.Clamp(((float)cur / max), 0, 1);
		if(cur > 0) percent = Mathf.Max(0.01f, percent);
		GUI.Box (new Rect(hack_bar_left_bound, screen_height, box_width, box_height), "Health: " + cur + " / " + max);
		GUI.DrawTextureWithTexCoords(new Rect(left_of_box, top_of_box, bar_width * percent, bar_height), HealthBarTexture, new Rect(left_of_box, top_of_box, percent, 1 ));
		// The percent label sits 2 pixels past the end of the filled bar.
		GUI.Label (new Rect (left_of_box + bar_width*percent + 2, top_of_box + spacer/4, spacer*2, bar_height), Mathf.Round( 100 * percent) + "%");
	}

	public virtual void DisplayRAM () {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		int hack_bar_left_bound = spacer;
		int hack_bar_top_bound = (Screen.height - box_height) - spacer;
		int left_of_box = hack_bar_left_bound + spacer/2;
		int top_of_box = hack_bar_top_bound + 2 * spacer;
		float cur = inventory.GetRAM();
		float max = inventory.GetMaxRAM();
		float percent = Mathf.Clamp(cur / max, 0, 1);
		GUI.Box (new Rect(hack_bar_left_bound, hack_bar_top_bound, box_width, box_height), "RAM: " + cur + " / " + max);	//big box
		GUI.DrawTextureWithTexCoords(new Rect(left_of_box, top_of_box, bar_width * percent, bar_height), RAM_Bar_Texture, new Rect(left_of_box, top_of_box, percent, 1 ));
		// Covers the unfilled remainder of the bar. Example: 25% of 170 fills 42.5 pixels, leaving
		// an empty rect 127.5 wide.
		_emptyRamRect = new Rect(left_of_box, top_of_box, bar_width * (1 - percent), bar_height);
		GUI.Label (new Rect (left_of_box + bar_width*percent + 2, top_of_box + spacer/4, spacer*2, bar_height), Mathf.Round( 100 * percent) + "%");	//small box with percent
	}

	public virtual void DisplayXP () {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		
		// The XP box sits right of the left column (x 260 at scale 2). It has a fixed 500x38 size
		// regardless of scale.
		int xx = 2 * spacer + box_width;
		int xy = Screen.height - 3 * spacer - 80;
		//bounds for bar
		float bx = xx + spacer*0.5f;
		int by = xy + spacer;
		//size of box
		int bw = 500;
		int bh = 38;
		//size of bar
		int ww = bw - spacer;
		int wh = 15;
		
		GUI.Box(new Rect(xx, xy, bw, bh), string.Empty);
		
		int cur = inventory.GetXP();
		int max = inventory.GetNextLevelXP();
		string labelText = "Level: " + inventory.GetLevel() + "    Experience: " + cur + " / " + max;
		// In demo mode at level 4 or above, this message replaces the level and XP text.
		if(_demo && inventory.GetLevel() >= 4) labelText = "Level is capped to 4! Please consider purchasing the game.";
		GUI.Label(new Rect(xx + spacer*0.5f, xy, bw-spacer*0.5f, 30), labelText);
		
		float percent = (float)cur / max;
		GUI.DrawTextureWithTexCoords(new Rect(bx, by, ww * percent, wh), PrefabContainer.instance.getIcon(0), new Rect(bx, by, percent*20, 1 ));
	}
	
	public virtual void DisplayLevelUp() {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.red;
		int freePoints = inventory.GetTalentPoints();
		// Nothing is drawn unless unspent talent points exist.
		if(freePoints<=0) return;
		
		int width = 80;
		int height = 80;
		float left = Screen.width - (spacer * 0.5f) - width;
		int top = Screen.height - height - spacer;
		GUI.Box(new Rect(left, top, width, height), "Level Up!\nPress T");
		// The button shows the point count; clicking it switches the game to the leveling state.
		if(GUI.Button(new Rect(left+5, top+40, 70, 30), freePoints.ToString())) {
			GameStateMachine.instance.setstate_leveling();
		}
	}

	public virtual void DisplayHackTimer() {
		if(skin)GUI.skin = skin;
		GUI.backgroundColor = Color.cyan;
		// The link is fetched once and reused on later calls.
		if(!link) link = (LinkController)inventory.GetHackLink();

		int w = 500; //Full width of the box
		int h = 40;	//overall height of box
		
		int x = 2 * spacer + box_width;
		// Sits above the XP box. At a height of 1080 and scale 2, y is 895 and the box ends at
		// 935, just above the XP box at 940.
		int y = Screen.height - 4*spacer - 65 - h;
		
		_hackRect = new Rect(x,y,w,h);
		
		float yy = y + spacer;
		float xx = x + spacer*0.5f;
		int ww = w - spacer*2;
		int wh = 15;
		
		float percent = Mathf.Clamp((link.GetTimeElapsed() / link.GetHackLength()), 0, 1);
		float raw_seconds = link.GetTimeRemaining();
		// Splits the remaining time into minutes and seconds; 125.7 becomes "02:05".
		float seconds = Mathf.Floor(raw_seconds / 60);
		float ms_seconds = Mathf.Floor(raw_seconds % 60);
		string time_string = string.Format("{0:00}:{1:00}", seconds, ms_seconds);
		string percent_string = Mathf.Round( 100 * percent) + "%";
		string box_text = "Hack Progress";
		if(percent < 1) box_text = box_text + ": " + percent_string;
		GUI.Box(new Rect(x,y,w,h), box_text);

		// Three states in priority order: a paused, out-of-range countdown; then the progress bar
		// with time left; then, once progress reaches 100%, the remaining enemy count.
		if(link.IsPaused()) {
			int s = (int)link.GetOutOfRangeTimeRemaining();
			string label_text = "<color=red>Get back in range before time runs out! Seconds Remaining: " + s +"</color>";
			GUI.Label(new Rect(xx, yy-2, ww, 30), label_text);
		} else if(percent < 1) {
			GUI.DrawTextureWithTexCoords(new Rect(xx, yy, ww * percent, wh), HackBarTexture, new Rect(xx, yy, percent, 1 ));
			GUI.Label (new Rect (xx + ww*percent + 2, yy - 2, spacer*2, 30), time_string);
		} else {
			int enemies = (int)link.GetEnemiesRemaining();
			string label_text = "Kill all enemies to finish the hack! Enemies remaining: " + enemies;
			GUI.Label(new Rect(xx, yy-2, ww, 30), label_text);
		}
	}
	
	/// <summary>
	/// Returns the rect from the most recent DisplayHackTimer call, or a zero rect if it has never
	/// run.
	/// </summary>
	public virtual Rect GetHackRect () {
		return _hackRect;
	}
	
	public virtual Rect GetEmptyRamRect () {
		return _emptyRamRect;
	}
}
