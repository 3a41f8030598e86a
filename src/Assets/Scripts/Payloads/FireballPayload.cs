/*
 * Builds a fireball payload with burning special text, taking its name, damage range and RAM cost
 * from the rarity. The base constructor runs first with Common values, which each case here
 * overwrites; a rarity outside these cases keeps them.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class FireballPayload : Payload
{
	public FireballPayload() : this(RarityType.Common)
	{
	}
	
	public FireballPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.Fireball;
		icon = IconIndex.Fireball;
		specialProperties = "Burns Targets\n";
		
		switch(rarity)
		{
			case RarityType.Common:
				name = "Fireball";
				// Unity's integer Random.Range excludes the maximum, so Common rolls a min of 1–2,
				// a max of 3–4 and a RAM cost of 2–3.
				minDamage = Random.Range(1, 3);
				maxDamage = Random.Range(3, 5);
				ramConsumed = Random.Range(2,4);
				break;
			case RarityType.Uncommon:
				name = "Scorcher";
				minDamage = Random.Range(4, 7);
				maxDamage = Random.Range(8, 12);
				ramConsumed = Random.Range(4,6);
				break;
			case RarityType.Rare:
				name = "Fire Bolt";
				minDamage = Random.Range(10, 14);
				maxDamage = Random.Range(14, 18);
				ramConsumed = Random.Range(6,9);
				break;
			case RarityType.Epic:
				name = "Bola En Fuego";
				minDamage = Random.Range(14, 18);
				maxDamage = Random.Range(25, 32);
				ramConsumed = Random.Range(9,15);
				break;
			case RarityType.Unique:
				name = "Infernoball";
				minDamage = Random.Range(45, 60);
				maxDamage = Random.Range(80, 120);
				ramConsumed = Random.Range(15,25);
				break;
		}
	}
}
