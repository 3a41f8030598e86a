/*
 * Counts hacked buildings against the number of child objects under this one, and grants an
 * achievement when none are left. A static instance is set in Awake and cleared on quit so other
 * scripts can reach it.
 */
using UnityEngine;

[System.Serializable]
public class BuildingStatistics : MonoBehaviour {
	
	[System.NonSerialized] public static BuildingStatistics instance;
	
	int _hackedBuildingCount;
	bool _haveSeenBuildings;
	
	public virtual void OnApplicationQuit () {
		instance = null;
	}
	
	void Awake () {
		instance = this;
		
		if(instance == null)
			Debug.Log("Could not locate a BuildingStatistics object. \n" + "You have to have exactly" + 
			" one BuildingStatistics in the scene.");
	}

	public virtual int GetTotalBuildings () {
		return transform.childCount;
	}
	
	public virtual void IncrementHackedBuildings () {
		_hackedBuildingCount++;
		
		// For example, with 5 children the fifth call leaves 0 remaining and grants the
		// achievement; later calls push the count below zero, so it does not fire again while the
		// child count stays the same.
		if(GetBuildingsRemaining() == 0 && GetTotalBuildings() > 0)
			AchievementManager.instance.Achieve(AchievementIndex.TotalDominance);
	}
	
	public virtual int GetBuildingsRemaining () {
		return GetTotalBuildings() - _hackedBuildingCount;
	}
}
