/*
 * Builds a freezing frostbolt payload whose name, damage and RAM cost depend on rarity. These
 * values overwrite the Common values the base constructor sets first.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class FrostboltPayload : Payload
{
	public FrostboltPayload() : this(RarityType.Common)
	{
	}
	
	public FrostboltPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.Frostbolt;
		icon = IconIndex.Frostbolt;
		specialProperties = "Freezes Targets\n";
		
		switch(rarity)
		{
			case RarityType.Common:
				name = "Icebolt";
				// Equal bounds return that bound, so Common damage is fixed at 1 to 2 and Uncommon
				// damage at 3 to 5.
				minDamage = Random.Range(1, 1);
				maxDamage = Random.Range(2, 2);
				ramConsumed = Random.Range(2,4);
				break;
			case RarityType.Uncommon:
				name = "Freezer";
				minDamage = Random.Range(3, 3);
				maxDamage = Random.Range(5, 5);
				ramConsumed = Random.Range(4,6);
				break;
			case RarityType.Rare:
				name = "Ice Shard";
				// The integer maximum is excluded, so the Rare minimum is always 6.
				minDamage = Random.Range(6, 7);
				maxDamage = Random.Range(7, 9);
				ramConsumed = Random.Range(6,9);
				break;
			case RarityType.Epic:
				name = "Frozen Bolt";
				minDamage = Random.Range(12, 14);
				maxDamage = Random.Range(14, 18);
				ramConsumed = Random.Range(9,15);
				break;
			case RarityType.Unique:
				name = "Ice Ice";
				minDamage = Random.Range(25, 40);
				maxDamage = Random.Range(50, 75);
				ramConsumed = Random.Range(15,25);
				break;
		}
	}
}
