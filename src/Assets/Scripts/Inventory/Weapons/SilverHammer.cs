/*
 * A unique heavy weapon firing the Hammer payload, with slow shots and high damage. The
 * parameterless constructor rolls fixed ranges and adds 35 knockback. The level-based one copies
 * damage, RAM, affixes and sound from a random SilverHammer payload entry, then divides its 0.25
 * base cooldown by the payload's speed ratio.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[SerializeAll]
public class SilverHammer : Weapon {	
	public SilverHammer() {
		_rarity = RarityType.Unique;
		_cooldown = 0.3f;
		_accuracy = 95;
		_pitch = Random.Range(0.5f, 0.66f);
		_projectileType = PayloadIndex.Hammer;
		_icon = IconIndex.Laser;
		
		_name = "Shaxwell's Silver Hammer";
		_minDamage = Random.Range(150, 200);
		_maxDamage = Random.Range(200, 300);
		// Integer ranges exclude the top, so RAM is 9 to 14 and max damage 200 to 299.
		_ramConsumed = Random.Range(9, 15);
		addAffix(Affix.Knockback, 35);
		DetermineValue();
	}
	
	public SilverHammer(int itemLevel) {
		_rarity = RarityType.Unique;
		_icon = IconIndex.Laser;
		_cooldown = 0.25f;
		_itemLevel = itemLevel;
		
		var payloads = ItemValuesManager.instance.CustomUniquePayloads["SilverHammer"] as System.Collections.Generic.List<PayloadValues>;
		var randIndex = Random.Range(0, payloads.Count);
		var payload = payloads[randIndex];
		
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_name = payload.names[(int)_rarity];
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, _rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, _rarity);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new System.Collections.Hashtable(payload.affixes.Count);
		foreach (System.Collections.DictionaryEntry entry in payload.affixes) {
			_affixes[entry.Key] = entry.Value;
		}

		// Runs before DetermineValue so the item's value reflects the adjusted cooldown through
		// getDPS.
		var speedRatio = 1/payload.speedRatio;
		_cooldown *= speedRatio;

		DetermineValue();
	}
}
