/*
 * Builds an EMP ability item that, when used, spends RAM, starts a cooldown and spawns a networked
 * effect above the player, passing it the item's effect value. Stats come either from fixed
 * defaults or, for generated items, from a random entry in the custom ability data under the EMP
 * key, scaled by level and rarity through ItemGenerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[SerializeAll]
public class EMP : Item {

	/// <summary>
	/// Points at the last spawned effect and is kept out of serialization, since it exists only at
	/// runtime.
	/// </summary>
	[DoNotSerialize]
	private GameObject _empObject;
				
	public EMP () {
		_itemLevel = 1;
		_rarity = RarityType.Common;
		_cooldown = 20;
		_icon = IconIndex.EMP;
		_name = "EMP";
		
		_effect = 20;
		_ramConsumed = 5;
		_specialProperties = "Stuns Nearby Enemies\n";
		
		DetermineValue();
	}

	public EMP (RarityType rarity, int itemLevel) {
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 15;

		List<PayloadValues> payloadValues = (List<PayloadValues>) ItemValuesManager.instance.CustomAbilities["EMP"];

		int r = Random.Range(0, payloadValues.Count);
		PayloadValues values = payloadValues[r];

		_icon = values.icon;
		_name = values.names[(int)rarity];
		
		_effect = ItemGenerator.GetAverageDamage(values, itemLevel, rarity);
		_effect = Mathf.Round(_effect);
		// A nonzero variation caps the effect: a rounded average of 37 with variation 30 gives 30,
		// while zero leaves it uncapped.
		if (values.variation != 0) {
			_effect = Mathf.Min(_effect, values.variation);
		}
		
		_ramConsumed = ItemGenerator.GetRamConsumed(values, itemLevel);

		_specialProperties = values.specialProperties;

		_affixes = new Hashtable(values.affixes.Count);

		foreach (DictionaryEntry entry in values.affixes) {
			_affixes[entry.Key] = entry.Value;
		}
		
		// The base cooldown of 15 is scaled by the inverse speed ratio, so a speedRatio of 2 gives
		// 7.5.
		float cooldownRatio = 1 / values.speedRatio;
		_cooldown *= cooldownRatio;
		
		DetermineValue();
	}

	public override void TryAbility ()
	{
		// Time is checked before RAM so nothing is spent during cooldown, and a failed RAM
		// subtraction returns before the cooldown is set.
		if (Time.time < _nextAttackTime)
			return;
		
		if (!inventory.SubRAM(getRamConsumed()))
			return;
		
		_nextAttackTime = Time.time + getCooldownFinal();

		_empObject = SpawnManager.NetworkSpawn(AbilityContainer.instance.getAbilityParticle(5), Player.transform.position + Vector3.up, Player.transform.rotation);
		_empObject.transform.parent = GameObject.Find("Temporary Objects").transform;

		EMPManager emp = (EMPManager) _empObject.GetComponent(typeof(EMPManager));
		emp.Setup(getEffect(), getRamConsumed(), Player);
	}

	public override string ToolTip ()
	{
		string tip = _name + "\n" + _rarity + " EMP Ability\n";

		tip = tip + GetSpecialPropertiesTooltip();
		tip += "----------\n";

		tip = tip + getEffect() + " Damage\n";
		tip = tip + "Cooldown: " + getCooldown() + "\n";
		
		tip = tip + GetRAMToolTip();
		tip = tip + GetAffixTooltip();
		tip = tip + GetValueTooltip();
		
		return tip;
	}

	public override void Main () {

	}
}
