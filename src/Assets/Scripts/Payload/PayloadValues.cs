/*
 * Holds the settings of one payload: its names, its damage, speed and memory numbers, its
 * projectile, sound and icon kinds, and a table of affixes. The constructor sets each number to 1
 * and gives five "Debug" names.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable()]
public class PayloadValues{
	public PayloadValues(){
		names = new string[]{"Debug", "Debug", "Debug", "Debug", "Debug"};
		baseDamage = 1f;
		damageScale = 1f;
		variation = 1f;
		speedRatio = 1f;
		ramConsumed = 1f;
		projectileType = PayloadIndex.Laser;
		soundIndex = LaserSoundIndex.Laser;
		icon = IconIndex.Laser;
		specialProperties = string.Empty;
		affixes = new Hashtable();
	}
	
	public string[] names;
	
	public float baseDamage;
	public float damageScale;
	public float variation;
	public float speedRatio;
	public float ramConsumed;
	public PayloadIndex projectileType;
	public LaserSoundIndex soundIndex;
	public IconIndex icon;
	public string specialProperties;
	
	public Hashtable affixes;
}
