/*
 * Implements a hold-to-charge jump. While the ability is active, each accepted TryAbility call
 * draws RAM and adds the item's effect to a stored jump height. ButtonUp releases the charge
 * through DoJump, which returns all RAM drawn during the charge and, once the jump input is clear,
 * hands the height to the CharacterMotor. Cleanup resets the shared charge state after a jump or a
 * Deactivate.
 */
using UnityEngine;
using System.Collections;

[System.Serializable][SerializeAll]
public class ChargeJump : Item
{
private CharacterMotor motor;

/// <summary>
/// Running jump height: it starts at one effect on the first press and grows by one effect per
/// accepted charge step.
/// </summary>
private float _charge = 0;
private float _lastChargeTime = 0;
/// <summary>
/// RAM drawn since charging began; DoJump returns all of it in one AddRAM call and then zeroes it.
/// </summary>
private int _ramChargedUp = 0;

public ChargeJump() : this(RarityType.Common, 1)
{
}

public ChargeJump(RarityType rarity, int itemLevel)
{
	_itemLevel = itemLevel;
	_rarity = rarity;
	_cooldown = 0.5f;
	
	var chargeJumps = (ItemValuesManager.instance.CustomAbilities["ChargeJump"] as System.Collections.Generic.List<PayloadValues>);
	var index = UnityEngine.Random.Range(0, chargeJumps.Count);
	var chargeJump = chargeJumps[index];
	
	_icon = chargeJump.icon;
	_name = chargeJump.names[(int)rarity];
	_effect = ItemGenerator.GetAverageDamage(chargeJump, itemLevel, rarity);
	// Rounds to one decimal place, e.g. 2.46 becomes 24.6, rounds to 25, then 2.5; a nonzero
	// variation then caps the result.
	_effect = Mathf.Round(_effect * 10)/10;
	if(chargeJump.variation != 0)
		_effect = Mathf.Min(_effect, chargeJump.variation);
	_ramConsumed = ItemGenerator.GetRamConsumed(chargeJump, itemLevel);
	_specialProperties = chargeJump.specialProperties;
	
	_affixes = new Hashtable(chargeJump.affixes.Count);
	foreach(DictionaryEntry affix in chargeJump.affixes)
		_affixes[affix.Key] = affix.Value;
	
	// A speedRatio of 2 turns the base 0.5 s cooldown into 0.25 s.
	float cooldownRatio = 1/chargeJump.speedRatio;
	_cooldown *= cooldownRatio;

	DetermineValue();
}

public virtual void SetupLinks()
{
	//Find Motor
	motor = Player.GetComponent<CharacterMotor>();
}

public override void TryAbility()
{
	if(Time.time < _nextAttackTime)
		return;

	if(!motor)
		SetupLinks();
	
	if(!motor)
		return;
		
	if(_active)
	{
		// Charge steps are spaced at least 0.25 s apart: with an effect of 1.5, five accepted
		// steps give a height of 7.5 and draw the RAM cost five times.
		if(Time.time - _lastChargeTime < 0.25f)
			return;
		
		//Costs RAM when initiated, continues to cost RAM as long as initiated 
		if(!inventory.SubRAM(getRamConsumed()))
			return;

		_charge += getEffect();
		_ramChargedUp += getRamConsumed();
		_lastChargeTime = Time.time;
	}
	else
	{
		//Costs RAM when initiated, continues to cost RAM as long as initiated 
		if(!inventory.SubRAM(getRamConsumed()))
		{
			SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
			return;
		}
		
		_active = true;
		_charge = getEffect();
		_ramChargedUp += getRamConsumed();
		_lastChargeTime = Time.time;
	}
}

public virtual void DoJump()
{
	if(_active == false)
		return;
		
	if(!motor)
		SetupLinks();
		
	// The RAM is returned before the jump-input check, so it is refunded even when no jump happens
	// on this release; in that case the charge and active state remain for a later release.
	inventory.AddRAM(_ramChargedUp);
	_ramChargedUp = 0;
	
	//Requires that the person releases the jump button before jumping again
	if(motor.inputJump == false)
	{
		_nextAttackTime = Time.time + getCooldown();
		motor.jumping.baseHeight = _charge;
		motor.inputJump = true;
		Cleanup();
	}
}

private void Cleanup()
{
	_lastChargeTime = 0;
	_charge = 0;
	_ramChargedUp = 0;
	_active = false;
}

public override void ButtonUp()
{
	DoJump();
}

public override float DeactivateTimer()
{
	return -3;
}

public override void Deactivate()
{	
	if(!motor)
		SetupLinks();

	motor.inputJump = false;
	// Restores a base height of 1, removing any charged height left on the motor.
	motor.jumping.baseHeight = 1;
	Cleanup();
}

public override string ToolTip()
{
	var toolTip = _name + "\n" + _rarity + " Charge Jump Ability\n";
	toolTip += "Hold to charge\n";
	toolTip += "----------\n";
	toolTip += "Jump Height: " + getEffect() + "\n";
	toolTip += "Cooldown: " + getCooldown() + "\n";
	toolTip += GetRAMToolTip();
	toolTip += GetAffixTooltip();
	toolTip += GetValueTooltip();
	
	return toolTip;
}
}
