/*
 * Draws the death screen while the game state is GameOver: a full-screen red box behind a centred
 * panel whose content depends on the "Hardcore" preference and two confirmation flags.
 * Non-hardcore players see level, DPS, credits lost and a flavour line, and can Continue, which
 * saves, asks the player object to reset and returns to running; hardcore players get only Main
 * Menu and Quit. The flavour line is rolled once per death and cleared when the state returns to
 * Running. Main Menu and Quit each open a Yes/No panel that saves and disconnects before leaving.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GameOverGUI : MonoBehaviour
{
	public float UI_Scale;

	private int box_width;

	private int box_height;

	private int button_width;

	private int button_height;

	private int spacer;

	private InventoryControl inventory;

	/// <summary>
	/// Set by the Main Menu button; while true only the return-to-menu confirmation is drawn.
	/// </summary>
	private bool AreYouSureYouWantToMenu;

	private bool AreYouSureYouWantToQuit;

	private string _flavorText;

	/// <summary>
	/// Keeps the flavour line from being rerolled on every OnGUI pass during one death.
	/// </summary>
	private bool _haveFlavorText;

	public GameOverGUI()
	{
		UI_Scale = 2f;
		box_width = (int)(100 * UI_Scale);
		box_height = (int)(140 * UI_Scale);
		button_width = (int)(80 * UI_Scale);
		button_height = (int)(20 * UI_Scale);
		spacer = (int)(10 * UI_Scale);
		_flavorText = string.Empty;
	}

	public virtual void Start()
	{
		SetupLinks();
	}

	public virtual void SetupLinks()
	{
		if (!GameStateMachine.instance)
		{
			return;
		}
		inventory = GameStateMachine.instance.GetInventory();
	}

	public virtual void OnGUI()
	{
		// Retries the link on every pass and draws nothing until the state machine supplies an
		// inventory.
		if (!inventory)
		{
			SetupLinks();
			return;
		}
		GameState gameState = GameStateMachine.instance.getstate();
		if (gameState != GameState.GameOver)
		{
			// Clearing on return to Running lets the next death roll a fresh flavour line.
			if (gameState == GameState.Running && _haveFlavorText)
			{
				_haveFlavorText = false;
				_flavorText = string.Empty;
			}
			return;
		}
		bool hardcore = PlayerPrefsX.GetBool("Hardcore", false);
		if (!_haveFlavorText)
		{
			_flavorText = FlavorText(hardcore);
			_haveFlavorText = true;
		}
		GUISkin solidSkin = PrefabContainer.instance.getSolidSkin();
		if (solidSkin)
		{
			GUI.skin = solidSkin;
		}
		GUI.backgroundColor = Color.red;
		// The empty full-screen box tints the whole view red behind the panel.
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
		int left = Screen.width / 2 - box_width / 2;
		int top = Screen.height / 2 - box_height / 2;
		if (AreYouSureYouWantToMenu)
		{
			GUI.Box(new Rect(left, top, box_width, box_height), "Return to Main Menu?");
			// Confirmation buttons start three spacers below the panel top, with No directly
			// beneath Yes.
			if (GUI.Button(new Rect(left + spacer, top + spacer * 3, button_width, button_height), "Yes"))
			{
				PlayerSaveManager.instance.SaveGame();
				PhotonNetwork.Disconnect();
				Screen.lockCursor = false;
				Application.LoadLevel("MainMenu");
			}
			if (GUI.Button(new Rect(left + spacer, top + spacer * 3 + button_height, button_width, button_height), "No"))
			{
				AreYouSureYouWantToMenu = false;
			}
			return;
		}
		// The menu confirmation is checked first, so if both flags were set only that panel would
		// show.
		if (AreYouSureYouWantToQuit)
		{
			GUI.Box(new Rect(left, top, box_width, box_height), "Quit Game?");
			if (GUI.Button(new Rect(left + spacer, top + spacer * 3, button_width, button_height), "Yes"))
			{
				PlayerSaveManager.instance.SaveGame();
				PhotonNetwork.Disconnect();
				Application.Quit();
			}
			if (GUI.Button(new Rect(left + spacer, top + spacer * 3 + button_height, button_width, button_height), "No"))
			{
				AreYouSureYouWantToQuit = false;
			}
			return;
		}
		GUI.Box(new Rect(left, top, box_width, box_height), "You have died.");
		if (hardcore)
		{
			GUI.Label(new Rect(left + 25, top + 30, box_width, box_height), "Your cyberbrain has fried.");
		}
		else
		{
			// The flavour text begins with two newlines, which separates it from the level and DPS
			// line above it.
			GUI.Label(new Rect(left + 25, top + 30, box_width, box_height), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Level: ", inventory.GetLevel()), ", DPS: "), inventory.GetDPS()), _flavorText), "\nYou lost "), inventory.GetCreditsLost()), " bitcreds."));
			// At scale 2 Continue sits 60 + 80 = 140 pixels below the panel top, and Main Menu and
			// Quit follow one button height apart, the last ending at 260 of the 280-pixel panel.
			if (GUI.Button(new Rect(left + spacer, top + spacer * 3 + 2 * button_height, button_width, button_height), "Continue"))
			{
				PlayerSaveManager.instance.SaveGame();
				Transform player = GameStateMachine.instance.GetPlayer();
				// DontRequireReceiver means no error is raised if nothing on the player handles
				// SetupLoadedPlayer.
				player.SendMessage("SetupLoadedPlayer", SendMessageOptions.DontRequireReceiver);
				GameStateMachine.instance.setstate_running();
			}
		}
		if (GUI.Button(new Rect(left + spacer, top + spacer * 3 + 3 * button_height, button_width, button_height), "Main Menu"))
		{
			AreYouSureYouWantToMenu = true;
		}
		if (GUI.Button(new Rect(left + spacer, top + spacer * 3 + 4 * button_height, button_width, button_height), "Quit"))
		{
			AreYouSureYouWantToQuit = true;
		}
	}

	private string FlavorText(bool hardcore)
	{
		string text = "\n\n";
		// The integer Range excludes 5, giving 0 to 4: rolls 0 and 1 pick fixed lines, and 2 to 4,
		// three chances in five, pick the hardcore or normal line.
		int roll = UnityEngine.Random.Range(0, 5);
		if (roll <= 0)
		{
			text = RuntimeServices.op_Addition(text, "It's game over man!\nGame over!");
		}
		else if (roll == 1)
		{
			text = RuntimeServices.op_Addition(text, "Cyberwar.\nCyberwar never changes.");
		}
		else if (hardcore)
		{
			text = RuntimeServices.op_Addition(text, "When you die in the game,\nyou die in real life.");
		}
		else
		{
			text = RuntimeServices.op_Addition(text, "You can stop clicking now.\nIt's over.");
		}
		text = RuntimeServices.op_Addition(text, "\n");
		return text;
	}

	public virtual void Main()
	{
	}
}
