/*
 * Runs on-screen chat over Photon. Messages arrive through an RPC and are stored with their
 * arrival time. In chat state they are drawn in full; otherwise only those newer than the timeout
 * appear in a side panel. Outgoing text goes through an RPC to a chosen target set, prefixed with
 * the local player name. Offline, typed text is also checked for item codes that add an item to
 * the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class ChatGUI : Photon.MonoBehaviour {
	
	[System.NonSerialized] public static ChatGUI instance;
	
	List<ChatMessage> _messages = new List<ChatMessage>();
	string _chatInput = string.Empty;
	
	Vector2 _chatScrollPosition;
	
	/// <summary>
	/// Older messages stay in the list but are hidden outside chat state.
	/// </summary>
	float MESSAGE_TIMEOUT = 30; // Seconds
	/// <summary>
	/// Also caps the stored list; the oldest message is dropped once the cap is exceeded.
	/// </summary>
	int MESSAGE_SCROLLBACK = 11; // Number of messages displayed
	
	GUISkin skin;
	
	public virtual void Awake () {
		instance = this;
		
		if(instance == null)
			Debug.Log("Could not locate a ChatGUI object. \n" + "You must have exactly one ChatGUI in the scene.");
	}
	
	public virtual void OnApplicationQuit () {
		instance = null;
	}
	
	public virtual void OnGUI () {
		// The skin is fetched on the first GUI pass and reused afterwards.
		if(!(bool)skin)
			skin = PrefabContainer.instance.getSolidSkin();
		
		if((bool)skin)
			GUI.skin = skin;
		
		// When the display preference is off, the skin is still applied but no chat is drawn.
		if(!PlayerPrefsX.GetBool("Display GUI", true)) return;
		
		GameState currentState = GameStateMachine.instance.getstate();
		if(currentState == GameState.Chat)
			Chat();
		else
			JustChatText();
	}
	
	void JustChatText() {
		// A 300 by 300 panel flush with the right edge, its top 165 pixels above the vertical
		// centre.
		GUILayout.BeginArea(new Rect(Screen.width - 300, Screen.height/2 - 165, 300, 300));
			GUI.color = Color.cyan;
			DisplayChatText(false);
		GUILayout.EndArea();
	}
	
	void DisplayChatText(bool displayAll) {
		_chatScrollPosition = GUILayout.BeginScrollView(_chatScrollPosition);
			for(int i = 0; i < _messages.Count; i++)
				if(displayAll || Time.time - _messages[i].sendTime < MESSAGE_TIMEOUT)
					GUILayout.Label(_messages[i].message);
		GUILayout.EndScrollView();
	}
	
	[System.Serializable]
	class ChatMessage {
		public string message;
		public float sendTime;
		
		public ChatMessage(string msg) {
			message = msg;
			sendTime = Time.time;
		}
	}
	
	public virtual void AddMessage (string text) {
		// This is how chat messages get added to this panel.
		
		_messages.Add(new ChatMessage(text));
			
		// With a cap of 11, adding the twelfth message removes the first, so at most 11 are kept.
		if(_messages.Count > MESSAGE_SCROLLBACK) 
			_messages.RemoveAt(0);
	}
	
	[RPC]
	public virtual void SendChatMessage(string text, PhotonMessageInfo info) {
		AddMessage(text);
	}
	
	public virtual void SendChat (PhotonTargets target) {
		// Empty input sends nothing and leaves the input unchanged.
		if(_chatInput != string.Empty) {
			CheckForCheats(_chatInput);
			
			// This is where you execute the code that sends messages.
			photonView.RPC("SendChatMessage", 
							target,
							PhotonNetwork.playerName + ": " + _chatInput);
			
			// Clears chat input string.
			_chatInput = string.Empty;
		}
	}
	
	/// <summary>
	/// Sends the text unchanged to all players, without a player-name prefix.
	/// </summary>
	public virtual void SendChatMessage (string text) {
		// This is what non-client modules use to send messages.
		photonView.RPC("SendChatMessage", PhotonTargets.All, text);
	}
	
	void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer) {
		// Only the master client announces a departure, so each disconnect produces one message.
		if(PhotonNetwork.isMasterClient)
			instance.SendChatMessage(otherPlayer.name + " jacked out. The Ice weakens.");
	}
	
	void CheckForCheats(string input) {
		// Codes work only offline. Each test uses Contains, so the first match in this chain wins.
		if(!PhotonNetwork.offlineMode) return;
		
		Item cheatItem = null;
		
		if(input.Contains("BI_GODBREAKER"))
			cheatItem = ItemGenerator.CreateGodbreaker();
		else if(input.Contains("BI_COLORBLEED")) {
			cheatItem = new Weapon(RarityType.Unique, new RainbowShotPayload(RarityType.Unique));
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_KOKINATOR")) {
			cheatItem = new Kokinator(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_VALENTYN")) {
			cheatItem = new ValentynsLoveBeam(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_FROSTBITER")) {
			cheatItem = new Frostbiter(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_SPIDERMINE")) {
			cheatItem = new SpiderMine(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_SILVERHAMMER")) {
			cheatItem = new SilverHammer(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_REASON")) {
			cheatItem = new Reason(1);
			cheatItem.setAffixes();
		}
		else if(input.Contains("BI_EMP")) {
			cheatItem = new EMP(RarityType.Unique, 1);
			cheatItem.setAffixes();
		}
		
		if(cheatItem != null) {
			GameStateMachine.instance.GetInventory().AddItem(cheatItem);
			AddMessage("Spawned " + cheatItem.getName());
		}
	}
}
