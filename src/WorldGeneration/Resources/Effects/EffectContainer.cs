/*
 * Holds the scene's effect prefab names in three arrays and hands them out by index through a
 * static instance.
 */
using UnityEngine;

[System.Serializable]
public class EffectContainer : MonoBehaviour
{
	public static EffectContainer instance;
	
	public string[] EffectProjectiles;
	public string[] EffectParticles;
	public string[] EffectHelpers;

	public virtual void Awake()
	{
		// Assigns the first EffectContainer found in the scene, whichever object runs Awake.
		instance = FindObjectOfType(typeof(EffectContainer)) as EffectContainer;
		if (instance == null)
			Debug.Log("Could not locate a EffectContainer object.\n" + "You must have exactly one EffectContainer in the scene.");
	}
	
	public virtual void OnApplicationQuit()
	{
		// release reference on exit
		instance = null;
	}
	
	public virtual string getEffectProjectile(int index)
	{
		// An index at or past the end is logged and falls back to entry 0. For example, index 5 on
		// a 3-entry array returns entry 0.
		if (EffectProjectiles.Length <= index)
		{
			Debug.Log("EffectProjectiles index " + index + " out of range!");
			return EffectProjectiles[0];
		}
		return EffectProjectiles[index];
	}
	
	public virtual string getEffectParticle(int index)
	{
		if (EffectParticles.Length <= index)
		{
			Debug.Log("EffectParticles index " + index + " out of range!");
			return EffectParticles[0];
		}
		return EffectParticles[index];
	}
	
	public virtual string getEffectHelper(int index)
	{
		if (EffectHelpers.Length <= index)
		{
			Debug.Log("EffectHelpers index " + index + " out of range!");
			return EffectHelpers[0];
		}
		return EffectHelpers[index];
	}
}
