/*
 * Builds a rainbow shot payload that carries a colorize-chance affix. The chance grows with
 * rarity, from 20 at Common to 66 at Unique. Damage is scaled by a cooldown ratio of 1.5 after
 * rolling.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class RainbowShotPayload : Payload
{
	public RainbowShotPayload() : this(RarityType.Common)
	{
	}
	
	public RainbowShotPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.RainbowShot;
		icon = IconIndex.RainbowShot;
		specialProperties = "Chance to Colorize Targets\n";
		
		cooldownRatio = 1.5f;
		
		switch(rarity)
		{
			case RarityType.Common: 
				name = "Rainbow Bolt";
				minDamage = Random.Range(1, 1);
				maxDamage = Random.Range(2, 2);
				ramConsumed = Random.Range(2,4);
				// Hashtable.Add throws on a duplicate key; each instance has a fresh table and
				// adds this key only once.
				affixes.Add(Affix.ChanceToColorize, 20f);
				break;
			case RarityType.Uncommon: 
				name = "Prism Bolt";
				minDamage = Random.Range(3, 3);
				maxDamage = Random.Range(5, 5);
				ramConsumed = Random.Range(4,6);
				affixes.Add(Affix.ChanceToColorize, 30f);
				break;
			case RarityType.Rare: 
				name = "Knowedgizer";
				minDamage = Random.Range(6, 7);
				maxDamage = Random.Range(7, 9);
				ramConsumed = Random.Range(6,9);
				affixes.Add(Affix.ChanceToColorize, 40f);
				break;
			case RarityType.Epic: 
				name = "Rainbow Sparkle";
				minDamage = Random.Range(12, 14);
				maxDamage = Random.Range(14, 18);
				ramConsumed = Random.Range(9,15);
				affixes.Add(Affix.ChanceToColorize, 50f);
				break;
			case RarityType.Unique: 
				name = "Colorbleeder";
				minDamage = Random.Range(25, 40);
				maxDamage = Random.Range(50, 75);
				ramConsumed = Random.Range(15,25);
				affixes.Add(Affix.ChanceToColorize, 66f);
				break;
		}
		// The int cast truncates: a Common min of 1 × 1.5 = 1.5 becomes 1, and a max of 2 becomes
		// 3.
		minDamage = (int)(minDamage * cooldownRatio);
		maxDamage = (int)(maxDamage * cooldownRatio);
	}
}
