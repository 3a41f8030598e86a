/*
 * An inventory item that starts hacks on servers the player aims at. Its constructors set range,
 * name, icon, speed and RAM cost, either as fixed values or from a random "Icebreaker" row that
 * ItemValuesManager has loaded. TryAbility casts a ray from the screen centre and checks
 * horizontal range, cooldown and RAM. StartHack then spawns a link object, parents it to the
 * weapon slot and passes it this item. While that link exists the item refuses to be unequipped,
 * and Deactivate asks the link to cancel the hack.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
[SerializeAll]
public class Icebreaker : Item {
	protected int _range = 20;
	/// <summary>
	/// Static, so one flag is shared by every icebreaker: the range hint is shown once and then
	/// stays off for all of them.
	/// </summary>
	[System.NonSerialized]
	protected static bool _haveDisplayedHackRangeHint = false;
	/// <summary>
	/// Non-null while a hack link is alive. Unity's object check makes it read false once the link
	/// is destroyed, which allows unequipping again.
	/// </summary>
	[DoNotSerialize]
	protected Transform _link; //The link between this icebreaker and the server it is hacking.
	
	public Icebreaker() {
		_itemLevel = 1;
		_rarity = RarityType.Common;
		_icon = IconIndex.Icebreaker;
		_cooldown = 1;
		_name = "Basic Icebreaker";
		_effect = 0.9f;
		// Overrides the field's initial 20.
		_range = 13;
		_ramConsumed = 2;
		_specialProperties = "Activate to Hack Servers\n";
		DetermineValue();
	}

	public Icebreaker(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 1;
		// Unity's integer Random.Range excludes the upper bound, so Common gets 15 or 16 and
		// Unique gets 23 or 24. A rarity outside these cases keeps the initial 20.
		switch(rarity){
			case RarityType.Common:
			_range = Random.Range(15,17);
			break;
			case RarityType.Uncommon:
			_range = Random.Range(17,19);
			break;
			case RarityType.Rare:
			_range = Random.Range(19,21);
			break;
			case RarityType.Epic:
			_range = Random.Range(21,23);
			break;
			case RarityType.Unique:
			_range = Random.Range(23,25);
			break;
		}
		// Needs the abilities table to have rows in category "Icebreaker". One row is picked
		// uniformly as the template for this item.
		System.Collections.Generic.List<PayloadValues> iceBreakerList = (System.Collections.Generic.List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["Icebreaker"];
		int rand = Random.Range(0,iceBreakerList.Count);
		var pack = iceBreakerList[rand];
		_icon = pack.icon;
		// names holds one entry per rarity, at indices 0 to 4.
		_name = pack.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(pack, itemLevel, rarity);
		// Rounds to one decimal, e.g. 0.87 becomes 8.7, rounds to 9, then 0.9.
		_effect = Mathf.Round(_effect*10)/10;
		
		// A non-zero variation acts as an upper cap on the effect.
		if(pack.variation != 0)
			_effect = Mathf.Min(_effect, pack.variation);
		_ramConsumed = ItemGenerator.GetRamConsumed(pack, itemLevel);
		_specialProperties = pack.specialProperties;
		
		// Copied into a new table so that changes to this item's affixes leave the shared template
		// untouched.
		_affixes = new Hashtable(pack.affixes.Count);
		foreach (System.Collections.DictionaryEntry affix in pack.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		// The loader floors speedRatio at 0.05, so the cooldown is at most 20 seconds; a
		// speedRatio of 2 gives 0.5 seconds.
		float iceSpeed = 1/pack.speedRatio;
		_cooldown *= iceSpeed;
		DetermineValue();
	}
	public virtual float getDamage(){
		return _effect;
	}

	public virtual float getRange(){
		// Base range plus the player's HackRange affix total. The tooltip shows only the base.
		return _range+inventory.GetAffixTotal(Affix.HackRange);
	}

	public override string ToolTip(){
		string toolTip = _name + "\n" + _rarity + " <color=lime>[Icebreaker]</color>\n";
		toolTip += GetSpecialPropertiesTooltip();
		if(_link) toolTip += "<color=red>Can't unequip: Hacking!</color>\n"; 
		toolTip += "----------\n";
		// Shown as effect times ten, so 0.9 reads as 9.
		var Damage = _effect*10;
		toolTip += "Hacking Speed: " + Damage + "\n";
		toolTip += "Range: " + _range + ", ";
		toolTip += GetRAMToolTip();
		toolTip += GetAffixTooltip();
		toolTip += GetValueTooltip();
		return toolTip;
	}
	
	public override void DetermineValue(){
		base.DetermineValue();
		// Effects below 2 count as 2, so the value at least quadruples: an effect of 0.9 turns 100
		// into 400, and an effect of 3 turns it into 600.
		this._value = (int)(_value*(2*Mathf.Max(2,_effect)));
	}
	
	// TryAbility is called when the player tries to use this item.
	public override void TryAbility(){
		Ray aim = Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0f));
		RaycastHit hit = new RaycastHit();
		// The ray ignores both sensor layers, so their volumes don't block the aim.
		var mask = ~((1 << LayerMask.NameToLayer("Sensors"))|(1 << LayerMask.NameToLayer("EnemySensors")));
		if(Physics.Raycast(aim, out hit, 1000, mask)){
			if(hit.transform.CompareTag("Hackable")){
				// Distance is compared on the horizontal plane only; the heights of the camera and
				// the hit point are ignored.
				if(getRange() < Vector3.Distance(new Vector3(hit.point.x, 0, hit.point.z),
										new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z))){
					if(!_haveDisplayedHackRangeHint){
						_haveDisplayedHackRangeHint = true;
						HintGUI.instance.NewHint("Protip:\nYou must be close to a server to hack it.  The crosshair will indicate whether you're close enough.");
					}
				} else {
					// The hit collider may sit one or two levels below the BuildingManager, so
					// both are tried before giving up.
					BuildingManager server = (BuildingManager)hit.transform.parent.GetComponent(typeof(BuildingManager));
					if(!server) server = (BuildingManager)hit.transform.parent.parent.GetComponent(typeof(BuildingManager));
					if(!server) return;
					// SubRAM comes last, so with && the RAM is only deducted when every other
					// check has passed.
					if(!inventory.IsHacking(server) && server.canBeHacked() && Time.time > _nextAttackTime && inventory.SubRAM(_ramConsumed)){
						_nextAttackTime = Time.time + getCooldown();
						StartHack(hit);
						SoundManager.Play(PrefabContainer.instance.getPackageSound());
					}
				}
			}
		}
	}
	
	protected virtual void StartHack(RaycastHit hit){
		var myicebreakerpos = Player.Find("Head/Main Camera/WeaponSlot").transform;
		// Parenting to the weapon slot keeps the link's start point on the player's camera as it
		// moves.
		_link = SpawnManager.NetworkSpawn(PrefabContainer.instance.getHackLink(LinkIndex.Icebreaker), myicebreakerpos.position, myicebreakerpos.rotation).transform;
		_link.transform.parent = myicebreakerpos;
		
		((LinkController)_link.GetComponent(typeof(LinkController))).StartHack(inventory.GetViewID(), hit, this);
	}
	
	public override void Deactivate(){
		// DontRequireReceiver avoids an error when no component handles CancelHack.
		if(_link) _link.SendMessage("CancelHack", SendMessageOptions.DontRequireReceiver);
	}
	
	public override bool canUnequip(){
		return (_link)?false:true;
	}
}
