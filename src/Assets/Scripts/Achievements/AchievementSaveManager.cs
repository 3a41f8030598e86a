using UnityEngine;
using System.IO;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

[Serializable] public class AchievementSaveManager : MonoBehaviour {
	// This class is specifically for saving and loading achievements, since
	// they are an independant piece of information from the player and
	// shouldn't be deleted alongside that data.
	
	[NonSerialized] public static AchievementSaveManager instance;
	
	// List of achievements loaded from save, will be populated into the main
	// achievement system on start
	public List<Achievement> LoadedAchievements;
	
	public void OnApplicationQuit(){
		instance = null;
	}
	
	public void Awake(){
		if(instance) {
			DestroyImmediate(gameObject);
		}else{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		
		// Loads in Awake so LoadedAchievements is filled before AchievementManager.Start reads it.
		LoadAchievements();
	}
	
    public void SaveAchievements() {
		if (!AchievementManager.instance) {
			Debug.Log("Error, can't find achievementmanager to save.");
			return;
		}
		
		List<Achievement> achievements = AchievementManager.instance.Achievements;
		
		// An empty list is not written, so an existing save is never replaced by nothing.
		if(achievements.Count == 0) {
            Debug.Log("Error, can't find achievements to save.");
            return;
		}

        var bf = new BinaryFormatter();
        var ms = new MemoryStream();
        bf.Serialize(ms, achievements);
        string serializedData = System.Convert.ToBase64String(ms.GetBuffer());

        PlayerPrefs.SetString("Achievements", serializedData);
		PlayerPrefs.Save();
    }
	
	// Loads the serialized achievements from PlayerPrefs into LoadedAchievements.
	// LoadedAchievements stays null if there was an error with loading the achievements.
	private void LoadAchievements(){
		string serializedData = PlayerPrefs.GetString("Achievements", string.Empty);
		
		if(!string.IsNullOrEmpty(serializedData)){
			try{
				var bf = new BinaryFormatter();
				// The binder limits which types the save can turn into. Any other type aborts the
				// load.
				bf.Binder = new AchievementBinder();
				var ms = new MemoryStream(System.Convert.FromBase64String(serializedData));
				LoadedAchievements = bf.Deserialize(ms) as List<Achievement>;
			}catch(Exception){
				Debug.Log("There was some error loading achievements, so we're not going to load any at all.");
			}						
		}
	}
	
	// Only lets the achievement list and the game's own types it is made of be read back from the save.
	private sealed class AchievementBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName){
			Type achievementListType = typeof(List<Achievement>);
			if (typeName == achievementListType.FullName) return achievementListType;
			
			// Only types from the game's own assembly resolve. The assemblyName argument is
			// ignored.
			Type type = typeof(Achievement).Assembly.GetType(typeName);
			// Types are reached through fields. For example, List<Achievement> has an
			// Achievement[] field, Achievement is that array's element, and field types of
			// Achievement follow.
			if (type != null && IsPartOf(type, achievementListType, new HashSet<Type>())) return type;
			
			throw new SerializationException("Unexpected type in saved achievements: " + typeName);
		}
		
		private static bool IsPartOf(Type type, Type declared, HashSet<Type> visited){
			if (declared == type) return true;
			if (declared.IsArray) return IsPartOf(type, declared.GetElementType(), visited);
			// The visited set stops self-referencing types from recursing forever.
			if (!visited.Add(declared)) return false;
			foreach (FieldInfo field in declared.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)){
				if (IsPartOf(type, field.FieldType, visited)) return true;
			}
			return false;
		}
	}
	
	private void ExpandAchievementList(){
		AchievementManager.instance.ExpandAchievementList();
	}
	
	public void Main(){	
		instance = (AchievementSaveManager) FindObjectOfType(typeof(AchievementSaveManager));
		if (instance == null) Debug.Log("Could not locate a AchievementSaveManager object. \n" + 
		                "You must have exactly one AchievementSaveManager in the scene.");	
	}
}
