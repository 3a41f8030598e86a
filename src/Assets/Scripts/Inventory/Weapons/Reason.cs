/*
 * A unique rapid-fire laser whose cooldown override rounds the affix-adjusted cooldown to two
 * decimals, with a floor of 0.01 seconds. The parameterless constructor builds a fixed version
 * with 100% pierce. The level-based one draws from the Reason payload list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[SerializeAll]
public class Reason : Weapon {
	public Reason() {
		_rarity = RarityType.Unique;
		_cooldown = 0.05f;
		_accuracy = 92;
		_projectileType = PayloadIndex.Laser;
		_icon = IconIndex.Laser;
		_name = "Reason";
		_minDamage = 10;
		_maxDamage = 15;
		_ramConsumed = 1;
		addAffix(Affix.ChanceToPierce, 100);
		DetermineValue();
	}
	
	public Reason(int itemLevel) {
		_rarity = RarityType.Unique;
		_cooldown = 0.2f;
		_itemLevel = itemLevel;
		
		var payloads = ItemValuesManager.instance.CustomUniquePayloads["Reason"] as System.Collections.Generic.List<PayloadValues>;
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

		// Inverting speedRatio makes a faster payload shorten the cooldown. This runs before
		// DetermineValue, which reads the cooldown through getDPS.
		var speedRatio = 1/payload.speedRatio;
		_cooldown *= speedRatio;
		
		DetermineValue();
	}
	
	public override float getCooldownFinal() {
		// Example: 50 AttackSpeed gives 1.5. With _cooldown 0.05 that is 20 shots/s → 30 shots/s →
		// 0.0333 s, rounded to 0.03. This override uses _cooldown directly.
		float attackSpeed = 1 + inventory.GetAffixTotal(Affix.AttackSpeed, this) * 0.01f;
		float rps = 1/_cooldown;
		rps = rps * attackSpeed;
		float cd = 1 / rps;
		cd = Mathf.Round(cd * 100) / 100;
		
		cd = Mathf.Max(0.01f, cd);
		return cd;
	}
}
