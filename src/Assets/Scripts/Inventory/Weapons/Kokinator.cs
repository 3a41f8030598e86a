/*
 * A shotgun-type unique weapon that fires seven projectiles per shot and alternates between
 * fireball and missile prefabs. The level-based constructor picks a random Kokinator payload entry
 * and scales its damage down by cooldown and pellet count. The parameterless constructor rolls
 * fixed ranges instead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[SerializeAll]
public class Kokinator : Shotgun {
	[DoNotSerialize]
	public bool nextIsFireball = true;
	
	public Kokinator() {
		_rarity = RarityType.Unique;
		_cooldown = 0.4f;
		_accuracy = 75;
		_pitch = Random.Range(0.5f, 0.66f);
		_accuracy = 65;
		// Integer Random.Range excludes its upper bound, so range is 18 to 22 and the RAM cost
		// below is 2 or 3.
		_range = Random.Range(18, 23);
		_projectileSpeed = 30;
		_projectileCount = 7;
		_projectileType = PayloadIndex.Missile;
		_icon = IconIndex.Missile;
		
		_name = "The Kokinator";
		_minDamage = Random.Range(100, 130);
		_maxDamage = Random.Range(130, 150);
		_ramConsumed = Random.Range(2, 4);
		_specialProperties = "Causes Fire & Explosions\n";
		DetermineValue();
	}
	
	public Kokinator(int itemLevel) {
		_rarity = RarityType.Unique;
		_icon = IconIndex.Laser;
		_cooldown = 0.4f;
		_itemLevel = itemLevel;
		_accuracy = 65;
		_range = Random.Range(13, 16);
		_projectileSpeed = 30;
		_projectileCount = 7;
		
		var payloads = ItemValuesManager.instance.CustomUniquePayloads["Kokinator"] as System.Collections.Generic.List<PayloadValues>;
		// Integer Random.Range excludes its maximum, so the index falls in 0..Count-1.
		var randIndex = Random.Range(0, payloads.Count);
		var payload = payloads[randIndex];
		
		var speedRatio = 1/payload.speedRatio;
		_cooldown *= speedRatio;
		
		// Spreads the payload's damage across cooldown and pellets. With speedRatio 1, 0.4 / 0.25
		// / 7 ≈ 0.229 of the payload damage goes to each pellet, and Mathf.Max below keeps each
		// bound at least 1.
		var multiplier = _cooldown/0.25f/_projectileCount;

		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_name = payload.names[(int)_rarity];
		_minDamage = (int)Mathf.Max(1, multiplier * ItemGenerator.GetMinDamage(payload, itemLevel, _rarity));
		_maxDamage = (int)Mathf.Max(1, multiplier * ItemGenerator.GetMaxDamage(payload, itemLevel, _rarity));
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new System.Collections.Hashtable(payload.affixes.Count);
		foreach (System.Collections.DictionaryEntry entry in payload.affixes) {
			_affixes[entry.Key] = entry.Value;
		}
		DetermineValue();
	}
	
	public override string getPrefab() {
		var prefabPath = "";
		// Weapon.TryAbility calls this once per projectile, so _projectileType is ignored. A fresh
		// weapon's first 7-pellet volley fires 4 fireballs and 3 missiles, and the next volley
		// starts on a missile.
		if (nextIsFireball) {
			nextIsFireball = false;
			prefabPath = PrefabContainer.instance.getPayload(PayloadIndex.Fireball);
		}
		else {
			nextIsFireball = true;
			prefabPath = PrefabContainer.instance.getPayload(PayloadIndex.Missile);
		}
		return prefabPath;
	}
}
