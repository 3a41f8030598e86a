using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
[SerializeAll]
public class AchievementManager : MonoBehaviour {
	public List<Achievement> Achievements;
	[DoNotSerialize] public string[] AchievementNames;
	[DoNotSerialize] public string[] AchievementDescriptions;
	[DoNotSerialize] public Texture2D[] AchievementIcons;
	
	[NonSerialized] [DoNotSerialize] public static AchievementManager instance;
	
	public void OnApplicationQuit(){
		instance = null;
	}
	
	public void Awake(){
		// Only the first manager survives scene loads. Any later copy destroys its own GameObject
		// in Awake, before its Start can run.
		if(instance) DestroyImmediate(gameObject);
		else{
		DontDestroyOnLoad(gameObject);
		instance = (AchievementManager) FindObjectOfType(typeof(AchievementManager));	
		}	
	}
	
	[DoNotSerialize] private StatsAndAchievements _steamStatsAndAchievements;

	public void Start(){
		if(!instance) instance = this;
		
		// LoadedAchievements is null when no save exists or loading failed. ExpandAchievementList
		// below then builds a fresh list. This needs AchievementSaveManager's Awake to have run
		// first.
		Achievements = AchievementSaveManager.instance.LoadedAchievements;
		ExpandAchievementList();
	
		// Store the steam stats and achievements to callback when we want to save something to steam
        _steamStatsAndAchievements = SteamManager.StatsAndAchievements;
	}
	
	public void Update(){
		if (StatsAndAchievements.TimeToLoadAchievements){
			StatsAndAchievements.TimeToLoadAchievements = false;
			this.LoadAchievementProgressFromSteam();
		}
	}
	
	// Sets achievements that are already won in Steam, but may not be locally.
	// Achievements that have been won locally are then pushed to Steam.
	public void LoadAchievementProgressFromSteam(){
		foreach(Achievement achievement in Achievements){
			bool state = achievement.achieved;
			// The out parameter overwrites state with Steam's value. The lookup key is the enum
			// member's name.
			Steamworks.SteamUserStats.GetAchievement(achievement.index.ToString(), out state);
			
			// Mark that we've achieved something through this function
			if (state && !achievement.achieved){
				// Achieve also saves locally and shows the toast, not just the flag.
				Achieve(achievement.index);
			}else if (achievement.achieved && !state){
				// Push to steam.
				TrySteamAchievement(achievement.index);
			}
			
		}
	}
	
	public static bool IsHidden(AchievementIndex index){
		switch(index){
			case AchievementIndex.JumpingTheShark:
			case AchievementIndex.SCRED:
			case AchievementIndex.HumbleBeginnings:
				return true;
		}
		return false;
	}
	
	public void SaveAchievements(){
		// Try to access Achievement Save Manager
		AchievementSaveManager.instance.SaveAchievements();
	}
	
	public void Achieve(AchievementIndex achievementIndex){
		// The list is indexed by the enum's integer value, so position i must hold the achievement
		// for value i.
		if (!Achievements[(int)achievementIndex].achieved){
			// Won achievement, save new infos
			Achievements[(int)achievementIndex].achieved = true;
			SaveAchievements();
			TrySteamAchievement(achievementIndex);
			AchievementToast(achievementIndex);
		}
	}
	
	// Try to update steam
	private void TrySteamAchievement(AchievementIndex achievementIndex){
        if (!_steamStatsAndAchievements)
            return;

        _steamStatsAndAchievements.UnlockAchievement(achievementIndex.ToString());
	}
	
	private void AchievementToast(AchievementIndex achievementIndex){
		Debug.Log("Achieved " + achievementIndex);
		
		if (PrefabContainer.instance) SoundManager.Play(PrefabContainer.instance.getAchievementUnlockedSound());
		
		// AchievementNames is indexed by the enum value as well.
		if (FloatingTextManager.instance) FloatingTextManager.instance.SpawnNotificationText("Achievement Unlocked: " + AchievementNames[(int)achievementIndex]);
	}

	private void PrintAchievements(){
		foreach(Achievement achievement in Achievements){
			Debug.Log(achievement.index + " == " + achievement.achieved);
		}
	}
	
	public void ExpandAchievementList(){
		if (!instance) {
			Debug.Log("adding instance now...");
			instance = this;
		}
		
		Array values = Enum.GetValues(typeof(AchievementIndex));
		
		if(Achievements == null){
			Achievements = new List<Achievement>();
		}
		
		if (Achievements.Count < values.Length) {
			// We've added Achievements since their last save
			for (int i = Achievements.Count; i < values.Length; i ++) Achievements.Add(new Achievement((AchievementIndex)i));
			SaveAchievements();
		}
	}
}
