/*
 * A unique lasgun with perfect accuracy and a high-pitched beam. Its name, damage, RAM, sound and
 * affixes come from a random FireLasgun payload entry. Its cooldown stays at 0.1 because no speed
 * ratio is applied, and its flavor line appears in the base weapon tooltip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[SerializeAll]
public class ValentynsLoveBeam : Lasgun {
	
	/// <summary>
	/// Chains to item level 1, so the parameterless form also goes through the payload lookup.
	/// </summary>
	public ValentynsLoveBeam() : this(1) {
	}
	
	public ValentynsLoveBeam(int itemLevel) {
		_rarity = RarityType.Unique;
		_cooldown = 0.1f;
		_accuracy = 100;
		_itemLevel = itemLevel;
		_pitch = Random.Range(2.0f, 2.5f);
		_range = 25;

		var payloads = ItemValuesManager.instance.CustomUniqueWeapons["FireLasgun"] as System.Collections.Generic.List<PayloadValues>;
		var randIndex = Random.Range(0, payloads.Count);
		var payload = payloads[randIndex];

		_name = payload.names[(int)_rarity];
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, _rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, _rarity);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new System.Collections.Hashtable(payload.affixes.Count);
		foreach (System.Collections.DictionaryEntry entry in payload.affixes) {
			_affixes[entry.Key] = entry.Value;
		}

		DetermineValue();
	}
	
	public override string GetFlavorText() {
		return "Burn, baby, burn!\n";
	}
}
