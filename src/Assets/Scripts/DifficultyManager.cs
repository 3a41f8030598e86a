/*
 * Each frame, reads the hack difficulty increase from the room's custom properties. When there is
 * no room or the key is missing, it falls back to saved preferences. It also derives an enemy HP
 * scale and extra loot find from the player count.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;

[System.Serializable]
public class DifficultyManager : MonoBehaviour {
	
	[System.NonSerialized] public static DifficultyManager instance;
	
	int _hackDifficultyIncrease;
	float _hpScale = 1f;
	float _additionalLootFind;
	
	public virtual void OnApplicationQuit () {
		instance = null;
	}
	
	void Awake () {
		instance = this;
		
		if(instance == null)
			Debug.Log("Could not locate a DifficultyManager object. \n" + "You must have exactly one DifficultyManager" +
			" in the scene.");
	}

	public virtual void Update () {
		UpdateDifficulty();
	}
	
	public virtual void UpdateDifficulty () {
		if(PhotonNetwork.room != null) {
			ExitGames.Client.Photon.Hashtable props = PhotonNetwork.room.customProperties;
			
			// The stored value is cast straight to int.
			if(props.ContainsKey("HackDifficultyIncrease"))
				_hackDifficultyIncrease = (int)props["HackDifficultyIncrease"];
			else {
				Debug.Log("Error! Couldn't find Hack Difficulty in Custom Properties!");
				
				SetHDIfromPrefs();
			}
		}
		else
			// Could not find room. Not multiplayer.
			SetHDIfromPrefs();
		
		int additionalPlayers = PhotonNetwork.playerList.Length - 1;
		// Each extra player adds 25% HP and 15 loot find. Three players give 1.5 and 30; a lone
		// player gives 1 and 0.
		_hpScale = 1f + additionalPlayers * 0.25f;
		
		_additionalLootFind = additionalPlayers * 15;
	}
	
	public virtual int GetHackDifficultyIncrease () {
		return _hackDifficultyIncrease;
	}
	
	public virtual float GetHPScale () {
		return _hpScale;
	}
	
	public virtual float GetAdditionalLootFind () {
		return _additionalLootFind;
	}
	
	void SetHDIfromPrefs () {
		_hackDifficultyIncrease = PlayerPrefs.GetInt("HackDifficultyIncrease", 0);
	}
}
