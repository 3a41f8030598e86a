// Stands in for Photon PUN's PhotonNetwork, with the Photon cloud (regions, lobby, rooms) kept in this process.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PeerState { PeerCreated, Disconnected, JoinedLobby, Joined }

public enum CloudServerRegion { EU, US, Asia, Japan }

public static class PingCloudRegions
{
	public static CloudServerRegion closestRegion = CloudServerRegion.EU;
}

public static class PhotonNetwork
{
	static readonly Dictionary<CloudServerRegion, List<Room>> cloud = new Dictionary<CloudServerRegion, List<Room>>();
	static CloudServerRegion region = PingCloudRegions.closestRegion;
	static bool offline;
	static Room currentRoom;
	static List<Room> lobby = new List<Room>();

	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	public static PeerState connectionStateDetailed { get; private set; }
	public static bool isMessageQueueRunning = true;

	public static void Reset()
	{
		cloud.Clear();
		PingCloudRegions.closestRegion = region = CloudServerRegion.EU;
		offline = false;
		currentRoom = null;
		lobby = new List<Room>();
		player = new PhotonPlayer();
		connectionStateDetailed = PeerState.PeerCreated;
		isMessageQueueRunning = true;
		PhotonView.views.Clear();
		PhotonView.lastViewID = 0;
	}

	static bool InRoom => offline || currentRoom != null;

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value && connectionStateDetailed != PeerState.Disconnected && connectionStateDetailed != PeerState.PeerCreated)
				Debug.LogError("Can't start OFFLINE mode while connected!");
			else
				offline = value;
		}
	}

	public static Room room => currentRoom;
	/// <summary>
	/// In a room this stub always reports the master client, as it holds only the local player; PUN
	/// reports true only for the one player who is master.
	/// </summary>
	public static bool isMasterClient => InRoom;
	public static PhotonPlayer[] playerList => InRoom ? new[] { player } : new PhotonPlayer[0];

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	/// <summary>
	/// This stub always returns 0, where PUN returns the measured round-trip time.
	/// </summary>
	public static int GetPing() { return 0; }

	public static void RefreshCloudServerRating()
	{
		// Every region of the in-process cloud answers at once: the closest region stays as it is.
	}

	public static void OverrideBestCloudServer(CloudServerRegion newRegion) { region = newRegion; }

	/// <summary>
	/// Connects and joins the lobby within the call, sending both callbacks at once, where PUN
	/// connects asynchronously and sends them in later frames after the server answers; the game
	/// version is ignored here, though PUN uses it to keep clients of different versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionStateDetailed != PeerState.Disconnected && connectionStateDetailed != PeerState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed: already connected.");
			return false;
		}
		offline = false;
		if (!cloud.TryGetValue(region, out lobby)) cloud[region] = lobby = new List<Room>();
		connectionStateDetailed = PeerState.JoinedLobby;
		Send("OnConnectedToPhoton");
		Send("OnJoinedLobby");
		return true;
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false;
			currentRoom = null;
			Send("OnDisconnectedFromPhoton");
			return;
		}
		if (connectionStateDetailed == PeerState.Disconnected || connectionStateDetailed == PeerState.PeerCreated) return;
		bool wasInRoom = currentRoom != null;
		LeaveCurrentRoom();
		connectionStateDetailed = PeerState.Disconnected;
		if (wasInRoom) Send("OnLeftRoom");
		Send("OnDisconnectedFromPhoton");
	}

	// The cloud here holds the local player alone: a room it created stays listed for the run when it leaves, so it can be seen;
	// empty, it is gone as in PUN: joining it fails as for a missing room and creating it makes it anew.
	static void LeaveCurrentRoom()
	{
		if (currentRoom != null) currentRoom.playerCount--;
		currentRoom = null;
	}

	public static RoomInfo[] GetRoomList()
	{
		if (connectionStateDetailed != PeerState.JoinedLobby) return new RoomInfo[0];
		return lobby.Where(r => r.visible).Select(r => r.ListedInfo()).ToArray();
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!offline && connectionStateDetailed != PeerState.JoinedLobby)
		{
			Debug.LogError("CreateRoom failed: the client is not in the lobby.");
			return false;
		}
		if (!offline && lobby.Any(r => r.name == roomName && r.playerCount > 0))
		{
			Send("OnPhotonCreateRoomFailed");
			return false;
		}
		Room r = new Room(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
		if (!offline) { lobby.RemoveAll(x => x.name == roomName); lobby.Add(r); }
		Enter(r);
		Send("OnCreatedRoom");
		Send("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (offline)
		{
			Enter(new Room(roomName, true, true, 1, null, null));
			Send("OnJoinedRoom");
			return true;
		}
		if (connectionStateDetailed != PeerState.JoinedLobby)
		{
			Debug.LogError("JoinRoom failed: the client is not in the lobby.");
			return false;
		}
		Room r = lobby.FirstOrDefault(x => x.name == roomName);
		if (r == null || r.playerCount == 0 || !r.open || r.playerCount >= r.maxPlayers)
		{
			Send("OnPhotonJoinRoomFailed");
			return false;
		}
		Enter(r);
		Send("OnJoinedRoom");
		return true;
	}

	static void Enter(Room r)
	{
		r.playerCount++;
		currentRoom = r;
		if (!offline) connectionStateDetailed = PeerState.Joined;
	}

	internal static bool CanSendRPC(string methodName)
	{
		if (InRoom) return true;
		Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped: " + methodName);
		return false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		// The group is ignored here, where PUN uses it for interest groups.
		return Spawn(prefabName, position, rotation, player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!isMasterClient)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient.");
			return null;
		}
		// The instantiation data is dropped here, where PUN hands it to the new views as their
		// instantiationData.
		return Spawn(prefabName, position, rotation, 0);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		if (!InRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (!prefab)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		Component[] templates = prefab.GetComponentsInChildren(typeof(PhotonView), true);
		foreach (Component c in templates) ((PhotonView)c).ownerId = ownerId; // as in PUN, the owner is known in Awake
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (Component c in templates) ((PhotonView)c).ownerId = 0;
		foreach (Component c in go.GetComponentsInChildren(typeof(PhotonView), true))
		{
			PhotonView v = (PhotonView)c;
			// View IDs come from one counter here, where PUN gives each player its own range of
			// IDs derived from its actor number.
			v.viewID = ++PhotonView.lastViewID;
			v.ownerId = ownerId;
		}
		return go;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView) Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (!targetGo) return;
		foreach (Component c in targetGo.GetComponentsInChildren(typeof(PhotonView), true))
			((PhotonView)c).viewID = 0;
		UnityEngine.Object.Destroy(targetGo);
	}

	static void Send(string message)
	{
		foreach (GameObject go in EngineLoop.LiveObjects) go.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
	}
}

public class PhotonPlayer
{
	public string name = "";
	public readonly int ID = 1;
	public readonly Hashtable customProperties = new Hashtable();

	public bool isLocal => ReferenceEquals(this, PhotonNetwork.player);
	public bool isMasterClient => isLocal && PhotonNetwork.isMasterClient;

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Room.Merge(customProperties, propertiesToSet);
	}
}

public class RoomInfo
{
	public string name { get; }
	public int playerCount { get; internal set; }
	public int maxPlayers { get; }
	public bool open { get; }
	public bool visible { get; }
	public Hashtable customProperties { get; } = new Hashtable();

	internal RoomInfo(string name, bool visible, bool open, int maxPlayers)
	{
		this.name = name;
		this.visible = visible;
		this.open = open;
		this.maxPlayers = maxPlayers;
	}
}

public class Room : RoomInfo
{
	readonly string[] propsListedInLobby;

	internal Room(string name, bool visible, bool open, int maxPlayers, Hashtable props, string[] propsListedInLobby) : base(name, visible, open, maxPlayers)
	{
		this.propsListedInLobby = propsListedInLobby ?? new string[0];
		Merge(customProperties, props);
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Merge(customProperties, propertiesToSet);
	}

	internal RoomInfo ListedInfo()
	{
		RoomInfo info = new RoomInfo(name, visible, open, maxPlayers) { playerCount = playerCount };
		foreach (string key in propsListedInLobby)
			if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
		return info;
	}

	internal static void Merge(Hashtable target, Hashtable changes)
	{
		if (changes == null) return;
		foreach (object key in new System.Collections.ArrayList(changes.Keys))
			if (changes[key] == null) target.Remove(key);
			else target[key] = changes[key];
	}
}
