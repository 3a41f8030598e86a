/*
 * Puts objects into the scene in several ways: plain Instantiate, a Resources path, an object
 * pool, a per-player Photon instantiate, or a Photon scene object owned by the room. A static
 * instance, set in Awake, exposes SpawnBuilding, which the terrain code calls to place each
 * building.
 */
using UnityEngine;
using Photon;

[System.Serializable]
public class SpawnManager : Photon.MonoBehaviour {
	
	[System.NonSerialized]
	public static SpawnManager instance = null;
	
	public virtual void OnApplicationQuit()
	{
		instance = null;
	}
	
	public virtual void Awake(){
		// Finds whichever SpawnManager is in the scene. If there is none, instance stays null and
		// only a log line is written.
		instance = (SpawnManager)FindObjectOfType(typeof(SpawnManager));
		if(instance == null) Debug.Log ("Could not locate a SpawnManager object. \n" + "You must have exactly one SpawnManager in the scene.");
	}
	
	public static GameObject LocalSpawnPool(GameObject ToSpawn, Vector3 pos, Quaternion rot) {
		
		
		// CreatePool runs on every call, so the pool for this prefab is prepared before Spawn
		// draws from it.
		ObjectPool.CreatePool(ToSpawn.transform);
		return ObjectPool.Spawn(ToSpawn.transform, pos, rot).gameObject;
	}
	
	public static GameObject LocalSpawn(GameObject ToSpawn, Vector3 pos, Quaternion rot) {
		return (GameObject)Instantiate(ToSpawn, pos, rot);
	}
	
	public static GameObject LocalSpawn(string ToSpawn, Vector3 pos, Quaternion rot) {
		return LocalSpawn((GameObject)Resources.Load(ToSpawn, typeof(GameObject)), pos, rot);
	}

	public static GameObject NetworkSpawn(string ToSpawn, Vector3 pos, Quaternion rot)
	{
		return PhotonNetwork.Instantiate(ToSpawn, pos, rot, 0);
	}
	
	//spawning for the terrain
	public static GameObject NetworkSpawnScene(string ToSpawn, Vector3 pos, Quaternion rot)
	{
		return PhotonNetwork.InstantiateSceneObject(ToSpawn, pos, rot, 0, null);
	}

	public virtual GameObject SpawnBuilding(string ToSpawn, Rect rect)
	{
		// Places the building at the lot's centre, just above the ground. For example, rect
		// (-20,-20,10,10) gives (-15, 0.01, -15); BuildingManager then shapes the geometry to the
		// full rect.
		Vector3 pos = new Vector3(rect.center.x,0.01f,rect.center.y);
		GameObject newBuilding = NetworkSpawnScene (ToSpawn, pos, Quaternion.identity);
		((BuildingManager)newBuilding.GetComponent(typeof(BuildingManager))).CreateRectBuildingGeometry(rect);
		return newBuilding;
	}
}
