/*
 * Defines a line-damaging Icebreaker whose stats come either from fixed defaults or from a random
 * drop template. The template is picked from ItemValuesManager's "Lasbreaker" list, and it
 * supplies the icon, the rarity-indexed name, the damage, RAM, affixes and speed. The getters fold
 * equipped inventory affixes into range and DPS, so Equip must have set inventory before they are
 * read. StartHack spawns a networked link at the weapon slot and hands the hit to its
 * LinkController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[SerializeAll]
public class Lasbreaker : Icebreaker
{
	public Lasbreaker()
	{
		_itemLevel = 1;
		_rarity = RarityType.Common;
		_icon = IconIndex.Lasbreaker;
		_cooldown = 1.0f;
		_name = "Basic Lasbreaker";
		_effect = 0.9f; // Damage per second
		
		_range = 10;
		_ramConsumed = 4;
		_specialProperties = "Activate to Hack Servers\nDamages Enemies in a Line\n";
		
		DetermineValue();
	}
	
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so Common rolls 10 or 11. A rarity
	/// outside the five listed keeps the inherited _range.
	/// </summary>
	public Lasbreaker(RarityType rarity, int itemLevel) {
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 1;
		
		// Lasbreaker stats
		if( rarity == RarityType.Common )
			_range = Random.Range(10,12);
		else if( rarity == RarityType.Uncommon )
			_range = Random.Range(12,14);
		else if( rarity == RarityType.Rare )
			_range = Random.Range(14,16);
		else if( rarity == RarityType.Epic )
			_range = Random.Range(16,18);
		else if( rarity == RarityType.Unique )
			_range = Random.Range(18,20);
		
		// Get a random drop-type from the list
		List<PayloadValues> options = ItemValuesManager.instance.CustomAbilities["Lasbreaker"] as List<PayloadValues>;
		int choice = Random.Range(0,options.Count);
		PayloadValues drop = options[choice];
		
		_icon = drop.icon;
		// The names array is indexed by the rarity's enum value, so it needs an entry for each
		// rarity.
		_name = drop.names[ (int)rarity ];
		_effect = ItemGenerator.GetAverageDamage(drop, itemLevel, rarity);
		_effect = Mathf.Round(_effect*10)/10; // Round to nearest tenth
		// A nonzero variation on the drop acts as an upper cap on the effect, not as a spread.
		if( drop.variation != 0 )
			_effect = Mathf.Min(_effect, drop.variation);
		
		_ramConsumed = ItemGenerator.GetRamConsumed( drop, itemLevel );
		_specialProperties = drop.specialProperties + "Damages Enemies in a Line\n";
		
		// Copying into a new Hashtable lets addAffix on this item change its own table without
		// changing the drop's affix table.
		_affixes = new Hashtable(drop.affixes.Count);
		foreach (DictionaryEntry pair in drop.affixes) {
			_affixes[ pair.Key ] = pair.Value;
		}
		
		// Cooldown is the amount of time between "Active" items activated.
		float cooldownMultiplier = 1 / drop.speedRatio;
		// With a speedRatio of 2, the multiplier is 0.5 and the cooldown drops from 1 to 0.5
		// seconds.
		_cooldown = _cooldown * cooldownMultiplier;

		DetermineValue();
	}
	
	public override float getRange() {
		// Each HackRange point adds half a unit, so a base of 10 with 4 points gives 12.
		return _range + 0.5f*inventory.GetAffixTotal(Affix.HackRange);
	}
	
	public override float getDPS() {
		// Duration + change in effect from level
		float ret = 0.5f + _effect * (_itemLevel*1.15f) * 0.5f ;
		
		// Round to 2 decimal places
		ret = Mathf.Round( ret*100 )/100;
		
		return ret;
	}
	
	public override float getDPSFinal() {
		float flat = 0;
		float percentage = 0;
		if( inventory ) {
			// Flat affixes count a tenth each and percentage affixes count one percent each. For
			// example, 1.02 DPS with 5 flat and 20 percent gives (1.02+0.5)*1.2, which rounds to
			// 1.82.
			flat = inventory.GetAffixTotal(Affix.WeaponDamageFlat, this) * 0.1f; 
			percentage = inventory.GetAffixTotal(Affix.WeaponDamagePercentage, this) * 0.01f;
		}
		
		float ret = (getDPS() + flat) * (1+percentage);
		
		// Round to 2 decimal places
		ret = Mathf.Round( ret*100 )/100;
		
		return ret;
	}
	
	
	public override string ToolTip() {	
		string tooltip;
		
		tooltip = _name + "\n" + _rarity + " <color=lime>[Icebreaker]</color>\n";
		tooltip += GetSpecialPropertiesTooltip();
		tooltip += "DPS: " + getDPS() + "\n";
		if( _link )
			tooltip += "<color=red>Can't unequip: Hacking!</color>\n";
		tooltip += "----------\n";
		
		float timeMod = (_effect * 10);
		tooltip += "Hacking Speed: " + timeMod + "\n";
		tooltip += "Range: " + _range + ", ";
		
		tooltip += GetRAMToolTip();
		tooltip += GetAffixTooltip();
		tooltip += GetValueTooltip();
		
		return tooltip;
	}
	
	
	protected override void StartHack(RaycastHit hit) {
		Transform port = Player.Find("Head/Main Camera/WeaponSlot").transform;
		_link = SpawnManager.NetworkSpawn(PrefabContainer.instance.getHackLink(LinkIndex.Laserbreaker), port.position, port.rotation).transform;
		// Parenting the link to the slot keeps it moving with the camera.
		_link.transform.parent = port;
		
		LinkController link = (LinkController)_link.GetComponent(typeof(LinkController));
		
		link.StartHack( inventory.GetViewID(), hit, this );
	}
	
	public override void Main() {}
}
