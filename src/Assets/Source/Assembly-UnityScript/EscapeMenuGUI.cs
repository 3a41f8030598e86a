/*
 * Draws the in-game escape menu while the game state machine reports the escape-menu state. Each
 * OnGUI pass rereads the "UI_Scale" preference, recomputes spacing and button sizes, then calls
 * SizeMenu with the button count of the panel being shown so the box stays centred. The
 * AreYouSureYouWantToMainMenu flag persists across frames and picks between the four-button menu
 * and the two-button confirmation for leaving to the main menu. Menu or Jump input backs out of
 * whichever panel is open.
 */
using System;
using UnityEngine;

[Serializable]
public class EscapeMenuGUI : MonoBehaviour
{
	private int UI_Scale;

	private int spacer;

	private int button_width;

	private int button_height;

	private int box_width;

	private int box_height;

	private int box_left_bound;

	private int box_top_bound;

	private GUISkin skin;

	/// <summary>
	/// While true, OnGUI shows the Yes/No confirmation instead of the main menu panel.
	/// </summary>
	private bool AreYouSureYouWantToMainMenu;

	public EscapeMenuGUI()
	{
		// These constructor values assume a scale of 2; OnGUI overwrites them from preferences and
		// calls SizeMenu before drawing anything.
		UI_Scale = 2;
		spacer = 10 * UI_Scale;
		button_width = 80 * UI_Scale;
		button_height = 20 * UI_Scale;
		box_width = 2 * spacer + button_width;
		box_height = 3 * spacer + button_height;
		box_left_bound = Screen.width / 2 - box_width / 2;
		box_top_bound = Screen.height / 2 - box_height / 2;
	}

	public virtual void OnGUI()
	{
		if (GameStateMachine.instance.getstate() == GameState.EscapeMenu)
		{
			// Reread every pass, so a scale change takes effect without reopening the menu; with
			// the default 2, spacer is 20 and buttons are 160 by 40.
			UI_Scale = PlayerPrefs.GetInt("UI_Scale", 2);
			spacer = 10 * UI_Scale;
			button_width = 80 * UI_Scale;
			button_height = 20 * UI_Scale;
			if (!skin)
			{
				skin = PrefabContainer.instance.getSolidSkin();
			}
			if (skin)
			{
				GUI.skin = skin;
			}
			GUI.backgroundColor = Color.cyan;
			if (AreYouSureYouWantToMainMenu)
			{
				// With two buttons at scale 2 the box is (2+2)*20 + 2*40 = 160 high.
				SizeMenu(2);
				GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, box_height), "Return to the Main Menu?\nCharacter will be saved.");
				// Buttons start two spacers below the box top and each further button moves down
				// one spacer plus one button height.
				if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 2, button_width, button_height), "Yes"))
				{
					// Saves, disconnects from Photon and unlocks the cursor before the main menu
					// scene is loaded.
					PlayerSaveManager.instance.SaveGame();
					PhotonNetwork.Disconnect();
					Screen.lockCursor = false;
					Application.LoadLevel("MainMenu");
				}
				else if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 3 + button_height, button_width, button_height), "No"))
				{
					AreYouSureYouWantToMainMenu = false;
				}
				// Checked after the buttons, so pressing Menu or Jump here returns to the menu
				// panel rather than resuming the game.
				if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump"))
				{
					AreYouSureYouWantToMainMenu = false;
				}
			}
			else
			{
				SizeMenu(4);
				GUI.Box(new Rect(box_left_bound, box_top_bound, box_width, box_height), "Menu");
				if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 2, button_width, button_height), "Resume"))
				{
					GameStateMachine.instance.setstate_running();
				}
				else if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 3 + 1 * button_height, button_width, button_height), "Options"))
				{
					GameStateMachine.instance.setstate_options();
				}
				else if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 4 + 2 * button_height, button_width, button_height), "Save & Resume"))
				{
					PlayerSaveManager.instance.SaveGameNoReset();
					GameStateMachine.instance.setstate_running();
				}
				else if (GUI.Button(new Rect(box_left_bound + spacer, box_top_bound + spacer * 5 + 3 * button_height, button_width, button_height), "Save & Quit"))
				{
					AreYouSureYouWantToMainMenu = true;
				}
				// Menu or Jump on the main panel resumes play, the same as the Resume button.
				if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump"))
				{
					GameStateMachine.instance.setstate_running();
				}
			}
		}
	}

	/// <summary>
	/// Box height is (2 + NumButtons) spacers plus NumButtons button heights; with 4 buttons at
	/// scale 2 that is 6*20 + 4*40 = 280, and integer halves of screen and box size centre it.
	/// </summary>
	private void SizeMenu(int NumButtons)
	{
		box_width = 2 * spacer + button_width;
		box_height = (2 + NumButtons) * spacer + button_height * NumButtons;
		box_left_bound = Screen.width / 2 - box_width / 2;
		box_top_bound = Screen.height / 2 - box_height / 2;
	}

	public virtual void Main()
	{
	}
}
