/*
 * Builds a piercing railgun payload with its own sound and a cooldown ratio of 2. The rolled
 * damage is doubled once the rarity values are set.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class RailgunPayload : Payload
{
	public RailgunPayload() : this(RarityType.Common)
	{
	}
	
	public RailgunPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.Railgun;
		icon = IconIndex.Railgun;
		soundIndex = LaserSoundIndex.Railgun;
		specialProperties = "Shoots through everything\n";
		
		cooldownRatio = 2;
		
		switch(rarity)
		{
			case RarityType.Common:
				name = "Piercegun";
				minDamage = 1;
				maxDamage = Random.Range(2, 3);
				ramConsumed = Random.Range(1,3);
				break;
			case RarityType.Uncommon:
				name = "Rodthrower";
				minDamage = 2;
				maxDamage = Random.Range(4, 6);
				ramConsumed = Random.Range(3,5);
				break;
			case RarityType.Rare:
				name = "Mass Driver";
				minDamage = 5;
				maxDamage = Random.Range(8, 15);
				ramConsumed = Random.Range(4,8);
				break;
			case RarityType.Epic:
				name = "Railgun";
				minDamage = 20;
				maxDamage = Random.Range(30, 40);
				ramConsumed = Random.Range(5,12);
				break;
			case RarityType.Unique:
				name = "Data Accelerator";
				minDamage = 30;
				maxDamage = Random.Range(75, 100);
				ramConsumed = Random.Range(8,15);
				break;
		}
		// Scaling comes after the switch, so every rarity is doubled: an Epic min of 20 becomes 40
		// and a max of 30–39 becomes 60–78. The int cast would drop any fraction.
		minDamage = (int)(minDamage * cooldownRatio);
		maxDamage = (int)(maxDamage * cooldownRatio);
	}
}
