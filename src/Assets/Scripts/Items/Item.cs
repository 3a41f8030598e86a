using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Constructors and every affix change call DetermineValue, keeping _value and _levelRequirement in
/// step.
/// </summary>
[System.Serializable]
[SerializeAll]
public class Item
{
	protected string _name;
	protected int _value;
	protected RarityType _rarity;
	protected Hashtable _affixes = new Hashtable();
	
	// Display-only properties
	protected IconIndex _icon = IconIndex.Laser;
	
	// Equipment-only properties
	protected int _ramConsumed;	// How much RAM is needed to equip this item?
	
	// Offense-only properties
	protected float _effect = 1.0f;	// Effect 
	protected float _cooldown = 0.1f;	// How fast can this item be used?
	[DoNotSerialize] // Excluded from serialization
	protected float _nextAttackTime;	// Cached, for calculating cooldown
	[DoNotSerialize] // Excluded from serialization
	protected bool _active;	
	
	// Value-only properties
	protected int _levelRequirement;
	protected int _itemLevel = 1;
	
	// Mod-only properties
	protected string _specialProperties = string.Empty;
	
	[DoNotSerialize] // Excluded from serialization
	protected InventoryControl inventory;
	[DoNotSerialize] // Excluded from serialization
	protected Transform Player;
	
	
	public Item() {
		_name = "Unnamed Item";
		_rarity = RarityType.Common;
		_affixes = new Hashtable();
		
		DetermineValue();
	}
	
	
	public Item(Hashtable hash, ItemSlot slot) {
		// Keeps the caller's table by reference, so changes through either side affect both.
		_affixes = hash;
		
		DetermineValue();
	}
	
	
	public virtual void Equip(Transform player) {
		Player = player;
		inventory = (InventoryControl)player.GetComponent(typeof(InventoryControl));
	}
	
	public virtual void Unequip() {
		Player = null;
		inventory = null;
	}
	
	
	//--------------------
	// Base Item Properties
	//--------------------
	public virtual string getName() {
		return _name;
	}
	
	public virtual void setName(string value) {
		_name = value;
	}
	
	public virtual int getValue() {
		return _value;
	}
	
	public virtual void setValue(int value) {
		_value = value;
	}
	
	public virtual float getEffect() {
		return _effect;
	}
	
	public virtual RarityType getRarity() {
		return _rarity;
	}
	
	public virtual void setRarity(RarityType value) {
		_rarity = value;
	}
	
	public virtual Texture2D getIcon() {
		return PrefabContainer.instance.getIcon( (int)_icon );
	}
	
	public virtual int getRamConsumed() {
		return _ramConsumed;
	}
	
	/// <summary>
	///	How many seconds are needed between attacks
	/// </summary>
	public virtual float getCooldown() {
		float ret = _cooldown;
		ret = Mathf.Round( ret*100 )/100;
		ret = Mathf.Max(0.1f, ret);
		return ret;
	}
	
	public virtual float getCooldownFinal() {
		// Unequipped items report the 0.1 s minimum.
		if( !inventory ) return 0.1f;
		
		// Get weapon-specific modifiers
		float percentage = 1 + inventory.GetAffixTotal(Affix.AttackSpeed, this) * 0.01f;
		
		// Cooldown 1 s with 50 AttackSpeed gives 1/(1*1.5) = 0.67 s.
		float hz = 1/_cooldown;
		
		// Apply modifiers
		float ret = 1 / (hz * percentage);
		
		// Round to 2 decimal places
		ret = Mathf.Round( ret*100 )/100;
		
		// Minimum cooldown
		ret = Mathf.Max(0.1f, ret);
		
		return ret;
	}
	
	/// <summary>
	///	Seconds until this item can be used again
	/// </summary>
	public virtual float getCooldownRemaining() {
		float remaining = _nextAttackTime - Time.time;
		remaining = Mathf.Max(0, remaining);
		return remaining;
	}
	
	/// <summary>
	///	Ratio that cooldown is complete; used for UI button
	/// </summary>
	public virtual float getCooldownRatio() {
		// getCooldownFinal never returns below 0.1, so this division cannot be by zero.
		float duration = getCooldownFinal();
		float remaining = getCooldownRemaining();
		
		float ratio = ((duration - remaining) / duration);
		ratio = Mathf.Clamp(ratio, 0, 1);
		
		return ratio;
	}
	
	
	public virtual DamagePacket getDamageFinal() {
		// Needs inventory, so only valid while equipped.
		return new DamagePacket(0,inventory.GetViewID());
	}
	
	public virtual float getDPS() {
		return 0f;
	}
	
	public virtual float getDPSFinal() {
		return 0f;
	}
	
	public virtual float getMinDamage() {
		return 0;
	}
	
	public virtual float getMaxDamage() {
		return 0;
	}
	
	public virtual int getLevelRequirement() {
		return _levelRequirement;
	}
	
	public virtual int getItemLevel() {
		return _itemLevel;
	}
	
	public virtual bool canUnequip() {
		return true;
	}
	
	
	/// <summary>
	/// Sorts nulls first, then higher level, higher rarity and higher value ahead of lower.
	/// </summary>
	public static int ItemComparison(Item x, Item y) {
			// Invalid
		if( x == null && y != null )
			return -1;
		
			// Invalid
		else if( x == null && y == null )
			return 0;
		
			// Valid
		else if( x != null && y == null )
			return 1;
			
			// Level comparison
		else if( x.getItemLevel() != y.getItemLevel() )
			return y.getItemLevel() - x.getItemLevel();
		
			// Rarity comparison
		else if( x.getRarity() != y.getRarity() )
			return (int)y.getRarity() - (int)x.getRarity();
			
			// Cost comparison
		else
			return y.getValue() - x.getValue();
		
	}
	
	//-------------------
	// Item Modifications
	//-------------------
	/// <summary>
	///	Adds an affix to the generic modifier list.
	/// </summary>
	public virtual void addAffix(Affix affix, float value) {
		// Add to the preexisting quality
		if( _affixes.ContainsKey(affix) ) {
			// The unboxing cast needs values stored as boxed floats; any other type throws.
			float f = (float)_affixes[affix];
			_affixes[affix] = (f + value);
		}
		
		// New quality
		else {
			_affixes.Add(affix, value);
		}
		
		DetermineValue();
	}
	
	public virtual void removeAffix(Affix affix) {
		_affixes.Remove(affix);
		
		DetermineValue();
	}
	
	public virtual Hashtable getAffixes() {
		return _affixes;
	}
	public virtual int getAffixCount() {
		return _affixes.Count;
	}
	public virtual float getAffix(Affix affix) {
		float f = 0;
		if( _affixes.ContainsKey(affix) ) {
			f = (float)_affixes[affix];
		}
		return f;
	}
	
	
	private float getTotalAffixValue() {
		if( System.Object.ReferenceEquals(_affixes, null) )
			return 0;
		
		float total = 0;
		System.Array affixTypes = System.Enum.GetValues( typeof(Affix) );
		for( int i=0; i < affixTypes.Length; i++ ) {
			object key = affixTypes.GetValue(i);
			float value = 0.0f;
			if( _affixes.ContainsKey(key) )
				value = (float)_affixes[key];
			
			total += value;
		}
		
		return total;
	}
	
	/// <summary>
	///	Adds a number of affixes based on (Item Class, Rarity)
	/// </summary>
	public virtual void setAffixes() {
		// Special case; Mods always have one affix
		if( GetType() == typeof(Mod) )
			AddRandomAffixes(1);
		
		// Get base number of affixes based on rarity
		var rarity = getRarity();
		// Integer Random.Range excludes the upper bound: Uncommon gets 1 or 2, Rare 3 or 4, Epic 4
		// or 5.
		if( rarity == RarityType.Common )
			return;
		
		else if( rarity == RarityType.Uncommon )
			AddRandomAffixes( Random.Range(1,3) );
		
		else if( rarity == RarityType.Rare )
			AddRandomAffixes( Random.Range(3,5) );
		
		else if( rarity == RarityType.Epic )
			AddRandomAffixes( Random.Range(4,6) );
		
		else if( rarity == RarityType.Unique )
			AddRandomAffixes( 6 );
		
	}
	
	/// <summary>
	///	Adds some random plausible affixes to this item
	/// </summary>
	protected virtual void AddRandomAffixes( int NumAffixes ) {
		List<Affix> pool = ItemGenerator.getAffixes(this);
		pool = Randomizer.Shuffle(pool);
		pool = Randomizer.RemoveAccordingToRarity(pool);
		
		for(int i=0; i < NumAffixes; i++) {
			// Modulo wraps when the pool is shorter than the count, so an affix can repeat and
			// addAffix sums its values.
			Affix affix = pool[ i % pool.Count ];
			AffixAttribute attr = (AffixAttribute)ItemValuesManager.instance.CustomAffixes[affix];
			addAffix(attr.affix, attr.GetValue(_itemLevel));
		}
		
		DetermineValue();
	}
	
	
	
	/// <summary>
	///	Updates _value and _levelRequirement based on selected affixes
	/// </summary>
	public virtual void DetermineValue() {
		
		// Rarity value 2 at level 10 gives 5 + 50*2*10 = 1005.
		_value = (int)(5 + 50 * ( (int)_rarity * 0.5f + 1) * _itemLevel);
		
		// Logistic curve
		// 250 is the median, 400ish is the max
		int a = 250;
		float b = 400;
		float nudge = 1.0f/b;
		// 2a/(1+e^(-level/400)) - a starts at 0 on level 0 and approaches 250; level 100 gives 31.
		_levelRequirement = (int)Mathf.Round( 2*a/(1 + Mathf.Exp(-1*nudge*_itemLevel)) - a );
		_levelRequirement = Mathf.Max(0, _levelRequirement);
		
		// Unique or higher always requires at least level 5.
		if( _rarity >= RarityType.Unique )
			_levelRequirement = Mathf.Max(5, _levelRequirement);
	}
	
	//-------------------
	// ToolTips
	//-------------------
	public virtual string ToolTip() {
		string tooltip = _name+"\n"+_rarity;
		
		tooltip += GetAffixTooltip();
		tooltip += GetValueTooltip();
		
		return tooltip;
	}
	
	public virtual string GetAffixTooltip() {	
		string tooltip = "----------";
		
		foreach( object attribute in _affixes.Keys ) {
			tooltip += "\n"+ItemGenerator.GetAffixTooltip( (Affix)attribute, (float)_affixes[attribute] );
		}
		if( _affixes.Keys.Count > 0 )
			tooltip += "\n----------";
		
		tooltip += "\n";
		
		return tooltip;
	}
	
	public virtual string GetRAMToolTip() {
		string tooltip = "";
		if( !HasEnoughRAM() ) tooltip += "<color=red>";
		tooltip += "RAM used: "+getRamConsumed();
		if( !HasEnoughRAM() ) tooltip += "</color>";
		tooltip += "\n";
		
		return tooltip;
	}
	
	public virtual string GetValueTooltip() {
		string value = "";
		
		if( _levelRequirement > 0 ) {
			if( !HighEnoughLevel() ) value += "<color=red>";
			value += "Required Level: "+_levelRequirement;
			if( !HighEnoughLevel() ) value += "</color>";
			value += "\n";
		}
		value += "Item Level: "+_itemLevel+"\n";
		
		value += "Sell Value: "+_value+" bitcreds";
		
		return value;
	}
	
	
	protected virtual string GetSpecialPropertiesTooltip() {
		return _specialProperties;
	}
	
	
	protected virtual bool HighEnoughLevel() {
		var high = true;
		// Without a GameStateMachine instance the check passes, so the tooltip shows no red.
		if( GameStateMachine.instance ) {
			var inv = GameStateMachine.instance.GetInventory();
			if( inv.GetLevel() < _levelRequirement ) high = false;
		}
		return high;
	}
	
	protected virtual bool HasEnoughRAM() {
		var has = true;
		if( GameStateMachine.instance ) {
			var inv = GameStateMachine.instance.GetInventory();
			if( inv.GetMaxRAM() < getRamConsumed() ) has = false;
		}
		return has;
	}
	
	public virtual void TryAbility() {
		if( !Player || !inventory )
			return;

	}
	
	protected virtual bool isCrit() {
		var percentage = inventory.GetCritChance(this) / 100;
        var roll = Random.value;

        return roll <= percentage ? true : false;
	}
	
	public virtual void ButtonUp() {} // We release the button that activated this item
	
	public virtual float DeactivateTimer() {return 0.0f;}
	public virtual void Deactivate() {} 	// Effects go away when required
	public virtual void Main() {}
	
}
