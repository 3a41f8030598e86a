/*
 * Builds a slowing bolt payload that reuses the frostbolt icon. Each rarity sets the name, damage
 * and RAM cost over the base's Common values.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class SlowboltPayload : Payload
{
	public SlowboltPayload() : this(RarityType.Common)
	{
	}
	
	public SlowboltPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.Slowbolt;
		icon = IconIndex.Frostbolt;
		specialProperties = "Slows Targets\n";
		
		switch(rarity)
		{
			case RarityType.Common:
				name = "Chilling Bolt"; 
				// The integer upper bound is excluded, so Common rolls a min of 1, a max of 2–3
				// and a RAM cost of 2–3. At each rarity here, the min range ends where the max
				// range starts, so the min stays below the max.
				minDamage = Random.Range(1, 2);
				maxDamage = Random.Range(2, 4);
				ramConsumed = Random.Range(2,4);
				break;
			case RarityType.Uncommon:
				name = "Slowing Bolt";
				minDamage = Random.Range(3, 6);
				maxDamage = Random.Range(6, 8);
				ramConsumed = Random.Range(4,6);
				break;
			case RarityType.Rare:
				name = "Arctic Bolt";
				minDamage = Random.Range(8, 12);
				maxDamage = Random.Range(12, 15);
				ramConsumed = Random.Range(6,9);
				break;
			case RarityType.Epic:
				name = "Frostbolt";
				minDamage = Random.Range(14, 18);
				maxDamage = Random.Range(18, 22);
				ramConsumed = Random.Range(9,15);
				break;
			case RarityType.Unique:
				name = "Frostbite Bolt";
				minDamage = Random.Range(30, 50);
				maxDamage = Random.Range(60, 90);
				ramConsumed = Random.Range(15,25);
				break;
		}
	}
}
