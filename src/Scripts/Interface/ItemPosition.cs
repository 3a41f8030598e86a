/*
 * Records where an item sits: its origin, an index within it, and optionally the store holding it.
 */
using UnityEngine;

[System.Serializable]
public class ItemPosition 
{
	public ItemOrigin Origin;
	public int Index;
	public StoreBuilding Store;
	
	public ItemPosition(ItemOrigin o, int index)
	{
		Origin = o;
		Index = index;
		Store = null;
	}
	
	public ItemPosition(ItemOrigin o, int index, StoreBuilding s)
	{
		Origin = o;
		Index = index;
		Store = s;
	}
}
