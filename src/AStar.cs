using UnityEngine;
[System.Serializable]
public class AStar : MonoBehaviour
{
	[System.NonSerialized]
	public static AStar instance;
	void Awake() { instance = this; }
	public void CreateTileGraph(Terrain terrain) { }
	public void MakeWalkable(Bounds bounds) { }
	public void MakeUnwalkable(Bounds bounds) { }
}
