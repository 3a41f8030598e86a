/*
 * Builds a plasma ball payload with a fixed small minimum damage and a wide random maximum that
 * grows with rarity. No special text is set, so the base's empty string remains.
 */
using UnityEngine;

[System.Serializable][SerializeAll]
public class PlasmaBallPayload : Payload
{
	public PlasmaBallPayload() : this(RarityType.Common)
	{
	}
	
	public PlasmaBallPayload(RarityType rarity)
	{
		projectileType = PayloadIndex.PlasmaBall;
		icon = IconIndex.PlasmaBall;
		
		switch(rarity)
		{
			case RarityType.Common:
				name = "Plasma Ball";
				minDamage = 1;
				// Common yields damage from 1 to a max of 3–4; Unique yields damage from 5 to a
				// max of 150–299.
				maxDamage = Random.Range(3, 5);
				ramConsumed = Random.Range(1,3);
				break;
			case RarityType.Uncommon:
				name = "Energetic Plasma Ball";
				minDamage = 2;
				maxDamage = Random.Range(10, 20);
				ramConsumed = Random.Range(3,5);
				break;
			case RarityType.Rare:
				name = "Unstable Plasma Ball";
				minDamage = 3;
				maxDamage = Random.Range(25, 38);
				ramConsumed = Random.Range(5,10);
				break;
			case RarityType.Epic:
				name = "Facemelting Plasma Ball";
				minDamage = 4;
				maxDamage = Random.Range(50, 66);
				ramConsumed = Random.Range(5,15);
				break;
			case RarityType.Unique:
				name = "Superheated Plasma Ball";
				minDamage = 5;
				maxDamage = Random.Range(150, 300);
				ramConsumed = Random.Range(10,20);
				break;
		}
	}
}
