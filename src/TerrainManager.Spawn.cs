public partial class TerrainManager
{
	private void SpawnPlayer() { throw new System.NotImplementedException("Start issue"); }
}
