/*
 * Tracks which state the game is in and switches between states. Each setter clears input, frees
 * or locks the cursor, and pauses or resumes play. Pausing freezes time only in Photon offline
 * mode; online, it only stops mouse look, camera shake and the player's items, which are looked up
 * from the player given to SetPlayer. Awake caches three scene containers by name and ends in
 * Loading, so play stays paused until setstate_running. Game over and game won also remove
 * enemies, and a hardcore game over empties the current save slot.
 */
using UnityEngine;
using System;

[Serializable()]
public class GameStateMachine : Photon.MonoBehaviour{	
	// Keeps track of whether or not the game is paused.

	public GameStateMachine(){
		State = GameState.Running;
	}
	
	[NonSerialized] public static GameStateMachine instance;
	
	public void OnApplicationQuit(){
		instance = null;
	}
	
	MouseLook MouseLookScriptX;
	MouseLook MouseLookScriptY;
	CameraShakeManager CameraShakeScript;
	
	
	Transform Player;
	InventoryControl _inventory;
	
	Transform _temporaryObjectsCategory;
	Transform _buildingsCategory;
	Transform _enemiesCategory;
	
	GameState State;
	
	void Awake(){
		instance = this;
		
		if (instance == null) Debug.Log("Could not locate a GameStateMachine object. \n" + 
		                "You have to have exactly one GameStateMachine in the scene.");
	
		FindMouseLookScripts();
		// Each of these three objects must exist in the scene when Awake runs, because
		// GameObject.Find returns null for a missing one and reading its transform then throws.
		_temporaryObjectsCategory = GameObject.Find("Temporary Objects").transform;
		_buildingsCategory = GameObject.Find("Buildings").transform;
		_enemiesCategory = GameObject.Find("Enemies").transform;
	
		setstate_loading();
	}
	
	public void SetPlayer(Transform player){
		Player = player;
		// The mouse look and camera shake references belong to the player, so they are looked up
		// again whenever a new player is set.
		_inventory = (InventoryControl)player.GetComponent(typeof(InventoryControl));
		FindMouseLookScripts();
	}
	
	// used to get the player
	public Transform GetPlayer() { return Player; }
	public InventoryControl GetInventory() { return _inventory; }
	public Transform GetTemporaryObjectsCategory() { return _temporaryObjectsCategory; }	
	public Transform GetBuildingsCategory() { return _buildingsCategory; }
	public Transform GetEnemiesCategory() { return _enemiesCategory; }

	public MouseLook GetMouseX () { return MouseLookScriptX; }
	public MouseLook GetMouseY () { return MouseLookScriptY; }

	// Determines which state the game is in.
	public GameState getstate (){ 
		return State;
	}
	
	public void setstate_running (){
		// Each setter clears held input first, so a key still down from the previous state does
		// not act in the new one.
		Input.ResetInputAxes();
		resume(); 
		State = GameState.Running;
		
		Screen.lockCursor = true; // Lock and hide the cursor
	}
	public void setstate_escapemenu (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor. 
		
		pause(); 
		State = GameState.EscapeMenu;
	}
	public void setstate_inventory (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor.
		
		pause(); 
		State = GameState.Inventory;
	}
	public void setstate_shopping (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor. 
		
		pause(); 
		State = GameState.Shopping;
	}
	public void setstate_achievements (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor. 
		
		pause(); 
		State = GameState.Achievements;
	}
	
	public void setstate_paused (){
		Input.ResetInputAxes();
		pause (); 
		Screen.lockCursor = false; 
		State = GameState.Paused;
	}
	
	public void setstate_loading (){
		Input.ResetInputAxes();
		pause(); 
		Screen.lockCursor = false; 
		State = GameState.Loading;
	}
	
	public void setstate_gamewon (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor. 
		KillAllEnemies();
		pause(); 
		State = GameState.GameWon;
	}
	public void setstate_gameover (){
		Input.ResetInputAxes();
		Screen.lockCursor = false; // Release and show the cursor.
		KillAllEnemies();
		pause(); 
		
		// Emptying the slot named by CurrentSave deletes the hardcore character, and
		// PlayerSaveManager.SaveGame skips saving in this state so the character stays deleted.
		if (PlayerPrefsX.GetBool("Hardcore", false)){
			string activePlayerPlayerPrefsID = PlayerPrefs.GetString("CurrentSave", string.Empty);
			PlayerPrefs.SetString(activePlayerPlayerPrefsID, string.Empty);
		}
		
		State = GameState.GameOver;
	}
	public void setstate_leveling (){
		Input.ResetInputAxes();
		Screen.lockCursor = false;
		
		pause(); 
		State = GameState.Leveling;
	}
	public void setstate_readme (){
		Input.ResetInputAxes();
		Screen.lockCursor = false;
		
		pause(); 
		State = GameState.Readme;
	}
	public void setstate_options (){
		// Options are read again from PlayerPrefs before the menu shows, so it opens with the
		// stored values.
		OptionsGUI.instance.ReadPlayerPrefs();
		Input.ResetInputAxes();
		Screen.lockCursor = false;
		
		pause(); 
		State = GameState.Options;
	}
	public void setstate_info (){
		Input.ResetInputAxes();
		Screen.lockCursor = false;
		
		pause(); 
		State = GameState.Info;
	}
	public void setstate_chat (){
		Input.ResetInputAxes();
		Screen.lockCursor = false;
		
		pause(); 
		Input.eatKeyPressOnTextFieldFocus = false; // Workaround to what I think is a bug in unity
		State = GameState.Chat;
	}
	
	public void setstate_playerlist (){
		Screen.lockCursor = false;
		
		pause(); 
		State = GameState.PlayerList;
	}
	
	/// <summary>
	/// Online this returns at once. Offline, every object tagged Enemy is sent Die, and objects
	/// with no Die method ignore it. The one exception is the object with the name below, which is
	/// moved near EndBuilding(Clone) and sent Reset instead.
	/// </summary>
	public void KillAllEnemies (){
		// Make sure you're cool with actually 'removing' the enemies before using this!
		
		if(!PhotonNetwork.offlineMode) return;

		GameObject[] objs = GameObject.FindGameObjectsWithTag("Enemy");
		foreach(GameObject obj in objs){
			if (obj.name == "TF-147/J S.H.A.R.K."){
				// don't kill the shark, send it back to the end
				obj.transform.position = GameObject.Find("EndBuilding(Clone)").transform.position + new Vector3(30,15,30);
				
				// The position moves to minCoords, which is 60 lower on x and z, only when its
				// squared distance from the origin is smaller than that of minCoords. For example,
				// (100,15,100) gives minCoords (40,15,40), which is closer, so the position stays.
				int radius = 60;
				Vector3 minCoords = obj.transform.position 
					- new Vector3(radius,0 ,radius);
				
				if (obj.transform.position.sqrMagnitude < minCoords.sqrMagnitude) 
						obj.transform.position = minCoords;
				
				obj.SendMessage("Reset");
			}else
				obj.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ResetTemporaryObjects(){
		// Destroy takes effect at the end of the frame, and the new container has the same name.
		// Transforms fetched earlier through GetTemporaryObjectsCategory still point at the
		// destroyed one, so fetch it again after this call.
		Destroy(_temporaryObjectsCategory.gameObject);
		_temporaryObjectsCategory = new GameObject("Temporary Objects").transform;
		_temporaryObjectsCategory.gameObject.AddComponent(typeof(ParticleOff));
	}

	private void pause (){ // prevents the user from interfering with the game
		Screen.lockCursor = false; // Release and show the cursor. 
		if (PhotonNetwork.offlineMode == true){
			// With timeScale 0 this makes fixedDeltaTime 0 and stops physics steps; resume sets
			// timeScale 1, giving 0.02.
			Time.timeScale = 0;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
		}
		if (MouseLookScriptX == null || MouseLookScriptY == null) FindMouseLookScripts();
		if (MouseLookScriptX && MouseLookScriptY){
			MouseLookScriptX.PauseInput = true;
			MouseLookScriptY.PauseInput = true;
			
			CameraShakeScript.Pause = true;
		}
		
		if(_inventory) _inventory.PauseItems();
	}

	private void resume (){
		Screen.lockCursor = true; // Lock and hide the cursor
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02F * Time.timeScale;
		if (MouseLookScriptX == null || MouseLookScriptY == null) FindMouseLookScripts();
		if (MouseLookScriptX && MouseLookScriptY){
			MouseLookScriptX.PauseInput = false;
			MouseLookScriptY.PauseInput = false;
			
			CameraShakeScript.Pause = false;
		}
	}
	
	private void FindMouseLookScripts (){
		// Without a player the cached scripts stay null, so pause and resume skip them until
		// SetPlayer runs. The player needs children at Head and Head/Main Camera.
		if(Player == null) return;
		
		MouseLookScriptX = (MouseLook)Player.GetComponent(typeof(MouseLook));
		MouseLookScriptY = (MouseLook)Player.Find("Head").GetComponent(typeof(MouseLook));
		
		CameraShakeScript = (CameraShakeManager)Player.Find("Head/Main Camera").GetComponent(typeof(CameraShakeManager));
	}
}
