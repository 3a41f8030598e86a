using UnityEngine;

[System.Serializable]
public class EnemySpawner : Photon.MonoBehaviour
{
	public enum EnemyIndex
	{
		Shark
	}

	public class EnemySpawn
	{
		public EnemySpawn(EnemyIndex enemy, int value) { throw new System.NotImplementedException("Enemies issue"); }
	}

	[System.NonSerialized]
	public static EnemySpawner instance;

	public static int GetEnemyHP(int lootLevel, float multiplier) { throw new System.NotImplementedException("Enemies issue"); }
	public static int GetEnemyDamage(int lootLevel) { throw new System.NotImplementedException("Enemies issue"); }

	public void SpawnThisEnemy(Transform originator, Vector3 position, EnemySpawn spawn) { throw new System.NotImplementedException("Enemies issue"); }
	public UnityScript.Lang.Array SpawnEnemyWave(Transform building, UnityScript.Lang.Array spawnPositions, BuildingManager.BuildingType buildingType, Transform hacker) { throw new System.NotImplementedException("Enemies issue"); }

	[RPC]
	public void WakeEnemyAfterDelay(int viewID, float delay, PhotonMessageInfo info) { throw new System.NotImplementedException("Enemies issue"); }
}
