/*
 * Lists achievements in a scrolling window while either state machine is in its Achievements
 * state. Names, descriptions and unlock flags come from AchievementManager, and hidden
 * achievements stay out of the list until they are unlocked. Leaving by key or by the Return
 * button saves PlayerPrefs first and then sends whichever state machines exist back to the main or
 * running state. The static instance is set in Awake and cleared on application quit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[System.Serializable]
public class AchievementsGUI : MonoBehaviour {
	//Main Window
	private int ACHIEVEMENTS_WINDOW_ID = 2;
	private Rect achievementsWindowRect =
		new Rect(Screen.width*.5f-250, Screen.height*.5f-200, 500, 100);
	public GUISkin skin = null;
	
	[NonSerialized]
	public static AchievementsGUI instance;
	
	private Vector2 _achievementScroll = Vector2.zero;
	
	private bool _demo = false;
	
	
	public virtual void Awake(){ instance = this; }
	
	public virtual void OnApplicationQuit(){ instance = null; }
	
	public virtual void OnGUI() {
		if (CanDisplay()) {
			// The Menu, Jump and Achievements keys do the same as the Return button.
			if (Input.GetButtonDown("Menu") ||
				Input.GetButtonDown("Jump") ||
				Input.GetButtonDown("Achievements")){
				PlayerPrefs.Save();
				if (MainMenuGameStateMachine.instance)
					MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
				if (GameStateMachine.instance)	
					GameStateMachine.instance.setstate_running();
			}
			
			if (skin)
				GUI.skin = skin;
			
			achievementsWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(ACHIEVEMENTS_WINDOW_ID, achievementsWindowRect, AchievementsWindow, "Achievements"));
			_demo = PlayerPrefsX.GetBool("Demo", false);	
		}
	}
	
	/// <summary>
	/// Returns true if either existing machine is in its Achievements state, and false when neither
	/// machine exists.
	/// </summary>
	public virtual bool CanDisplay(){
		var b = false;
		if (MainMenuGameStateMachine.instance)
			b = b || MainMenuGameStateMachine.instance.getstate() == MainMenuGameState.Achievements;

		if (GameStateMachine.instance)
			b = b || GameStateMachine.instance.getstate() == GameState.Achievements;

		return b;
	}
	
	public virtual void AchievementsWindow(int id){
		GUI.backgroundColor = Color.cyan;
		
		GUI.depth = 6; //needs to be near top
		AchievementsWindow();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Return")){
			PlayerPrefs.Save();
			if (MainMenuGameStateMachine.instance)
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
			if (GameStateMachine.instance)
				GameStateMachine.instance.setstate_running();
		}
		GUILayout.EndHorizontal();
		
		//this needs to be called after buttons are created, so we need to call it at the end
		GUI.DragWindow(new Rect(0, 0, 100000, 20));
	}
	
	/// <summary>
	/// Names and descriptions are indexed by each achievement's enum value, not by its list
	/// position, so those arrays must cover every AchievementIndex value in the list.
	/// </summary>
	public virtual void AchievementsWindow(){		
		List<Achievement> achievements = AchievementManager.instance.Achievements;
		string[] names = AchievementManager.instance.AchievementNames;
		string[] descriptions = AchievementManager.instance.AchievementDescriptions;
		Texture2D[] icons = AchievementManager.instance.AchievementIcons;
		
		// An empty list only logs and draws nothing, leaving the window with just its Return
		// button.
		if (achievements.Count == 0){
			Debug.Log("Error! No Achievements found!");
			return;
		}
		
		_achievementScroll = GUILayout.BeginScrollView(_achievementScroll, GUILayout.Width(485), GUILayout.Height(400));
		for (var i = 0; i < achievements.Count; i++){
			Achievement achievement = achievements[i]; //cuz C# hates me
			AchievementIndex index = achievement.index;
			string text = string.Empty;
			
			if (!achievement.achieved && AchievementManager.IsHidden(index)){
					//we don't want to show discrete achievements that haven't been unlocked
					//we need to use 'continue' because we're in a for, not foreach 
					continue;
			}
			
			// The status prefix uses rich-text color tags inside the label text.
			if (achievement.achieved)
				text += "<color=lime>Unlocked</color> - ";
			else
				text += "<color=magenta>Locked</color> - ";
			text += names[(int)index] + ": ";
			text += descriptions[(int)index];
			GUILayout.Label(text);
		}
		GUILayout.EndScrollView();
	}
	
	public virtual void Main(){ }
}
