using UnityEngine;

public partial class ChatGUI
{
	// The chat screen: the whole log, the input line; Enter or "Send" sends it, Menu goes back without sending.
	private void Chat() {
		GUILayout.BeginArea(new Rect(Screen.width - 300, Screen.height/2 - 165, 300, 330));
			GUI.color = Color.cyan;
			DisplayChatText(true);
			GUI.color = Color.white;
			GUILayout.BeginHorizontal();
				_chatInput = GUILayout.TextField(_chatInput, 100, GUILayout.Width(230));
				bool send = GUILayout.Button("Send", GUILayout.Width(60)) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
			GUILayout.EndHorizontal();
		GUILayout.EndArea();
		if(send)
			SendChat(PhotonTargets.All);
		if(send || Input.GetButtonDown("Menu"))
			GameStateMachine.instance.setstate_running();
	}
}
