/*
 * A unique mine that lays a seeking mine, using ability particle 3 as its prefab, and has its own
 * tooltip text. The level-based constructor reads its payload from the CustomUniqueWeapons table
 * rather than CustomUniquePayloads. It takes no projectile type from that payload, only stats,
 * icon, sound, special properties and affixes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[SerializeAll]
public class SpiderMine : Mine {
	public SpiderMine() {
		_rarity = RarityType.Unique;
		_icon = IconIndex.Mine;
		_minePrefab = AbilityContainer.instance.getAbilityParticle(3);
		_cooldown = 0.5f;
		
		_name = "Spider Mine";
		_minDamage = Random.Range(25, 35);
		_maxDamage = Random.Range(35, 50);
		_ramConsumed = Random.Range(30, 35);
		DetermineValue();
	}
	
	public SpiderMine(int itemLevel) {
		_rarity = RarityType.Unique;
		_icon = IconIndex.Mine;
		_minePrefab = AbilityContainer.instance.getAbilityParticle(3);
		_cooldown = 0.5f;
		_itemLevel = itemLevel;
		
		var payloads = ItemValuesManager.instance.CustomUniqueWeapons["SpiderMine"] as System.Collections.Generic.List<PayloadValues>;
		var randIndex = Random.Range(0, payloads.Count);
		// Random.Range(0, Count) yields 0..Count-1, so every entry can be chosen.
		var payload = payloads[randIndex];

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

		var speedRatio = 1/payload.speedRatio;
		// Applied before DetermineValue so the value counts the adjusted cooldown.
		_cooldown *= speedRatio;


		DetermineValue();
	}
	
	/// <summary>
	/// Replaces the weapon tooltip. It shows no accuracy, range, projectile count or
	/// special-properties lines, and gives base DPS and cooldown rather than affix-adjusted ones.
	/// </summary>
	public override string ToolTip() {
		var info = _name + "\n" + _rarity + " Spider Mine\n";
		info += "Activate to lay a seeking mine.\n";
		info += "----------\n";
		info += "DPS: " + getDPS() + "\n";
		info += "Damage: " + getMinDamage() + " - " + getMaxDamage() + "\n";
		info += "Cooldown: " + getCooldown() + "\n";
		info += GetRAMToolTip();
		info += GetAffixTooltip();
		info += "What was that skittering sound?\n";
		info += GetValueTooltip();
		return info;
	}
}
