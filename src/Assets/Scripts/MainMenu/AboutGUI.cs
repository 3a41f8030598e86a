/*
 * Draws a draggable About window with credits and buttons that open external links. It appears
 * when either the main-menu or the in-game state machine is in its About state. Either machine may
 * be absent, so each one is checked for null before use. The Return button sends whichever
 * machines exist back to their main or running state.
 */
using UnityEngine;
using System;
[System.Serializable]
public class AboutGUI : MonoBehaviour {
	public GUISkin skin = null;

	//Main Window
	private int WINDOW_ID = 1;
	/// <summary>
	/// Centered on the screen size at the time the component is created, so the starting position
	/// does not follow later resolution changes.
	/// </summary>
	private Rect windowRect =
		new Rect(Screen.width*.5f-250, Screen.height*.5f-200, 500, 100);

	public virtual void OnGUI() {
		if ((MainMenuGameStateMachine.instance &&
		    MainMenuGameStateMachine.instance.getstate()  == MainMenuGameState.About ) ||
			(GameStateMachine.instance &&
		    GameStateMachine.instance.getstate() == GameState.About)) {
			// When no skin is assigned in the inspector, falls back to the solid skin from
			// PrefabContainer and keeps it after the first successful lookup.
			if (!skin && PrefabContainer.instance)
				skin = PrefabContainer.instance.getSolidSkin();

			if (skin)
				GUI.skin = skin;

			windowRect = GUIHelper.ClampToScreen(GUILayout.Window(WINDOW_ID, windowRect, AboutWindow, "About"));
		}
	}

	public virtual void AboutWindow(int id){
		GUI.backgroundColor = Color.cyan;

		GUI.depth = 6; //needs to be near top
		GUILayout.Label("Black Ice is an indie game made by Sam Example in his free time after his day job.  He would like to thank his wife for being so patient while he codes.");

		GUILayout.Space(12);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Need more info?");
		if (GUILayout.Button("Click Here"))
			OpenURL.open("http://www.studio.example/wiki");
		GUILayout.Label("to visit the Black Ice Wiki!");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.Space(12);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Original Soundtrack by ");
		if (GUILayout.Button("Demo Composer"))
			OpenURL.open("http://composer.example/");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Intro video created by ");
		if (GUILayout.Button("Video Artist"))
			OpenURL.open("http://videoartist.example");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.Space(12);
		GUILayout.Label("Black Ice uses a few pieces of third part components, whose developers deserve much credit.  Many of these are packages from the Unity Asset Store.");

		GUILayout.Label("Unity Serializer - serializer.example");
		GUILayout.Label("8 Bit Retro Rampage - Red Button Audio");
		GUILayout.Label("8 Bit Sounds - Electrodynamics");
		GUILayout.Label("Pseudo Spider - Spider Artist");
		GUILayout.Label("Crosshairs - Crosshair Artist");
		GUILayout.BeginHorizontal();
			GUILayout.Label("Neuropol x - ");
			if (GUILayout.Button("Typodermic"))
				OpenURL.open("http://typodermicfonts.com/");
			GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Label("Rebel Probe - Tiger Shark Studios");
		GUILayout.BeginHorizontal();
			GUILayout.Label("MeshMerger - ");
			if (GUILayout.Button("Human Powered Games"))
				OpenURL.open("http://humanpoweredgames.com/");
			GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.Space(12);
		GUILayout.Label("I'd love to hear your feedback - you can contact me through the following:");
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Black Ice on Twitter"))
			OpenURL.open("https://twitter.com/ExampleGameHandle");
		if (GUILayout.Button("Black Ice on Greenlight"))
			OpenURL.open("http://greenlight.studio.example");
		if (GUILayout.Button("Black Ice on Facebook"))
			OpenURL.open("https://www.facebook.com/ExampleGamePage");
		if (GUILayout.Button("Email the Developer"))
			OpenURL.open("mailto:developer@studio.example");
		GUILayout.EndHorizontal();
		GUILayout.Space(12);
		// The popup-blocker note appears only on the Windows and macOS web-player platforms.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer)
			GUILayout.Label("These links may be blocked by your popup blocker. You can trust me! I'm not really a hacker.");
		
		

		// Both calls are guarded because either state machine may be missing; each one that exists
		// is sent back to its own default state.
		if (GUILayout.Button("Return")){
			if (MainMenuGameStateMachine.instance)
				MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
			if (GameStateMachine.instance)
				GameStateMachine.instance.setstate_running();
		}

		//this needs to be called after buttons are created, so we need to call it at the end
		GUI.DragWindow(new Rect(0, 0, 100000, 20));
	}

	public virtual void Main(){ }
}
