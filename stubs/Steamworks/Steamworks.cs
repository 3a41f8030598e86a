// Stands in for Steamworks.NET (SteamUserStats) and its SteamManager / StatsAndAchievements scripts: a Steam account on which nothing is achieved until unlocked here.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = StatsAndAchievements.Unlocked.Contains(name);
			return true;
		}
	}
}

public static class SteamManager
{
	static StatsAndAchievements statsAndAchievements;

	public static StatsAndAchievements StatsAndAchievements
	{
		get
		{
			if (!statsAndAchievements)
			{
				GameObject go = new GameObject("SteamManager");
				Object.DontDestroyOnLoad(go);
				statsAndAchievements = go.AddComponent<StatsAndAchievements>();
			}
			return statsAndAchievements;
		}
	}
}

public class StatsAndAchievements : MonoBehaviour
{
	public static readonly List<string> Unlocked = new List<string>();
	public static bool TimeToLoadAchievements;

	public void Awake()
	{
		TimeToLoadAchievements = true;
	}

	public void UnlockAchievement(string id)
	{
		if (!Unlocked.Contains(id)) Unlocked.Add(id);
	}
}
