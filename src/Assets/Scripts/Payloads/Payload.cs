/*
 * Holds the data for a fired payload: projectile type, icon, damage range, RAM cost, sound,
 * affixes, cooldown ratio and level. The constructor fills the name, damage and RAM from the
 * rarity. Subclasses reach it through the parameterless constructor, so each subclass shown starts
 * from the Common roll and overwrites it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable][SerializeAll]
public class Payload
{	
	public PayloadIndex projectileType = PayloadIndex.Laser;
	public IconIndex icon = IconIndex.Laser;
	public string name = "Debug";
	public int minDamage = 1;
	public int maxDamage = 1;
	public int ramConsumed = 1;
	public string specialProperties = string.Empty;
	public LaserSoundIndex soundIndex = LaserSoundIndex.Laser;
	/// <summary>
	/// Each instance gets its own table, so a subclass can add affixes without affecting other
	/// payloads.
	/// </summary>
	public Hashtable affixes = new Hashtable();
	/// <summary>
	/// RailgunPayload and RainbowShotPayload multiply their rolled damage by this value.
	/// </summary>
	public float cooldownRatio = 1;
	public int itemLevel = 1;
	
	public Payload() : this(RarityType.Common)
	{
	}
	
	public Payload(RarityType rarity)
	{
		switch(rarity)
		{
			case RarityType.Common:
				name = "n00b Cannon";
				// Integer Random.Range excludes the maximum, so Common rolls a min of 1–2, a max
				// of 3–4 and a RAM cost of 1–2.
				minDamage = Random.Range(1, 3);
				maxDamage = Random.Range(3, 5);
				ramConsumed = Random.Range(1,3);
				break;
			case RarityType.Uncommon:
				name = "Cyberlaser";
				minDamage = Random.Range(4, 7);
				maxDamage = Random.Range(8, 12);
				ramConsumed = Random.Range(3,5);
				break;
			case RarityType.Rare:
				name = "Megalaser";
				minDamage = Random.Range(10, 14);
				maxDamage = Random.Range(14, 18);
				ramConsumed = Random.Range(5,10);
				break;
			case RarityType.Epic:
				name = "Uberlaser";
				minDamage = Random.Range(14, 18);
				maxDamage = Random.Range(25, 32);
				ramConsumed = Random.Range(5,15);
				break;
			case RarityType.Unique:
				name = "Ultralaser";
				minDamage = Random.Range(45, 60);
				maxDamage = Random.Range(80, 120);
				ramConsumed = Random.Range(10,20);
				break;
		}
	}
}
