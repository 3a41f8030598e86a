/*
 * Implements a jetpack ability that pushes the player upward on each use, with a JetpackHelper
 * component added on Equip to track heat. Each TryAbility call past the cooldown checks for RAM,
 * heats the helper, sends an upward impact of the effect strength to the player and then returns
 * the RAM at once. RAM therefore acts as a gate rather than a held cost. The cost scales with
 * heat, and a heat above 1 blocks unequipping.
 */
using UnityEngine;
using System.Collections;

[System.Serializable][SerializeAll]
public class Jetpack : Item
{	
	/// <summary>
	/// Excluded from serialization; Equip assigns it by adding a new component to the player.
	/// </summary>
	[DoNotSerialize]
	private JetpackHelper _helper;

	public Jetpack() : this(RarityType.Common, 1)
	{
	}

	public Jetpack(RarityType rarity, int itemLevel)
	{
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 0.1f;
		
		var jetpacks = (ItemValuesManager.instance.CustomAbilities["Jetpack"] as System.Collections.Generic.List<PayloadValues>);
		var index = UnityEngine.Random.Range(0, jetpacks.Count);
		var jetpack = jetpacks[index];
		
		_icon = jetpack.icon;
		_name = jetpack.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(jetpack, itemLevel, rarity);
		_effect = Mathf.Round(_effect);
		if(jetpack.variation != 0)
			_effect = Mathf.Min(_effect, jetpack.variation);
		// Stored as a percentage of maximum RAM, which getRamConsumed and the tooltip apply.
		_ramConsumed = (int)jetpack.ramConsumed;
		_specialProperties = jetpack.specialProperties;
		
		_affixes = new Hashtable(jetpack.affixes.Count);
		foreach(DictionaryEntry affix in jetpack.affixes)
			_affixes[affix.Key] = affix.Value;
		
		float cooldownRatio = 1/jetpack.speedRatio;
		_cooldown *= cooldownRatio;
		
		DetermineValue();
	}

	public override void Equip(Transform player)
	{
		base.Equip(player);
		_helper = (player.gameObject.AddComponent(typeof(JetpackHelper)) as JetpackHelper);
	}

	public override void Unequip()
	{
		if(_helper)
			_helper.Die();
	}
	
	public override bool canUnequip()
	{
		if(_helper.GetHeat() > 1)
			return false;
		
		return true;
	}
	
	public override void TryAbility()
	{
		// Cached so the refund at the end matches the amount subtracted, even if HeatUp changes
		// the cost.
		int ramNeeded = getRamConsumed();
		if(Time.time > _nextAttackTime && inventory.SubRAM(ramNeeded))
		{
			_nextAttackTime = Time.time + getCooldown();
		}
		else
			return;
		
		_helper.HeatUp();
		Vector3 directionVector = Vector3.up;
		ImpactPacket impact = new ImpactPacket(directionVector, _effect, -1); 
		impact.shake = false;
		
		Player.SendMessage("AddImpact", impact, SendMessageOptions.DontRequireReceiver);
		SoundManager.Play(PrefabContainer.instance.getPackageSound(), Random.Range(1.25f, 1.5f), 0.25f);
		
		inventory.AddRAM(ramNeeded);
	}
	
	public override int getRamConsumed()
	{
		if(inventory)
		{
			float heatMultiplier = 1;
			if(_helper)
				heatMultiplier = _helper.GetHeat();
			
			// Example: heat 1.5, a _ramConsumed of 10 and 200 maximum RAM give 1.5 × 10 × 0.01 ×
			// 200 = 30; results below 1 are raised to 1.
			int ram = (int)Mathf.Round(heatMultiplier * _ramConsumed * 0.01f * inventory.GetMaxRAM());
			ram = Mathf.Max(1, ram);
			return ram;
		}
		
		// Without an inventory, the raw percentage is returned unchanged.
		return _ramConsumed;
	}
	
	public override string GetRAMToolTip()
	{
		var toolTip = string.Empty;

		if(!HasEnoughRAM())
			toolTip += "<color=red>";
		
		float heat = 1;
		if(_helper)
			heat = _helper.GetHeat();
		
		// Shows the heat-scaled percentage without applying maximum RAM, e.g. heat 1.5 and 10
		// display as 15%.
		var ram = Mathf.Round(heat * _ramConsumed);
		toolTip += "RAM used: " + ram;
		
		if(!HasEnoughRAM())
			toolTip += "</color>";
		
		toolTip += "%\n";
		toolTip += "Uses more RAM as it heats up\n";
		
		if(heat > 1)
			toolTip += "<color=red>Can't Unequip: Heated!</color>\n";
		
		return toolTip;
	}
	
	public override string ToolTip()
	{
		var toolTip =  _name + "\n" + _rarity + " Jetpack Ability";
		toolTip += "\n----------\n";		
		toolTip += "Jetpack Power: " + getEffect() + "\n";
		toolTip += "Cooldown: " + getCooldown() + "\n";
		toolTip += GetRAMToolTip();
		toolTip += GetAffixTooltip();
		toolTip += GetValueTooltip();
		
		return toolTip;
	}
}
