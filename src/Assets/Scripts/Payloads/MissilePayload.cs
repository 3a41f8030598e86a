/*
 * Builds an explosive missile payload in which each rarity sets the name, damage and RAM cost.
 * These values replace the Common values the base constructor sets first.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class MissilePayload : Payload
{
	public MissilePayload() : this(RarityType.Common)
	{
	}
	
	public MissilePayload(RarityType rarity)
	{
		projectileType = PayloadIndex.Missile;
		icon = IconIndex.Missile;
		specialProperties = "Causes Explosions\n";
	
		switch(rarity)
		{
			case RarityType.Common: 
				name = "Cybermissile";
				// Ranges exclude the upper bound, so Common rolls a min of 5–9, a max of 10–14 and
				// a RAM cost of 5–9. The rolled min stays below the max because the two ranges
				// meet only at an excluded bound.
				minDamage = Random.Range(5, 10);
				maxDamage = Random.Range(10, 15);
				ramConsumed = Random.Range(5,10);
				break;
			case RarityType.Uncommon: 
				name = "Logic Bomb";
				minDamage = Random.Range(10,20);
				maxDamage = Random.Range(20,30);
				ramConsumed = Random.Range(10,20);
				break;
			case RarityType.Rare: 
				name = "AMRAM";
				minDamage = Random.Range(15,25);
				maxDamage = Random.Range(25,35);
				ramConsumed = Random.Range(15,25);
				break;
			case RarityType.Epic: 
				name = "Big Badaboom";
				minDamage = Random.Range(20,30);
				maxDamage = Random.Range(30,40);
				ramConsumed = Random.Range(20,30);
				break;
			case RarityType.Unique: 
				name = "Tsar Bomba";
				minDamage = Random.Range(25,35);
				maxDamage = Random.Range(35,50);
				ramConsumed = Random.Range(25,35);
				break;
		}
	}
}
