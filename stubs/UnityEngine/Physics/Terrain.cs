// Stand-in for UnityEngine.Terrain and TerrainData: a flat tile whose corner is the transform position.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public class TerrainData : Object
	{
		public Vector3 size = new Vector3(500f, 600f, 500f);
	}
}
