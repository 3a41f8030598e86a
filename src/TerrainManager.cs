/*
 * Builds the game world around the player and sets up the Photon room it is played in. Start
 * either goes offline or joins, and if needed creates, the room named in player prefs.
 * OnJoinedRoom then spawns the player and decides whether this client lays out the initial
 * buildings. During Loading, Update places the end building, a store and the starting city; while
 * the game runs, it keeps adding copies of StartingTerrain around the player. ClearZones keeps lot
 * buildings off reserved ground, and AllMyTerrain stops a tile from being created twice.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Photon;

[System.Serializable]
public partial class TerrainManager : Photon.MonoBehaviour
{
	//*******************************************
	//Note: Meant to be attached at scene start and never moved again. 
	//*******************************************
	public bool CreateBuildings = true;
	public bool SpawnShark = true;
	
	public Terrain 		StartingTerrain;
	/// <summary>
	/// Indexed by BuildingIndex, so it needs at least five entries, in the order Building, End,
	/// Store, Jump, Swarm.
	/// </summary>
	public string[] 	Buildings;
	public GameObject	PlayerSave;
	public GameObject[]	MainMenuObjectsToInstantiate;
	private Transform 	Player;
	private GameObject 	BuildingsCategory;
	/// <summary>
	/// Every tile placed so far, including StartingTerrain once the initial layout runs.
	/// TerrainExists searches it by position.
	/// </summary>
	private Array 		AllMyTerrain = new Array();
	/// <summary>
	/// Rects that lot buildings must not touch. It is filled with the origin area, the end
	/// building's area and the first store's area.
	/// </summary>
	private Array 		ClearZones = new Array();
	[System.NonSerialized]
	public static TerrainManager instance = null;
	/// <summary>
	/// Stays false through the initial layout, so the first city is built within one call. Once
	/// set, Update extends terrain, and later tiles fill their lots through the coroutine.
	/// </summary>
	private bool		UseCoroutine = false;
	private int			_citySize = 1;

	/// <summary>
	/// Set by OnJoinedRoom or, offline, by Update once the tutorial ends. It is cleared after the
	/// initial layout is placed.
	/// </summary>
	private bool _readyToSpawnBuildings = false;
	private bool		_waitForRoom = false;
	private bool 		_tutorialIsDone = false;
	
	private enum BuildingIndex
	{
		Building = 0,
		End,
		Store,
		Jump,
		Swarm,
	}
	
	public virtual void Awake(){
		instance = (TerrainManager)FindObjectOfType(typeof(TerrainManager));
		if(instance == null) Debug.Log ("Could not locate a TerrainManager object. \n" + "You have to have exactly one TerrainManager in the scene.");
		BuildingsCategory = GameObject.Find ("Buildings");
		SetupEnemySensorCollision();
	}
	
	/// <summary>
	/// Makes the EnemySensors layer ignore collisions with six other layers, so its colliders get
	/// no contacts from them.
	/// </summary>
	private void SetupEnemySensorCollision()
	{
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Default"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Players"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Buildings"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Ground"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Sensors"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemySensors"), LayerMask.NameToLayer("Projectiles"));
	}
	
	public virtual void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
		PlayerPrefs.SetString("RoomToJoin", string.Empty);
		instance = null;
	}

	public virtual void Start ()
	{
		if(!PlayerSaveManager.instance)
		{
			// If no PlayerSaveManager exists yet, the menu objects and a PlayerSave are created
			// before any prefs are read below.
			for(int i = 0; i < MainMenuObjectsToInstantiate.Length; i++)
			{
				Debug.Log("instantiating: " + MainMenuObjectsToInstantiate[i]);
				Instantiate(MainMenuObjectsToInstantiate[i], Vector3.zero, Quaternion.identity);
			}
			Instantiate(PlayerSave, Vector3.zero, Quaternion.identity);
		}
		
		string currentSave = PlayerPrefs.GetString ("CurrentSave", string.Empty);
		string playerName = PlayerPrefs.GetString (currentSave + "SaveName", string.Empty);
		PhotonNetwork.playerName = playerName;
		string room = PlayerPrefs.GetString("RoomToJoin", string.Empty);
		// No room name means single player. Offline mode is switched on and OnJoinedRoom is called
		// here directly.
		if(string.IsNullOrEmpty(room))
		{
			PhotonNetwork.offlineMode = true;
			OnJoinedRoom();
			_waitForRoom = false;
		}
		else
		{
			if(TutorialGUI.instance)
				TutorialGUI.instance.SetStateDone();
			PhotonNetwork.isMessageQueueRunning = true;
			_waitForRoom = true;
			// If the join fails, OnPhotonJoinRoomFailed creates a room with the same name. If that
			// also fails, OnPhotonCreateRoomFailed loads MainMenu.
			PhotonNetwork.JoinRoom(room);
		}
		
	}

	public virtual void OnPhotonJoinRoomFailed()
	{
		string room = PlayerPrefs.GetString("RoomToJoin", string.Empty);
		
		Debug.Log("Creating a room " + room);
		ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable();
		customRoomProperties.Add("Password", PlayerPrefs.GetString("Password", string.Empty));
		customRoomProperties.Add("PasswordHash", PlayerPrefs.GetString("PasswordHash", string.Empty));
		customRoomProperties.Add("HackDifficultyIncrease", PlayerPrefs.GetInt("HackDifficultyIncrease", 0));
		
		//custom props listed in the lobby
		string[] props = new string[2]; 
		props[0] = "PasswordHash";
		props[1] = "HackDifficultyIncrease";
		
		int roomSize = PlayerPrefs.GetInt("RoomSize", 5);
		
		AchievementManager.instance.Achieve(AchievementIndex.JackingIn);
		PhotonNetwork.CreateRoom(room, true, true, roomSize, customRoomProperties, props);
	}	

	public virtual void OnPhotonCreateRoomFailed()
	{
		string room = PlayerPrefs.GetString("RoomToJoin", string.Empty);
		Debug.Log("Oh crap, couldn't join or create");
		Application.LoadLevel("MainMenu");
	}

	public virtual void OnJoinedRoom()
	{
		Destroy(GameObject.Find("AudioListener"));
		SpawnPlayer();
		
		if(PhotonNetwork.room != null)
		{
			ExitGames.Client.Photon.Hashtable customProperties = PhotonNetwork.room.customProperties;
			// If the room is already flagged HaveSpawnedBuildings, the initial layout is skipped.
			// CreateTerrain sets that flag once the city limit is reached.
			if(customProperties.ContainsKey("HaveSpawnedBuildings") && true.Equals(customProperties["HaveSpawnedBuildings"]))
			{
				_readyToSpawnBuildings = false;
			}
			else
			{
				_readyToSpawnBuildings = true;
			}
		}
		else
		{
			if(TutorialGUI.instance && PlayerPrefsX.GetBool("Skip Tutorial", false))
				TutorialGUI.instance.SetStateDone();
			_readyToSpawnBuildings = false;
		}
		_waitForRoom = false;
		if(PlayerPrefsX.GetBool("Load", false))
			PlayerSaveManager.instance.LoadGame();
	}
	
	public virtual void Update()
	{
		if(_waitForRoom)
			return;
		
		// Offline with a tutorial, this branch holds everything back until the tutorial reaches
		// Done. Offline without a TutorialGUI it is skipped, and the last branch starts the game
		// without the initial layout.
		if(!_readyToSpawnBuildings && PhotonNetwork.offlineMode && TutorialGUI.instance)
		{
			if(TutorialGUI.instance.GetState() == TutorialState.Done)
				_readyToSpawnBuildings = true;
		}
		else if(GameStateMachine.instance.getstate() == GameState.Running && UseCoroutine)
		{
			CheckAndCreateTerrain_UnderPlayer();
		}
		else if(GameStateMachine.instance.getstate() == GameState.Loading && _readyToSpawnBuildings)
		{
			// The origin area and the store area are added to ClearZones before the starting city
			// is built, so isClear keeps lot buildings off them. UseCoroutine is still false at
			// this point, so the city is built within this frame.
			Vector3 position = new Vector3(0,0,0);
			ClearZones.Add(new Rect(-10,-10,20,20));
			SpawnEndBuilding(position);
			SpawnStore(new Rect(-20,-20,10,10));
			if(CreateBuildings)
				SpawnBuildingsOnTerrain(StartingTerrain);
			AllMyTerrain.push(StartingTerrain);
			CheckAndCreateTerrain_UnderPlayer();
			UseCoroutine = true;
			_readyToSpawnBuildings = false;
			GameStateMachine.instance.setstate_running();
		}
		else if(GameStateMachine.instance.getstate() == GameState.Loading && !_readyToSpawnBuildings)
		{
			UseCoroutine = true;
			GameStateMachine.instance.setstate_running();
		}
	}
	
	private void CheckAndCreateTerrain_UnderPlayer()
	{
		// Finds the grid cell under the player; cells are the size of StartingTerrain and aligned
		// to its position. For example, with terrain at x = 0 that is 500 wide and the player at x
		// = -20, floor(-0.04) = -1 gives a cell origin of -500. When Player is unset, the world
		// origin is used instead.
		float terrainPosX = StartingTerrain.transform.position.x;
		float terrainPosZ = StartingTerrain.transform.position.z;
				
		float terrainLengthX = StartingTerrain.terrainData.size.x;
		float terrainLengthZ = StartingTerrain.terrainData.size.z;
		
		Vector3 playerPos = Vector3.zero;
		if(Player)
			playerPos = Player.position;
		
		int xGridPlayerTerrain = Mathf.FloorToInt((playerPos.x - terrainPosX) / terrainLengthX);
		float xPositionGridPlayerTerrain = xGridPlayerTerrain * terrainLengthX + terrainPosX;
		
		int zGridPlayerTerrain = Mathf.FloorToInt((playerPos.z - terrainPosZ) / terrainLengthZ);
		float zPositionGridPlayerTerrain = zGridPlayerTerrain * terrainLengthZ + terrainPosZ;
		
		Vector3 position = new Vector3(xPositionGridPlayerTerrain, StartingTerrain.transform.position.y, zPositionGridPlayerTerrain);
		
		CheckAndCreateAdjacentTerrain(position);
	}
	
	private void CheckAndCreateAdjacentTerrain(Vector3 position)
	{
		float TerrainLengthZ = StartingTerrain.terrainData.size.z;
		float TerrainLengthX = StartingTerrain.terrainData.size.x;
		Vector3 IteratorPosition;
		
		// Visits the eight neighbours of the cell. The centre cell is skipped.
		for(int i = -1; i <= 1; i++)
		{
			for(int j = -1; j <= 1; j++)
			{
				if(i == 0 && j == 0)
				{
					continue;
				}else{
					IteratorPosition = new Vector3(position.x + i*TerrainLengthX, position.y, position.z + j*TerrainLengthZ);
					if(!TerrainExists(IteratorPosition))
						CreateTerrain(IteratorPosition);
				}
			}
		}
	}
	
	private bool TerrainExists(Vector3 pos)
	{
		for(int i = 0; i < AllMyTerrain.length; i++){
			Terrain terrain = AllMyTerrain[i] as Terrain;
			if(!terrain)
			{
				continue;
			}else{
				if(pos == terrain.transform.position){
					return true;
				}
			}
		}
		return false;
	}
	
	private void CreateTerrain(Vector3 position)
	{
		Terrain newTerrain = (Terrain)Instantiate(StartingTerrain, position, Quaternion.identity);
		
		AStar.instance.CreateTileGraph(newTerrain);
		newTerrain.transform.parent = this.transform;
		AllMyTerrain.push(newTerrain);
		
		// City Size (default 9) limits how many tiles get buildings.
		float MaxBuildings = PlayerPrefs.GetFloat("City Size", 9);
		if(!PhotonNetwork.offlineMode)
		{
			ExitGames.Client.Photon.Hashtable customProperties = PhotonNetwork.room.customProperties;
			if(customProperties.ContainsKey("HaveSpawnedBuildings") && true.Equals(customProperties["HaveSpawnedBuildings"]))
			{
				MaxBuildings = 0;
			}
			else
			{
				MaxBuildings = Mathf.Clamp(MaxBuildings, 1, 5);
				// Online, the limit is clamped to 1..5. With a limit of 5, new tiles get buildings
				// while _citySize is 1 to 4. The tile created at 5 sets the room flag and stays
				// empty, and every call after that sees the flag and spawns nothing.
				if(_citySize >= MaxBuildings)
				{
					customProperties.Add("HaveSpawnedBuildings", true);
					PhotonNetwork.room.SetCustomProperties(customProperties);
				}
			}
		}
		if(CreateBuildings)
		{
			if(_citySize < MaxBuildings || MaxBuildings == 25)
			{
				SpawnBuildingsOnTerrain(newTerrain);
				_citySize++;
			}
		}
	}
	
	private void SpawnBuildingsOnTerrain(Terrain terrain)
	{
		float TerrainLengthX = terrain.terrainData.size.x;
		float TerrainLengthZ = terrain.terrainData.size.z;
		
		float xCenterTerrain = terrain.transform.position.x + TerrainLengthX / 2;
		float yCenterTerrain = terrain.transform.position.y + 0.1f;
		Vector3 TerrainCenter = new Vector3(xCenterTerrain, yCenterTerrain, terrain.transform.position.z + TerrainLengthZ / 2);
			
		float radius = Mathf.Min(TerrainLengthX * 0.5f, TerrainLengthZ * 0.5f);
		
		// One building per 1000 square units of tile area, so a 500 x 500 tile gives 250. The lot
		// loops still visit only the lots that exist.
		int NumBuildings = (int)(TerrainLengthX * TerrainLengthZ / 1000);
		if(UseCoroutine)
			StartCoroutine(SpawnBuildingsOnLots_Coroutine(NumBuildings,TerrainCenter,(int)radius));
		else
			SpawnBuildingsOnLots(NumBuildings,TerrainCenter,(int)radius);
		
	}
	
	/// <summary>
	/// Spreads the spawning over frames by waiting three frames after each placed building. Lots
	/// that are skipped, because they lie past the lot count or are not clear, cost no frames.
	/// </summary>
	private IEnumerator SpawnBuildingsOnLots_Coroutine(int NumBuildings, Vector3 TerrainCenter, int radius)
	{
		//Creates Lots
		Array lots = LotCreator.CreateLots(TerrainCenter);
		int StoresToSpawn = 1;
		
		//Iterates through randomly created lots in terrain
		for(int i = 0; i < Mathf.Max(NumBuildings, lots.length); i++)
		{
			if(i >= lots.length)
			{
				continue;
			}
			
			Rect rect = (Rect)lots[i];
			
			if (!isClear(rect))
			{
				continue;
			}
			
			string buildingToSpawn = Buildings[(int)BuildingIndex.Building];
			//Chance to create random special buildings
			if( StoresToSpawn > 0 && rect.width > 10 && rect.height > 10)
			{
				buildingToSpawn = Buildings[(int)BuildingIndex.Store];
				rect.width = rect.height = 10;
				StoresToSpawn--;
			} 
			else if(rect.width > 15 && rect.height > 15 && Random.Range(0,17) == 0)
				buildingToSpawn = Buildings[(int)BuildingIndex.Jump];
			else if(Random.Range(0,15) == 0)
				buildingToSpawn = Buildings[(int)BuildingIndex.Swarm];
				
			SpawnManager.instance.SpawnBuilding(buildingToSpawn, rect);

			yield return null;
			yield return null;
			yield return null;
			
		}
	}
	
	private void SpawnBuildingsOnLots(int NumBuildings, Vector3 TerrainCenter, int radius)
	{
		//Creates Lots
		Array lots = LotCreator.CreateLots(TerrainCenter);
		int StoresToSpawn = 2;
		
		//Iterates through randomly created lots in terrain
		for(int i = 0; i < Mathf.Max(NumBuildings, lots.length); i++)
		{
			if(i >= lots.length)
			{
				continue;
			}
			
			Rect rect = (Rect)lots[i];
			
			if (!isClear(rect))
			{
				continue;
			}
			
			string buildingToSpawn = Buildings[(int)BuildingIndex.Building];
			//Chance to create random special buildings
			if( StoresToSpawn > 0 && rect.width > 10 && rect.height > 10 && Random.Range(0,4) == 0)
			{
				buildingToSpawn = Buildings[(int)BuildingIndex.Store];
				rect.width = rect.height = 10;
				StoresToSpawn--;
			} 
			else if(rect.width > 15 && rect.height > 15 && Random.Range(0,18) == 0)
				buildingToSpawn = Buildings[(int)BuildingIndex.Jump];
			else if(Random.Range(0,15) == 0)
				buildingToSpawn = Buildings[(int)BuildingIndex.Swarm];
				
			SpawnManager.instance.SpawnBuilding(buildingToSpawn, rect);
		}
	}
	
	private void SpawnEndBuilding(Vector3 TerrainCenter)
	{
		// Tries up to 50 random 50 x 50 rects offset from TerrainCenter. If none is clear, the
		// last rect tried is used anyway. Its clear zone then grows by 10 toward +x and +z only.
		int numAttempts = 50;
		Rect rect = new Rect();
		for(int i = 0; i < numAttempts; i++)
		{
			rect = new Rect(TerrainCenter.x + Randomizer.RadiusWithDeadzone(150, 90), TerrainCenter.z + Randomizer.RadiusWithDeadzone(150, 90), 50, 50);
			if(isClear(rect))
			{
				break;
			}
		}
		GameObject newBuilding = SpawnManager.instance.SpawnBuilding(Buildings[(int)BuildingIndex.End], rect);
		rect.width += 10;
		rect.height += 10;
		if(SpawnShark)
		{
			Vector3 pos = new Vector3(rect.x, 15, rect.y);
			int distance = 50;
			Vector3 targetpos = pos + new Vector3(distance, 0, distance);
			
			// The shark is placed at whichever is farther from the origin: the building's corner,
			// or that corner moved 50 along +x and +z. For example, (100, 15, -120) has squared
			// length 24625 and (150, 15, -70) has 27625, so the second is used.
			if(pos.sqrMagnitude < targetpos.sqrMagnitude)
				pos = targetpos;
			EnemySpawner.instance.SpawnThisEnemy(newBuilding.transform, pos, new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Shark, 5));
		}
		ClearZones.Add(rect);
	}
	
	private void SpawnStore(Rect Location)
	{
		SpawnManager.instance.SpawnBuilding(Buildings[(int)BuildingIndex.Store], Location);
		Location.width += 10;
		Location.height += 10;
		ClearZones.Add(Location);
	}
	
	private bool isClear(Rect rect)
	{
		for(int i = 0; i < ClearZones.length; i++)
		{
			Rect arect = (Rect)ClearZones[i];
			if (RectIntersect(rect, arect))
			{
				return false;
			}
		}
		return true;
	}
	
	private bool RectIntersect(Rect rect1, Rect rect2)
	{
		// Edges that only touch count as intersecting. For x ranges 0..10 and 10..20, both strict
		// < tests fail, so true is returned.
		if(rect1.x + rect1.width < rect2.x
		|| rect2.x + rect2.width < rect1.x
		|| rect1.y + rect1.height < rect2.y
		|| rect2.y + rect2.height < rect1.y)
			return false;
		return true;
	}
}
