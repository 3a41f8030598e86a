/*
 * Implements a press-to-jump ability that works only on the ground. TryAbility takes the RAM cost,
 * marks the ability active and sets the CharacterMotor's jump height and input. ButtonUp calls
 * Deactivate, which clears the input, restores a height of 1 and returns the RAM, so RAM is held
 * only while the button is down.
 */
using UnityEngine;
using System.Collections;

[System.Serializable][SerializeAll]
public class Jump : Item
{
private CharacterMotor motor;

/// <summary>
/// Builds a fixed basic jump instead of drawing values from ItemValuesManager.
/// </summary>
public Jump()
{
	_itemLevel = 1;
	_rarity = RarityType.Common;
	_cooldown = 0.1f;
	_effect = 1;
	_icon = IconIndex.Jump;
	_name= "Basic Jump";
	_ramConsumed = 1;
	_specialProperties = "Press to Jump\n";
}

public Jump(RarityType rarity, int itemLevel)
{
	_itemLevel = itemLevel;
	_rarity = rarity;
	_cooldown = 0.1f;
	
	var jumps = (ItemValuesManager.instance.CustomAbilities["Jump"] as System.Collections.Generic.List<PayloadValues>);
	var index = UnityEngine.Random.Range(0, jumps.Count);
	var jump = jumps[index];
	
	_icon = jump.icon;
	_name = jump.names[(int)rarity];
	_effect = ItemGenerator.GetAverageDamage(jump, itemLevel, rarity);
	// Rounds the effect to one decimal; a nonzero variation then caps it.
	_effect = Mathf.Round(_effect * 10)/10;
	if(jump.variation != 0)
		_effect = Mathf.Min(_effect, jump.variation);
	_ramConsumed = ItemGenerator.GetRamConsumed(jump, itemLevel);
	_specialProperties = jump.specialProperties;
	
	_affixes = new Hashtable(jump.affixes.Count);
	foreach(DictionaryEntry affix in jump.affixes)
		_affixes[affix.Key] = affix.Value;
	
	float cooldownRatio = 1/jump.speedRatio;
	_cooldown *= cooldownRatio;
	
	DetermineValue();
}

public virtual void SetupLinks()
{
	//Find Motor
	motor = Player.GetComponent<CharacterMotor>();
}

/// <summary>
/// Any call past the cooldown restarts it before the later checks run, so a press rejected for
/// being airborne or short of RAM still starts a new cooldown.
/// </summary>
public override void TryAbility()
{
	//Cooldown is different than active duration
	if(Time.time > _nextAttackTime)
		_nextAttackTime = Time.time + getCooldown();
	else
		return;

	if(!motor)
		SetupLinks();
	
	if(!motor)
		return;
		
	// A jump already in progress is not restarted until Deactivate clears _active.
	if(_active)
		return;

	//can't jump mid air
	if(!inventory.IsGrounded())
		return;

	//Requires that the person releases the jump button before jumping again
	if(motor.inputJump)
		return;
		
	//Costs RAM when initiated, doesn't check while using ability 
	if(!inventory.SubRAM(getRamConsumed()))
	{
		SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		return;
	}
	
	_active = true;
	motor.jumping.baseHeight = getEffect();
	motor.inputJump = true;
}

public override void Deactivate()
{
	if(_active == true)
	{
		// motor is non-null here because TryAbility sets _active only after finding it.
		motor.inputJump = false;
		motor.jumping.baseHeight = 1;
		
		//refunds ram consumed when initiating
		inventory.AddRAM(getRamConsumed());
		_active = false;
	}
}

public override void ButtonUp()
{
	Deactivate();
}

public override string ToolTip()
{
	var toolTip =  _name + "\n" + _rarity + " Jump Ability\n";
	toolTip += "Press to Jump\n";
	toolTip += "----------\n";
	toolTip += "Jump Height: " + getEffect() + "\n";
	toolTip += "Cooldown: " + getCooldown() + "\n";
	toolTip += GetRAMToolTip();
	toolTip += GetAffixTooltip();
	toolTip += GetValueTooltip();
	
	return toolTip;
}
}
