/*
 * Draws the main-menu screens with Unity's immediate-mode GUI. Each GUI call it draws only the
 * screen for the state held by MainMenuGameStateMachine, and its buttons move that machine to
 * other states. Start loads saved preferences, builds the Photon region list, checks a remote
 * version file and applies the saved or closest cloud region. Update and the screens keep mod
 * toggles, city size and difficulty written to PlayerPrefs. Play runs from single-player options
 * or the Photon room list, through a password check for private rooms, to character selection,
 * where LoadMainLevel stores the chosen room, password hash, difficulty and save slot in
 * PlayerPrefs and loads the "main" scene.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = System.Array;

/// <summary>
/// The constructor assigns all layout sizes and text defaults; the public fields are the ones
/// exposed for setup in the inspector.
/// </summary>
[System.Serializable]
public class MainMenuGUI : Photon.MonoBehaviour
{
	/// <summary>
	/// When set, the multiplayer and mods buttons are replaced by buttons that open the purchase
	/// page and play ErrorSound; OnGUI and LoadMainLevel also copy this flag into the "Demo"
	/// preference.
	/// </summary>
	public bool DEMO;
	/// <summary>
	/// The corner purchase button is drawn only when DEMO is also set.
	/// </summary>
	public bool DISPLAY_BUYME;
	/// <summary>
	/// Only the constructor reads this, so the pixel sizes below stay at the values computed from
	/// 1.95; changing UI_Scale later does not resize the menu.
	/// </summary>
	public float UI_Scale;
	public AudioClip MenuSound;
	public AudioClip ErrorSound;
	public Texture2D iotyTexture;
	public Texture2D LogoTexture;
	public Texture2D BuyMeTexture;
	int box_width;
	int box_height;
	int button_width;
	int button_height;
	int spacer;
	string _seedString;
	/// <summary>
	/// Empty on the single-player path; holds the room to join or create on the multiplayer path,
	/// which decides where CharacterSelect's Return leads and what LoadMainLevel stores as
	/// "RoomToJoin".
	/// </summary>
	string _selectedRoomName;
	string _version;
	WWW _versionWWW;
	/// <summary>
	/// Set by Start when the fetched version text differs from _version; MainMenu then draws the
	/// red update button.
	/// </summary>
	bool _updateAvailable;
	Event _event;
	/// <summary>
	/// One entry per CloudServerRegion value, in the order Enum.GetValues returns them, so a
	/// position here matches the same position in that array as used in Multiplayer.
	/// </summary>
	GUIContent[] serverList;
	bool showList;
	/// <summary>
	/// Selected Photon region; Start reads it from the "Photon Server Region" preference and the
	/// Multiplayer popup changes and saves it.
	/// </summary>
	int chosenRegion;
	GUIStyle listStyle;
	public GUISkin skin;
	/// <summary>
	/// Mod toggles: loaded by ReadPlayerPrefs, edited on the Mods screen and written back every
	/// frame by UpdateModSettings.
	/// </summary>
	bool _useCustomPayloads;
	bool _useCustomUniquePayloads;
	bool _useCustomWeapons;
	bool _useCustomUniqueWeapons;
	bool _useCustomAbilities;
    bool _useCustomAffixes;
	bool _singlePlayerAdvancedOptions;
	/// <summary>
	/// Ranges from 1 to 25, with 25 shown as "Infinite"; stored as a float preference and truncated
	/// when read back.
	/// </summary>
	int _citySize;
	string _handle;
	bool _haveInitializedHandle;
	Vector2 _jackInScrollPosition;
	/// <summary>
	/// Save-slot key picked with the X button in CharacterSelect and shown for confirmation on the
	/// DeleteSave screen.
	/// </summary>
	string _saveToDelete;
	bool _multiplayerAdvancedOptions;
	Vector2 _multiplayerScrollPosition;
	string _customRoomName;
	int _customRoomSize;
	string _customPassword;
	/// <summary>
	/// The PasswordHash property of the room being joined; EnterPassword compares the hashed guess
	/// against it.
	/// </summary>
	string _passwordToMatch;
	/// <summary>
	/// Kept in steps of 100 from 0 to 5000; the sliders work in the step count, this value divided
	/// by 100.
	/// </summary>
	int _hackDifficultyIncrease;
	string _passwordGuess;

	/// <summary>
	/// Sizes are truncated to whole pixels: with 1.95 the box is 195x370 (190*1.95 = 370.5 → 370),
	/// buttons are 165x35 (18*1.95 = 35.1 → 35) and the spacer is 15.
	/// </summary>
	public MainMenuGUI()
	{
		UI_Scale = 1.95f;
		box_width = ((int)(100 * UI_Scale));
		box_height = ((int)(190 * UI_Scale));
		button_width = ((int)(85 * UI_Scale));
		button_height = ((int)(18 * UI_Scale));
		spacer = ((int)(8 * UI_Scale));
		_seedString = string.Empty;
		_selectedRoomName = string.Empty;
		_version = "0.4.500";
		chosenRegion = 1;
		_citySize = 9;
		_handle = string.Empty;
		_customRoomName = string.Empty;
		_customRoomSize = 5;
		_customPassword = string.Empty;
		_passwordToMatch = string.Empty;
		_passwordGuess = string.Empty;
	}

	/// <summary>
	/// Runs as a coroutine, so everything after the yield waits until the version request finishes,
	/// including the region override.
	/// </summary>
	public virtual IEnumerator Start()
	{
		ReadPlayerPrefs();
		SetupServerList();
		PlayerPrefs.SetString("Version", _version);
		string VersionURL = "http://game-studio.example/BlackIce/version.txt";
		_versionWWW = new WWW(VersionURL);
		yield return _versionWWW;
		string webVersion = _versionWWW.text;
		// An update is flagged only when the request succeeded, returned non-empty text, and that
		// text is not exactly equal to _version; any difference counts, not only a higher number.
		if (string.IsNullOrEmpty(_versionWWW.error) && !(string.IsNullOrEmpty(webVersion)) && webVersion != _version)
		{
			_updateAvailable = true;
		}
		PlayerPrefs.SetString("Version", _version);
		ReadPlayerPrefs();
		PhotonNetwork.RefreshCloudServerRating();
		// With no saved region the region PingCloudRegions found closest is used, and Photon is
		// then forced onto it.
		chosenRegion = PlayerPrefs.GetInt("Photon Server Region", ((int)(PingCloudRegions.closestRegion)));
		PhotonNetwork.OverrideBestCloudServer(((CloudServerRegion)(chosenRegion)));
	}

	/// <summary>
	/// Called once from Start; the region popup in Multiplayer draws with serverList and listStyle.
	/// </summary>
	public virtual void SetupServerList()
	{
		Array serverValues = Enum.GetValues(typeof(CloudServerRegion));
		serverList = new GUIContent[serverValues.Length];
		int serverListTracker = 0;
		foreach (object item in serverValues)
		{
			serverList[serverListTracker] = new GUIContent(System.Convert.ToString(item));
			serverListTracker++;
		}
		listStyle = new GUIStyle();
		listStyle.normal.textColor = Color.white;
		// A 2x2 all-white texture serves as the background of hovered entries in the region list.
		Texture2D listBgTexture = new Texture2D(2, 2);
		Color[] pixels = new Color[4];
		int i = 0;
		while (i < pixels.Length)
		{
			pixels[i] = Color.white;
			i++;
		}
		listBgTexture.SetPixels(pixels);
		listBgTexture.Apply();
		listStyle.hover.background = listBgTexture;
		listStyle.onHover.background = listBgTexture;
		listStyle.padding.left = listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 4;
	}

	/// <summary>
	/// Flushes preferences to disk and leaves Photon before the application closes.
	/// </summary>
	public virtual void OnApplicationQuit()
	{
		PlayerPrefs.Save();
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// Unity may call this several times per frame, once per GUI event; only the current state's
	/// screen is drawn, and states without a branch here (Achievements, Options, About) draw
	/// nothing from this component.
	/// </summary>
	public virtual void OnGUI()
	{
		if (skin)
		{
			GUI.skin = skin;
		}
		_event = Event.current;
		MainMenuGameState gameState = MainMenuGameStateMachine.instance.getstate();
		if (gameState == MainMenuGameState.Main)
		{
			MainMenu();
		}
		else if (gameState == MainMenuGameState.CharacterSelect)
		{
			CharacterSelect();
		}
		else if (gameState == MainMenuGameState.NewCharacter)
		{
			NewCharacter();
		}
		else if (gameState == MainMenuGameState.DeleteSave)
		{
			DeleteSave();
		}
		else if (gameState == MainMenuGameState.Multiplayer)
		{
			Multiplayer();
		}
		else if (gameState == MainMenuGameState.EnterPassword)
		{
			EnterPassword();
		}
		else if (gameState == MainMenuGameState.Mods)
		{
			Mods();
		}
		else if (gameState == MainMenuGameState.SinglePlayerOptions)
		{
			SinglePlayerOptions();
		}
		// The demo flag is rewritten to preferences on every GUI call.
		PlayerPrefsX.SetBool("Demo", DEMO);
	}

	/// <summary>
	/// Defaults apply when a key was never written: no difficulty increase, city size 9 and every
	/// mod toggle off.
	/// </summary>
	public virtual void ReadPlayerPrefs()
	{
		_hackDifficultyIncrease = PlayerPrefs.GetInt("HackDifficultyIncrease", 0);
		_citySize = ((int)(PlayerPrefs.GetFloat("City Size", 9)));
		_useCustomPayloads = PlayerPrefsX.GetBool("Use Custom Payloads", false);
		_useCustomWeapons = PlayerPrefsX.GetBool("Use Custom Weapons", false);
		_useCustomAbilities = PlayerPrefsX.GetBool("Use Custom Abilities", false);
		_useCustomUniquePayloads = PlayerPrefsX.GetBool("Use Custom Unique Payloads", false);
		_useCustomUniqueWeapons = PlayerPrefsX.GetBool("Use Custom Unique Weapons", false);
		_useCustomAffixes = PlayerPrefsX.GetBool("Use Custom Affixes", false);
	}

	/// <summary>
	/// Writing these every frame means edits on any screen reach PlayerPrefs without a separate
	/// save step; within this class, PlayerPrefs.Save runs only when leaving Mods and on quit.
	/// </summary>
	public virtual void Update()
	{
		UpdateModSettings();
		PlayerPrefs.SetInt("HackDifficultyIncrease", _hackDifficultyIncrease);
		PlayerPrefs.SetFloat("City Size", _citySize);
	}

	/// <summary>
	/// Buttons are stacked in a box centred on screen; row k (1 to 7) starts at menuScreen_y +
	/// spacer*k + button_height*(k-1), so with spacer 15 and height 35 the Quit row (k=7) spans 315
	/// to 350 pixels below the box top, inside the 370-pixel box.
	/// </summary>
	public virtual void MainMenu()
	{
		int menuScreen_x = ((Screen.width / 2) - (box_width / 2));
		int menuScreen_y = ((Screen.height / 2) - (box_height / 2));
		GUI.Box(new Rect(((float)(menuScreen_x)), ((float)(menuScreen_y)), ((float)(box_width)), ((float)(box_height))), string.Empty);
		// The logo is a square 30% of the screen height, centred horizontally 5 pixels from the
		// top.
		float logoSize = ((float)((Screen.height) * 0.3f));
		GUI.Label(new Rect(((float)((Screen.width) * 0.5f)) - (logoSize * 0.5f), 5, logoSize, logoSize), LogoTexture);
		if (DEMO && DISPLAY_BUYME)
		{
			float buyMeSize = ((float)((Screen.height) * 0.2f));
			if (GUI.Button(new Rect(((float)((Screen.width) - buyMeSize - spacer)), ((float)((Screen.height) - buyMeSize - spacer)), buyMeSize, buyMeSize), BuyMeTexture))
			{
				OpenURL.open("http://buy.game-studio.example");
			}
		}
		if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 1)), ((float)(button_width)), ((float)(button_height))), "Single Player"))
		{
			// Clearing the room name marks the single-player path for CharacterSelect and
			// LoadMainLevel.
			_selectedRoomName = string.Empty;
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.SinglePlayerOptions);
		}
		if (!(DEMO))
		{
			if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 2 + button_height)), ((float)(button_width)), ((float)(button_height))), "Jack In (Multiplayer)"))
			{
				SoundManager.Play(MenuSound);
				// Any existing connection is dropped before connecting again with _version passed
				// as the Photon game version; the Multiplayer screen shows the connection state
				// until the lobby is joined.
				PhotonNetwork.Disconnect();
				PhotonNetwork.ConnectUsingSettings(_version);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Multiplayer);
			}
		}
		else
		{
			if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 2 + button_height)), ((float)(button_width)), ((float)(button_height))), "Multiplayer Disabled!"))
			{
				OpenURL.open("http://buy.game-studio.example");
				SoundManager.Play(ErrorSound);
			}
		}
		if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 3 + 2 * button_height)), ((float)(button_width)), ((float)(button_height))), "Achievements"))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Achievements);
		}
		if (!(DEMO))
		{
			if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 4 + 3 * button_height)), ((float)(button_width)), ((float)(button_height))), "Mods"))
			{
				SoundManager.Play(MenuSound);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Mods);
			}
		}
		else
		{
			if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 4 + 3 * button_height)), ((float)(button_width)), ((float)(button_height))), "Mods Disabled!"))
			{
				OpenURL.open("http://buy.game-studio.example");
				SoundManager.Play(ErrorSound);
			}
		}
		if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 5 + 4 * button_height)), ((float)(button_width)), ((float)(button_height))), "Options"))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Options);
		}
		if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 6 + 5 * button_height)), ((float)(button_width)), ((float)(button_height))), "About"))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.About);
		}
		if (GUI.Button(new Rect(((float)(menuScreen_x + spacer)), ((float)(menuScreen_y + spacer * 7 + 6 * button_height)), ((float)(button_width)), ((float)(button_height))), "Quit"))
		{
			SoundManager.Play(MenuSound);
			Application.Quit();
		}
		// The version button sits at the top-left and doubles in height when an update is flagged,
		// to fit the second line.
		if (!(_updateAvailable))
		{
			GUI.backgroundColor = Color.cyan;
			if (GUI.Button(new Rect(((float)(0)), ((float)(0)), ((float)(150)), ((float)(20))), "Version " + _version))
			{
				OpenURL.open("http://www.game-studio.example");
			}
		}
		else
		{
			GUI.backgroundColor = Color.red;
			if (GUI.Button(new Rect(((float)(0)), ((float)(0)), ((float)(150)), ((float)(40))), "Version " + _version + "\nUpdate Available!"))
			{
				OpenURL.open("http://www.game-studio.example");
			}
		}
		// Restores the cyan tint so later drawing in this GUI call is the same whichever version
		// button was shown.
		GUI.backgroundColor = Color.cyan;
	}

	/// <summary>
	/// Called from Update every frame.
	/// </summary>
	public virtual void UpdateModSettings()
	{
		PlayerPrefsX.SetBool("Use Custom Payloads", _useCustomPayloads);
		PlayerPrefsX.SetBool("Use Custom Unique Payloads", _useCustomUniquePayloads);
		PlayerPrefsX.SetBool("Use Custom Weapons", _useCustomWeapons);
		PlayerPrefsX.SetBool("Use Custom Unique Weapons", _useCustomUniqueWeapons);
		PlayerPrefsX.SetBool("Use Custom Abilities", _useCustomAbilities);
		PlayerPrefsX.SetBool("Use Custom Affixes", _useCustomAffixes);
	}

	/// <summary>
	/// The toggles only change fields; Update persists them, and Return (or the Menu input) also
	/// flushes PlayerPrefs to disk.
	/// </summary>
	public virtual void Mods()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.Label("Mods");
		if (GUILayout.Button("Modding Guide"))
		{
			OpenURL.open("http://www.game-studio.example/wiki/index.php?title=Modding");
		}
		GUILayout.Space(20);
		_useCustomPayloads = GUILayout.Toggle(_useCustomPayloads, "Use Custom Payloads - /Mods/payloads.csv");
		_useCustomUniquePayloads = GUILayout.Toggle(_useCustomUniquePayloads, "Use Custom Unique Payloads - /Mods/unique_payloads.csv");
		_useCustomWeapons = GUILayout.Toggle(_useCustomWeapons, "Use Custom Weapons - /Mods/weapons.csv");
		_useCustomUniqueWeapons = GUILayout.Toggle(_useCustomUniqueWeapons, "Use Custom Unique Weapons - /Mods/unique_weapons.csv");
		_useCustomAbilities = GUILayout.Toggle(_useCustomAbilities, "Use Custom Abilities - /Mods/abilities.csv");
		_useCustomAffixes = GUILayout.Toggle(_useCustomAffixes, "Use Custom Affixes - /Mods/affixes.csv");
		GUILayout.Space(20);
		if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
		{
			SoundManager.Play(MenuSound);
			PlayerPrefs.Save();
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
		}
		GUILayout.EndArea();
	}

	public virtual void SinglePlayerOptions()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.Label("Single Player Game Options");
		GUILayout.BeginHorizontal();
		_singlePlayerAdvancedOptions = GUILayout.Toggle(_singlePlayerAdvancedOptions, "Advanced Options");
		GUILayout.EndHorizontal();
		if (_singlePlayerAdvancedOptions)
		{
			GUILayout.Space(20);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Difficulty Increase: " + _hackDifficultyIncrease);
			// Integer division turns a stored 700 into slider step 7.
			float diff_ = (_hackDifficultyIncrease / 100);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(" - ", GUILayout.Width(20)))
			{
				// Lowers the step handed to the slider: 7 becomes 6, and because the slider
				// returns its input when not dragged, the stored value becomes 600.
				diff_ = Mathf.Clamp((diff_ - 1), 0, 50);
			}
			// The slider works in whole steps: dragging to 7.6 rounds to 8, stored as 800.
			_hackDifficultyIncrease = (int)(100 * Mathf.Round(GUILayout.HorizontalSlider(diff_, 0, 50, GUILayout.Width(150))));
			if (GUILayout.Button(" + ", GUILayout.Width(20)))
			{
				// Applied after the slider has written the value: 700 becomes 800, capped at 5000.
				_hackDifficultyIncrease = Mathf.Clamp((_hackDifficultyIncrease + 100), 0, 5000);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			_citySize = (int)Mathf.Round(_citySize);
			string _citySizeString = _citySize.ToString();
			if (_citySize == 25)
			{
				_citySizeString = "Infinite";
			}
			GUILayout.Label("City Size: " + _citySizeString);
			// The cast truncates, so 25 ("Infinite") is reached only at the slider's right end;
			// 24.9 gives 24.
			_citySize = (int)GUILayout.HorizontalSlider(_citySize, 1, 25, GUILayout.Width(150));
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Continue", GUILayout.MinHeight(button_height)))
		{
			// Continues with the room name left empty by the Single Player button, so the chosen
			// character starts a single-player game.
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
		}
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public virtual void NewCharacter()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.Label("What's your handle, console cowboy?");
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Randomize Handle"))
		{
			// Coerce converts whatever RandomHandle returns to a string.
			_handle = (string)RuntimeServices.Coerce(Randomizer.RandomHandle(), typeof(string));
		}
		GUILayout.EndHorizontal();
		// The handle is limited to 25 characters.
		_handle = GUILayout.TextField(_handle, 25);
		if (GUILayout.Button("I'm ready to jack in!", GUILayout.MinHeight(button_height)))
		{
			// With an empty handle the button does nothing.
			if (!(string.IsNullOrEmpty(_handle)))
			{
				// Takes the first free save slot; an empty result means none is free and the click
				// only logs.
				string saveName = PlayerSaveManager.instance.FirstSlotAvailable();
				if (string.IsNullOrEmpty(saveName))
				{
					Debug.Log("error, save slot not valid");
					return;
				}
				// false marks a new character, so LoadMainLevel records the handle as this slot's
				// display name.
				LoadMainLevel(false, saveName, _handle);
			}
		}
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	public virtual void CharacterSelect()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Select or Create a Character");
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		// Each save key gets a row with a load button and a delete button inside a 150-pixel-high
		// scroll view.
		_jackInScrollPosition = GUILayout.BeginScrollView(_jackInScrollPosition, GUILayout.Width(400), GUILayout.Height(150));
		List<string> keys = PlayerSaveManager.instance.GetSaves();
		for (int index = 0; index < keys.Count; index++)
		{
			GUILayout.BeginHorizontal();
			// The display name is stored under the slot key plus "SaveName"; a missing entry shows
			// as empty.
			string saveName_ = PlayerPrefs.GetString(keys[index] + "SaveName", string.Empty);
			if (GUILayout.Button("Load Character: " + saveName_))
			{
				SoundManager.Play(MenuSound);
				// An existing character already has its name stored, so no handle is passed.
				LoadMainLevel(true, keys[index], string.Empty);
			}
			if (GUILayout.Button("X", GUILayout.Width(30)))
			{
				_saveToDelete = keys[index];
				SoundManager.Play(MenuSound);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.DeleteSave);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		if (keys.Count == 0)
		{
			GUILayout.Box("No Save Games Detected");
		}
		// IsSlotAvailable is evaluated first, so the New Character button is drawn only while a
		// slot is free.
		if ((PlayerSaveManager.instance.IsSlotAvailable() && GUILayout.Button("New Character", GUILayout.MinHeight(button_height))))
		{
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.NewCharacter);
		}
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
		{
			SoundManager.Play(MenuSound);
			// Return goes back to the screen this path came from: an empty room name means single
			// player.
			if (string.IsNullOrEmpty(_selectedRoomName))
			{
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.SinglePlayerOptions);
			}
			else
			{
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Multiplayer);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	public virtual void DeleteSave()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		string saveName_ = PlayerPrefs.GetString(_saveToDelete + "SaveName", string.Empty);
		GUILayout.Label("Delete character: " + saveName_ + "?");
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Yes", GUILayout.MinHeight(50)))
		{
			// Yes stores an empty string under the slot key; the slot's SaveName entry is not
			// changed here.
			PlayerPrefs.SetString(_saveToDelete, string.Empty);
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
		}
		else
		{
			if (GUILayout.Button("No", GUILayout.MinHeight(50)))
			{
				SoundManager.Play(MenuSound);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
			}
			else
			{
				// Return is drawn only when neither Yes nor No was clicked in this call; then this
				// line closes the Yes/No row and the EndHorizontal below closes the Return row,
				// otherwise the one below closes the Yes/No row, so begin and end calls balance on
				// every path.
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
				{
					SoundManager.Play(MenuSound);
					MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	public virtual void Multiplayer()
	{
		GUIStyle quickBoxStyle = "box";
		// A taller 448-pixel area than the other screens, to fit the room list and advanced
		// options.
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 224, 400, 448), quickBoxStyle);
		// The Menu input leaves at once: disconnect, go back to Main, close the area and skip the
		// rest of the screen.
		if (Input.GetButtonDown("Menu"))
		{
			SoundManager.Play(MenuSound);
			PhotonNetwork.Disconnect();
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
			GUILayout.EndArea();
		}
		else
		{
			GUILayout.BeginVertical();
			GUILayout.Label("Multiplayer");
			string roomState_ = PhotonNetwork.connectionStateDetailed.ToString();
			// Until Photon reports JoinedLobby only the state name is shown, while Return and the
			// region popup stay usable.
			if (roomState_ != "JoinedLobby")
			{
				GUILayout.Label(roomState_);
			}
			else
			{
				GUILayout.Label("Select or Create a Game");
				_multiplayerScrollPosition = GUILayout.BeginScrollView(_multiplayerScrollPosition, GUILayout.Width(400), GUILayout.Height(150));
				RoomInfo[] rooms_ = PhotonNetwork.GetRoomList();
				for (int index = 0; index < rooms_.Length; index++)
				{
					GUILayout.BeginHorizontal();
					RoomInfo room_ = rooms_[index];
					ExitGames.Client.Photon.Hashtable properties = room_.customProperties;
					string buttonLabel_ = room_.name + " " + room_.playerCount + "/" + room_.maxPlayers;
					string roomPassword_ = string.Empty;
					// A room is tagged private only when it lists a non-empty PasswordHash; that
					// value is kept for the join check.
					if (properties.ContainsKey("PasswordHash"))
					{
						roomPassword_ = (string)RuntimeServices.Coerce(properties["PasswordHash"], typeof(string));
						if (roomPassword_ != string.Empty)
						{
							buttonLabel_ = buttonLabel_ + " <PRIVATE>";
						}
					}
					if (properties.ContainsKey("HackDifficultyIncrease"))
					{
						// A room with an increase of 700 gets " [+700]" added to its label; 0 adds
						// nothing.
						int diffIncrease_ = RuntimeServices.UnboxInt32(properties["HackDifficultyIncrease"]);
						if (diffIncrease_ > 0)
						{
							buttonLabel_ = buttonLabel_ + " [+" + diffIncrease_ + "]";
						}
					}
					// A full room's button only plays the error sound.
					if (room_.playerCount == room_.maxPlayers)
					{
						if (GUILayout.Button("Full Game: " + buttonLabel_))
						{
							SoundManager.Play(ErrorSound);
						}
					}
					else
					{
						if (GUILayout.Button("Join Game: " + buttonLabel_))
						{
							SoundManager.Play(MenuSound);
							_selectedRoomName = room_.name;
							_passwordToMatch = roomPassword_;
							// Rooms without a password go straight to CharacterSelect; others pass
							// through EnterPassword with the hash to match.
							if (_passwordToMatch != string.Empty)
							{
								MainMenuGameStateMachine.instance.setState(MainMenuGameState.EnterPassword);
							}
							else
							{
								MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
							}
						}
					}
					GUILayout.EndHorizontal();
				}
				GUILayout.EndScrollView();
				if (rooms_.Length == 0)
				{
					GUILayout.Box("No Public Games Detected");
				}
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("New Public Game", GUILayout.MinHeight(button_height)))
				{
					// The integer Range excludes its upper bound, giving numbers 1 to 9999; a
					// custom name from advanced options replaces it. The name is only recorded
					// here and handed on by LoadMainLevel as "RoomToJoin".
					string roomName = "Black Ice Public Game #" + UnityEngine.Random.Range(1, 10000);
					if (_customRoomName != string.Empty)
					{
						roomName = _customRoomName;
					}
					SoundManager.Play(MenuSound);
					_selectedRoomName = roomName;
					MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				_multiplayerAdvancedOptions = GUILayout.Toggle(_multiplayerAdvancedOptions, "Advanced Options");
				GUILayout.EndHorizontal();
				if (_multiplayerAdvancedOptions)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label("Room Name: ");
					_customRoomName = GUILayout.TextField(_customRoomName, 25);
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
					GUILayout.Label("Password: ");
					_customPassword = GUILayout.TextField(_customPassword, 25);
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
					GUILayout.Label("Room Size: " + _customRoomSize);
					GUILayout.FlexibleSpace();
					if (GUILayout.Button(" - ", GUILayout.Width(20)))
					{
						_customRoomSize = Mathf.Clamp((_customRoomSize - 1), 2, 10);
					}
					// Rounds the slider to a whole room size from 2 to 10.
					_customRoomSize = (int)Mathf.Round(GUILayout.HorizontalSlider(_customRoomSize, 2, 10, GUILayout.Width(150)));
					if (GUILayout.Button(" + ", GUILayout.Width(20)))
					{
						_customRoomSize = Mathf.Clamp((_customRoomSize + 1), 2, 10);
					}
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
					GUILayout.Label("Difficulty Increase: " + _hackDifficultyIncrease);
					float diff_ = (_hackDifficultyIncrease / 100);
					GUILayout.FlexibleSpace();
					if (GUILayout.Button(" - ", GUILayout.Width(20)))
					{
						diff_ = Mathf.Clamp((diff_ - 1), 0, 50);
					}
					_hackDifficultyIncrease = (int)(100 * Mathf.Round(GUILayout.HorizontalSlider(diff_, 0, 50, GUILayout.Width(150))));
					if (GUILayout.Button(" + ", GUILayout.Width(20)))
					{
						_hackDifficultyIncrease = Mathf.Clamp((_hackDifficultyIncrease + 100), 0, 5000);
					}
					GUILayout.EndHorizontal();
				}
				else
				{
					// With advanced options closed, name, password and difficulty are cleared on
					// every call, so a game started from here uses none of them and Update stores
					// difficulty 0.
					_customRoomName = string.Empty;
					_customPassword = string.Empty;
					_hackDifficultyIncrease = 0;
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if ((GUILayout.Button("Return", GUILayout.MinHeight(button_height)) || Input.GetButtonDown("Menu")))
			{
				SoundManager.Play(MenuSound);
				PhotonNetwork.Disconnect();
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			Array serverValues = Enum.GetValues(typeof(CloudServerRegion));
			// The popup is placed at a fixed spot inside the area; its label shows the region at
			// position chosenRegion in the enum's value array.
			string serverLabel_ = "Choose Server (" + ((IList)(serverValues))[chosenRegion] + ")";
			// Returns true when a new entry is picked: Photon is pointed at that region,
			// reconnected so the room list comes from it, and the choice is saved.
			if (Popup.List(new Rect(230, 30, 150, 20), ref showList, ref chosenRegion, new GUIContent(serverLabel_), serverList, listStyle))
			{
				object region = ((IList)(serverValues))[chosenRegion];
				Debug.Log("Switched to cloud server region: " + region);
				PhotonNetwork.OverrideBestCloudServer((CloudServerRegion)region);
				PhotonNetwork.Disconnect();
				PhotonNetwork.ConnectUsingSettings(_version);
				PlayerPrefs.SetInt("Photon Server Region", chosenRegion);
			}
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Photon connection failures, here and below, send the menu back to the Main state.
	/// </summary>
	public virtual void OnFailedToConnectToPhoton()
	{
		MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
	}

	public virtual void OnConnectionFail()
	{
		MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
	}

	public virtual void EnterPassword()
	{
		GUIStyle quickBoxStyle = "box";
		GUILayout.BeginArea(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 300), quickBoxStyle);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Password for game " + _selectedRoomName + "?");
		GUILayout.EndHorizontal();
		_passwordGuess = GUILayout.TextField(_passwordGuess, 25);
		if (GUILayout.Button("Go", GUILayout.MinHeight(30)))
		{
			// The guess is hashed with the room name exactly as LoadMainLevel hashes a creator's
			// password, and compared as decimal text; a mismatch plays the error sound and returns
			// to the room list.
			if (StringToInt(_selectedRoomName + _passwordGuess).ToString() == _passwordToMatch)
			{
				SoundManager.Play(MenuSound);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.CharacterSelect);
			}
			else
			{
				SoundManager.Play(ErrorSound);
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Multiplayer);
			}
		}
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if ((GUILayout.Button("Return", GUILayout.MinWidth(100)) || Input.GetButtonDown("Menu")))
		{
			SoundManager.Play(MenuSound);
			MainMenuGameStateMachine.instance.setState(MainMenuGameState.Multiplayer);
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	void LoadMainLevel(bool loadCharacter, string slot, string handle)
	{
		// Stops Photon dispatching incoming network messages before the scene change.
		PhotonNetwork.isMessageQueueRunning = false;
		SoundManager.Play(MenuSound);
		if (MusicPlayer.instance)
		{
			MusicPlayer.instance.PlayJackingInMusic();
		}
		if (string.IsNullOrEmpty(slot))
		{
			Debug.Log("error, save slot not valid");
			return;
		}
		// Every choice reaches the next scene through PlayerPrefs.
		PlayerPrefsX.SetBool("Demo", DEMO);
		PlayerPrefsX.SetBool("Load", loadCharacter);
		PlayerPrefs.SetString("RoomToJoin", _selectedRoomName);
		PlayerPrefs.SetInt("RoomSize", _customRoomSize);
		PlayerPrefs.SetString("Password", _customPassword);
		// A hash is stored only when a password was set: room "A" with password "b" stores
		// StringToInt("Ab") as decimal text; otherwise empty, which the room list treats as
		// public.
		PlayerPrefs.SetString("PasswordHash", _customPassword == string.Empty ? string.Empty : StringToInt(_selectedRoomName + _customPassword).ToString());
		PlayerPrefs.SetInt("HackDifficultyIncrease", _hackDifficultyIncrease);
		PlayerPrefs.SetString("CurrentSave", slot);
		if (!(loadCharacter))
		{
			// A new character's handle becomes the slot's display name.
			PlayerPrefs.SetString(slot + "SaveName", handle);
		}
		Application.LoadLevel("main");
	}

	/// <summary>
	/// Encodes the text as UTF-8, takes its SHA-256 digest and combines the first four digest bytes
	/// big-endian into a signed int: bytes 01 02 03 04 give 16909060, and a first byte of 0x80 or
	/// more gives a negative number because it lands in the sign bit. The same text always gives
	/// the same number.
	/// </summary>
	public virtual int StringToInt(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		SHA256 sha256 = new SHA256Managed();
		byte[] hashKeyData = sha256.ComputeHash(bytes);
		int sum = 0;
		int i = 0;
		while (i < 4)
		{
			int bitsToRotate = (3 - i) * 8;
			sum += (hashKeyData[i] & 255) << bitsToRotate;
			i++;
		}
		return sum;
	}
}
