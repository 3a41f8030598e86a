/*
 * Resolves Photon view IDs to transforms, game objects and components, and transforms back to IDs.
 * Every lookup returns null for -1, for an ID with no view, or for a missing component. GetViewID
 * returns -1 for a null transform or one without a PhotonView, matching that convention.
 */
using UnityEngine;

/*
	Provides some helper functions for objects that need to get references to
	other objects by their PhotonViewID.
*/

public static class PhotonViewHelper  
{

	public static Transform GetPlayer(int playerViewID)
	{
		if (playerViewID == -1)
			return null;
		return GetTransform(playerViewID);
	}
	
	public static Component GetInventory(int playerViewID)
	{
		if (playerViewID == -1)
			return null;
		return GetComponentOnViewID(playerViewID,typeof(InventoryControl));
	}

	public static Transform GetTransform(int transformViewID)
	{
		if (transformViewID == -1)
			return null;
		
		var view = PhotonView.Find(transformViewID);
		if (!view)
			return null;
		
		return view.transform;
	}
	
	public static GameObject GetGameObject(int gameObjectViewID)
	{
		if (gameObjectViewID == -1)
			return null;
			
		var view = PhotonView.Find(gameObjectViewID);
		if (!view)
			return null;
			
		return view.gameObject;
	}
	
	public static Component GetBuildingManager(int targetBuildingViewID)
	{
		if (targetBuildingViewID == -1)
			return null;
		return GetComponentOnViewID(targetBuildingViewID,typeof(BuildingManager));
	}
	
	public static Component GetComponentOnViewID(int transformViewID, System.Type componentClass)
	{
		if (transformViewID == -1)
			return null;
		var transformWithComponent = GetTransform(transformViewID);
		// GetComponent is called only when the transform was found; otherwise the result is null.
		return transformWithComponent ? transformWithComponent.GetComponent(componentClass) : null;
	}
	
	public static int GetViewID(Transform thing)
	{
		if (!thing)
			return -1;
		
		// A transform without a PhotonView yields -1, the same marker the lookups treat as no
		// object.
		var photonView = thing.GetComponent(typeof(PhotonView)) as PhotonView;
		if (!photonView)
			return -1;
		
		return photonView.viewID;
	}
}
