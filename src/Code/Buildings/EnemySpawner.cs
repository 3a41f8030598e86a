/*
 * SpawnEnemyWave draws random enemies and pays their costs out of a budget set by the building's
 * loot level. It spawns each one through SpawnThisEnemy, which network-spawns the prefab named
 * after the enum value, records the building as its Originator and plays a sound, and then aggroes
 * each enemy on the hacker. The static helpers scale HP and damage by loot level, and the
 * WakeEnemyAfterDelay RPC activates an enemy by view ID after a wait.
 */
using System.Collections;
using UnityEngine;

// Spawns the enemies by their EnemyIndex names: a hacked building's waves and the End building's shark.
[System.Serializable]
public class EnemySpawner : Photon.MonoBehaviour
{
	/// <summary>
	/// Each name is passed through ToString as the prefab to spawn, so renaming a value breaks
	/// spawning.
	/// </summary>
	public enum EnemyIndex
	{
		Spider,
		Gunner,
		Shielder,
		Shark
	}

	// An enemy and its cost out of a wave's budget.
	public class EnemySpawn
	{
		public EnemyIndex Enemy;
		public int Value;

		public EnemySpawn(EnemyIndex enemy, int value)
		{
			Enemy = enemy;
			Value = value;
		}
	}

	[System.NonSerialized]
	public static EnemySpawner instance;

	public virtual void Awake()
	{
		instance = this;
	}

	public static int GetEnemyHP(int lootLevel, float multiplier)
	{
		float scale = DifficultyManager.instance.GetHPScale();
		// For example, loot level 4, multiplier 1.5 and scale 1 give (20 + 20) × 1.5 = 60 HP, and
		// the floor keeps the result at 1 or more.
		return Mathf.Max(1, Mathf.RoundToInt((20 + 5 * lootLevel) * multiplier * scale));
	}

	public static int GetEnemyDamage(int lootLevel)
	{
		return Mathf.Max(1, (int)(2 + lootLevel * 0.1f));
	}

	public GameObject SpawnThisEnemy(Transform originator, Vector3 position, EnemySpawn spawn)
	{
		GameObject enemy = SpawnManager.NetworkSpawnScene(spawn.Enemy.ToString(), position, Quaternion.identity);
		((EnemyAI)enemy.GetComponent(typeof(EnemyAI))).Originator = originator;
		SoundManager.PlayClipAtPoint(PrefabContainer.instance.getEnemySpawnSound(), position);
		return enemy;
	}

	// A swarm sends spiders only; the others mix spiders, gunners and shielders. The wave grows with the loot level.
	public UnityScript.Lang.Array SpawnEnemyWave(Transform building, UnityScript.Lang.Array spawnPositions, BuildingManager.BuildingType buildingType, Transform hacker)
	{
		UnityScript.Lang.Array spawned = new UnityScript.Lang.Array();
		EnemySpawn[] choices = buildingType == BuildingManager.BuildingType.Swarm
			? new EnemySpawn[] { new EnemySpawn(EnemyIndex.Spider, 1) }
			: new EnemySpawn[] { new EnemySpawn(EnemyIndex.Spider, 1), new EnemySpawn(EnemyIndex.Gunner, 2), new EnemySpawn(EnemyIndex.Shielder, 2) };
		int level = ((BuildingManager)building.GetComponent(typeof(BuildingManager))).getLootLevel();
		// Integer division means loot level 45 gives 2 + 2 = 4, and the budget is capped at 10
		// from level 160; the last pick may overspend, so a budget of 1 can still buy a gunner
		// that costs 2.
		for (int budget = Mathf.Min(2 + level / 20, 10); budget > 0; )
		{
			EnemySpawn spawn = choices[Random.Range(0, choices.Length)];
			budget -= spawn.Value;
			Vector2 offset = Random.insideUnitCircle;
			Vector3 position = (Vector3)spawnPositions[Random.Range(0, spawnPositions.length)] + new Vector3(offset.x, 1, offset.y);
			GameObject enemy = SpawnThisEnemy(building, position, spawn);
			EnemyAI ai = (EnemyAI)enemy.GetComponent(typeof(EnemyAI));
			ai.target = hacker;
			ai.SetState(EnemyAI.EnemyState.Aggroed);
			spawned.Add(enemy);
		}
		return spawned;
	}

	[RPC]
	public void WakeEnemyAfterDelay(int viewID, float delay, PhotonMessageInfo info)
	{
		StartCoroutine(Wake(viewID, delay));
	}

	IEnumerator Wake(int viewID, float delay)
	{
		yield return new WaitForSeconds(delay);
		GameObject enemy = PhotonViewHelper.GetGameObject(viewID);
		if (enemy)
			enemy.active = true;
	}
}
