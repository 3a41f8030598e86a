using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class PlayerSaveManager : MonoBehaviour{	
	// Keeps track of the current save slots
	
	[NonSerialized] public static PlayerSaveManager instance;
	
	/// <summary>
	/// Slots are the PlayerPrefs keys "PlayerData0" to "PlayerData99".
	/// </summary>
	private int _numSaveSlots = 100;
	[NonSerialized] public static bool Loading = false;
	
	public void OnApplicationQuit(){
		instance = null;
		
		// Flushes any unsaved PlayerPrefs to disk on quit.
		PlayerPrefs.Save();
	}
	
	public void Awake () {
		if(instance) DestroyImmediate(gameObject);
		else{
		DontDestroyOnLoad(gameObject);
		instance = this;
		}
	}
	
	public bool AbleToLoad(){
		for (int i=0; i<_numSaveSlots; i++){
			string playerData = "PlayerData" + i;
			string playerDataString = PlayerPrefs.GetString(playerData, string.Empty);
			
			// An empty string counts as a free slot, so a hardcore slot blanked on death frees up.
			if (!string.IsNullOrEmpty(playerDataString)){
				return true;
			}
		}
		
		return false;
	}
	
	public List<string> GetSaves(){
		List<string> playerDatas = new List<string>();
		
		for (int i=0; i<_numSaveSlots; i++){
			string playerData = "PlayerData" + i;
			string playerDataString = PlayerPrefs.GetString(playerData, string.Empty);
			
			if (!string.IsNullOrEmpty(playerDataString)){
				playerDatas.Add(playerData);
			}
		}
		return playerDatas;
	}
	
	public bool IsSlotAvailable(){
		List<string> playerDatas = GetSaves();
		
		// True while fewer than 100 slots hold data.
		return playerDatas.Count < _numSaveSlots;
	}
	
	public string FirstSlotAvailable(){
		for (int i=0; i<_numSaveSlots; i++){
			string playerData = "PlayerData" + i;
			string playerDataString = PlayerPrefs.GetString(playerData, string.Empty);
			
			if (string.IsNullOrEmpty(playerDataString)){
				return playerData;
			}
		}
		
		// Returns an empty string when all 100 slots are used.
		return string.Empty;
	} 
	
	private void SetupLoadedPlayer(){
		InventoryControl inventory = GameStateMachine.instance.GetInventory();
		inventory.SetupLoadedPlayer();
	}
	
	public void Main (){		
		instance = (PlayerSaveManager) FindObjectOfType(typeof(PlayerSaveManager));
		if (instance == null) Debug.Log("Could not locate a PlayerSaveManager object. \n" + 
		                "You must have exactly one PlayerSaveManager in the scene.");										
	}

	// Leaving the level or respawning: the player's running items stop, then it is saved. A hardcore character
	// whose death emptied its slot (GameStateMachine.setstate_gameover) stays deleted.
	public void SaveGame() {
		if (GameStateMachine.instance.getstate() == GameState.GameOver && PlayerPrefsX.GetBool("Hardcore", false)) return;
		GameStateMachine.instance.GetInventory().DeactivateAllItems();
		SaveGameNoReset();
	}

	// Saves the local player (its InventoryControl: level, XP, credits, talents, items) under the slot in "CurrentSave".
	public void SaveGameNoReset() {
		InventoryControl inventory = GameStateMachine.instance.GetInventory();
		PlayerPrefs.SetString(PlayerPrefs.GetString("CurrentSave", string.Empty), Convert.ToBase64String(UnitySerializer.Serialize(inventory)));
		PlayerPrefs.Save();
	}

	// Reads the saved player back into the one just spawned; its Start equips the loaded items.
	public void LoadGame() {
		string data = PlayerPrefs.GetString(PlayerPrefs.GetString("CurrentSave", string.Empty), string.Empty);
		if (string.IsNullOrEmpty(data)) {
			Debug.Log("No saved character in this slot, starting a new one.");
			return;
		}
		// Overwrites the freshly spawned player's InventoryControl in place.
		// GameStateMachine.SetPlayer must have run first.
		UnitySerializer.DeserializeInto(Convert.FromBase64String(data), GameStateMachine.instance.GetInventory());
		SetupLoadedPlayer();
	}
}
