/*
 * Defines item classes for player abilities and passive mods: a toggled heal, an instant heal, a
 * held scope zoom, a sprint, a teleport, and fixed unique variants of the scope and the mod. The
 * randomized constructors follow one pattern. They pick one PayloadValues entry from
 * ItemValuesManager.instance.CustomAbilities under a per-class key and take the name for the
 * rarity. They compute _effect through ItemGenerator.GetAverageDamage, cap it by variation when
 * that is nonzero, copy the affixes, divide the cooldown by speedRatio and finish with
 * DetermineValue. Abilities fire through TryAbility, gated by _nextAttackTime and by reserving RAM
 * with inventory.SubRAM. Toggled and held abilities keep that RAM until Deactivate returns it with
 * AddRAM, while one-shot abilities return it right after firing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable()][SerializeAll()]
public class Heal : Item{
	/// <summary>
	/// Heal effect spawned on activation and told to Die on Deactivate; it is not serialized, so a
	/// reloaded item holds no reference to it.
	/// </summary>
	[DoNotSerialize()]private GameObject _healObject;
	/// <summary>
	/// Fixed level-1 Common heal that does not read the payload table.
	/// </summary>
	public Heal(){
		_itemLevel = 1;
		_rarity = RarityType.Common;
		_cooldown = 0.5f;
		_effect = 0.75f;
		_icon = IconIndex.Heal;
		_name = "Basic Heal";
		_ramConsumed = 5;
		_specialProperties = "Toggle to Heal\n";
		DetermineValue();
	}
	/// <summary>
	/// Example roll: an average of 3.46 becomes 34.6, then 35, then 3.5 after rounding to one
	/// decimal. A nonzero variation acts only as an upper cap. A speedRatio of 2 turns the 0.5
	/// second cooldown into 0.25.
	/// </summary>
	public Heal(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 0.5f;
		List<PayloadValues> payloads = (List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["Heal"];
		// Random.Range with int arguments excludes the upper bound, so iter is a valid index into
		// a non-empty list.
		int iter = Random.Range(0,payloads.Count);
		PayloadValues val = payloads[iter];
		
		_icon = val.icon;
		// names is indexed by the rarity's integer value, so it needs an entry at that position.
		_name = val.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(val,itemLevel,rarity);
		_effect = Mathf.Round(_effect*10)/10;
		if(val.variation != 0) _effect = Mathf.Min(_effect,val.variation);
		_ramConsumed = ItemGenerator.GetRamConsumed(val,itemLevel);
		_specialProperties = val.specialProperties;
		// Copies the entries into a table owned by this item, so adding affixes later does not
		// change the shared payload's table.
		_affixes = new Hashtable(val.affixes.Count);
		foreach(DictionaryEntry affix in val.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		float tempMod = 1/val.speedRatio;
		_cooldown *= tempMod;
		DetermineValue();
	}
	/// <summary>
	/// Toggle behaviour. A press during cooldown is ignored silently. A press that passes restarts
	/// the cooldown before the RAM check, so a failed activation still has to wait out the
	/// cooldown.
	/// </summary>
	public override void TryAbility(){
		if(Time.time > _nextAttackTime) _nextAttackTime = Time.time + getCooldown();
		else return;
		if(_active) Deactivate();
		else if(!inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		else{ //Activate Ability
			_active = true;
			Vector3 spawnPos = Player.transform.position;
			// Spawns the effect 0.75 below the player's pivot with the camera's rotation.
			// Parenting it to Player makes it follow the player while active.
			spawnPos.y -= 0.75f;
			_healObject = (GameObject)Object.Instantiate(PrefabContainer.instance.getHeal(),spawnPos,Camera.main.transform.rotation);
			_healObject.transform.parent = Player;
			// Hands this item to the spawned object; DontRequireReceiver avoids an error if
			// nothing handles Setup.
			_healObject.SendMessage("Setup",this,SendMessageOptions.DontRequireReceiver);
		}
	}
	public override void Deactivate(){
		// The _active guard keeps RAM from being added back twice when Deactivate is called on an
		// inactive heal.
		if(_active){
			_active = false;
			inventory.AddRAM(getRamConsumed());
			_healObject.SendMessage("Die");
		}
	}
	
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Healing Ability\n";
		re += this.GetSpecialPropertiesTooltip();
		re += "----------\n";
		re += "+" + getEffect() + " Health per Tick\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += "Tend to the meat.\n";
		re += GetValueTooltip();
		return re;
	}
	
	public override string GetRAMToolTip(){
		string re = string.Empty;
		// Wraps the line in rich-text red when the player lacks the RAM, checked once to open and
		// once to close the tag.
		if(!HasEnoughRAM()) re += "<color=red>";
		re += "RAM reserved: "+getRamConsumed();
		if(!HasEnoughRAM()) re += "</color>";
		re += "\n";
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class InstantHeal : Item{
	[DoNotSerialize()]private GameObject _healObject;
	
	public InstantHeal() : this(RarityType.Common,1){
	}
	public InstantHeal(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		// Base cooldown of 15 seconds before the speedRatio scaling below.
		_cooldown = 15;
		List<PayloadValues> payloads = (List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["InstantHeal"];
		int iter = Random.Range(0,payloads.Count);
		PayloadValues val = payloads[iter];
		
		_icon = val.icon;
		_name = val.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(val,itemLevel,rarity);
		_effect = Mathf.Round(_effect);
		if(val.variation != 0) _effect = Mathf.Min(_effect,val.variation);
		_ramConsumed = ItemGenerator.GetRamConsumed(val,itemLevel);
		_specialProperties = val.specialProperties;
		_affixes = new Hashtable(val.affixes.Count);
		foreach(DictionaryEntry affix in val.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		float tempMod = 1/val.speedRatio;
		_cooldown *= tempMod;
		DetermineValue();
	}
	
	/// <summary>
	/// Returns silently at full health, without spending cooldown or RAM. Because of the
	/// short-circuit OR, RAM is only reserved once the cooldown has passed. The reservation is
	/// given back right away, so RAM acts only as an availability check.
	/// </summary>
	public override void TryAbility(){
		if(inventory.IsFullHealth()) return;
		if(Time.time < _nextAttackTime || !inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		else{
			// Uses getCooldownFinal here, while the tooltip shows getCooldown.
			_nextAttackTime = Time.time + getCooldownFinal();
			// Heals by passing a negative amount through the normal damage path.
			inventory.TakeDamage(new DamagePacket(-1 * getEffect(),inventory.GetViewID()));
			inventory.AddRAM(getRamConsumed());
			SoundManager.Play(PrefabContainer.instance.getCoinSound());
			GameObject go = SpawnManager.LocalSpawn(AbilityContainer.instance.getAbilityParticle(4),Player.position,Player.rotation);
			// Parents the particle under the scene object named "Temporary Objects".
			go.transform.parent = GameObject.Find("Temporary Objects").transform;
		}
	}
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Instant Healing Ability\n";
		re += this.GetSpecialPropertiesTooltip();
		re += "----------\n";
		re += "+" + getEffect() + " Health\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += "Now! It must be now!\n";
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class Scope : Item{
	public Scope() : this(RarityType.Common,1){
	}
	public Scope(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 0.5f;
		List<PayloadValues> payloads = (List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["Scope"];
		int iter = Random.Range(0,payloads.Count);
		PayloadValues val = payloads[iter];
		
		_icon = val.icon;
		_name = val.names[(int)rarity];
		// For Scope, the rolled value is a zoom amount that is turned into a camera field of view
		// below.
		_effect = ItemGenerator.GetAverageDamage(val,itemLevel,rarity); //FOV
		_effect = Mathf.Round(_effect);
		if(val.variation != 0) _effect = Mathf.Min(_effect,val.variation);
		// Converts to a field of view with a floor of 10. A roll of 30 gives 20, and a roll of 45
		// gives 5, which is raised to 10.
		_effect = Mathf.Max(10,50-_effect);
		_ramConsumed = ItemGenerator.GetRamConsumed(val,itemLevel);
		_specialProperties = val.specialProperties;
		_affixes = new Hashtable(val.affixes.Count);
		foreach(DictionaryEntry affix in val.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		float tempMod = 1/val.speedRatio;
		_cooldown *= tempMod;
		DetermineValue();
	}
	
	/// <summary>
	/// Held behaviour. Activation narrows Camera.main's field of view, and ButtonUp restores it. A
	/// repeat press while active still restarts the cooldown before returning.
	/// </summary>
	public override void TryAbility(){
		if(Time.time > _nextAttackTime) _nextAttackTime = Time.time + getCooldown();
		else return;
		
		if(_active) return;
		if(!inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		else{ //Activate Ability
			_active = true;
			Camera.main.fieldOfView = _effect;
		}
	}
	public override void Deactivate(){
		if(_active){
			// Restores the player's saved field of view, defaulting to 80 when none is stored.
			Camera.main.fieldOfView = PlayerPrefs.GetFloat("Camera Field Of View",80);
			inventory.AddRAM(getRamConsumed());
			_active = false;
		}
	}
	public override void ButtonUp() { Deactivate(); }
	
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Scope Ability\n";
		re += this.GetSpecialPropertiesTooltip();
		re += "----------\n";
		// Shown zoom is 125 minus the field of view, so a field of view of 20 displays as 105.
		float zoom = 125-getEffect();
		re += "Zoom: "+zoom+"\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class Sprint : Item{
	/// <summary>
	/// Buff returned by the buff manager on activation and killed on Deactivate.
	/// </summary>
	public Buff _sprintBuff;
	/// <summary>
	/// Records whether the key has been released since activation, so a press still held in toggle
	/// mode does not switch sprint straight back off.
	/// </summary>
	[DoNotSerialize()]private bool _doneButtonUp = false;
	public Sprint(){
		_itemLevel = 1;
		_rarity = RarityType.Common;
		_cooldown = 0.25f;
		_effect = 20;
		_icon = IconIndex.Sprint;
		_name = "Basic Sprint";
		_ramConsumed = 5;
		_specialProperties = "Hold to Sprint\n";
		DetermineValue();
	}
	public Sprint(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 0.25f;
		List<PayloadValues> payloads = (List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["Sprint"];
		int iter = Random.Range(0,payloads.Count);
		PayloadValues val = payloads[iter];
		
		_icon = val.icon;
		_name = val.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(val,itemLevel,rarity);
		_effect = Mathf.Round(_effect);
		if(val.variation != 0) _effect = Mathf.Min(_effect,val.variation);
		_ramConsumed = ItemGenerator.GetRamConsumed(val,itemLevel);
		_specialProperties = val.specialProperties;
		_affixes = new Hashtable(val.affixes.Count);
		foreach(DictionaryEntry affix in val.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		float tempMod = 1/val.speedRatio;
		_cooldown *= tempMod;
		DetermineValue();
	}
	
	/// <summary>
	/// In hold mode an active sprint returns before touching the cooldown. In toggle mode a press
	/// while active turns sprint off only after a release. Activation is refused while any
	/// Sprinting buff exists, and the cast to UnityEngine.Object applies Unity's destroyed-object
	/// check.
	/// </summary>
	public override void TryAbility(){
		bool toggled = PlayerPrefsX.GetBool("Toggle Sprint",false);
		if(_active && !toggled) return;
		if(Time.time > _nextAttackTime) _nextAttackTime = Time.time + getCooldown();
		else return;
		
		if(_active && !toggled) return;
		if(_active && toggled){
			if(!_doneButtonUp) return;
			else Deactivate();
		}else{ //Activate Ability
			BuffManager buffManager = inventory.GetBuffManager();
			if((UnityEngine.Object)buffManager.GetBuff(typeof(Sprinting))) return;
			if(!inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
			else{
				_active = true;
				_doneButtonUp = false;
				// Passes the rolled effect as the buff strength; the tooltip presents it as a
				// percent speed bonus.
				BuffPacket sprintingPacket = new BuffPacket(BuffEnum.Sprinting,new DamagePacket(0,-1),getEffect());
				_sprintBuff = buffManager.AddBuff(sprintingPacket) as Buff;
			}
		}
	} 
	public override void Deactivate(){
		if(_active){
			inventory.AddRAM(getRamConsumed());
			// Unity's bool conversion skips Die when the buff has already been destroyed.
			if(_sprintBuff) _sprintBuff.Die();
			_active = false;
		}	
	}
	public override void ButtonUp() { 
		// Always records the release; only hold mode ends the sprint here.
		_doneButtonUp=true;
		if(!PlayerPrefsX.GetBool("Toggle Sprint",false)) Deactivate();
	}
	
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Sprint Ability\n";
		// Toggle mode replaces the payload's special-properties text with its own hint.
		if(PlayerPrefsX.GetBool("Toggle Sprint",false)) re += "Toggle to Sprint\n";
		else re += this.GetSpecialPropertiesTooltip();
		re += "----------\n";
		re += "+" + getEffect() + "% Speed\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += "Fly, you fool!\n";
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class LennasInspection : Scope{
	public LennasInspection() : this(1){
	}
	/// <summary>
	/// With no explicit base call, Scope() runs first and rolls a Scope payload. Its cooldown,
	/// special properties and affixes stay, while rarity, icon, name, effect and RAM are
	/// overwritten here. An effect of 25 is used directly as the field of view, which the tooltip
	/// shows as zoom 100.
	/// </summary>
	public LennasInspection(int itemLevel){
		_itemLevel = itemLevel;
		_rarity = RarityType.Unique;
		_icon = IconIndex.Scope;
		_name = "Lenna's Inspection";
		_effect = 25;
		// Integer range, so the result is 10 through 14.
		_ramConsumed = Random.Range(10,15);
		addAffix(Affix.Homing,50);
		DetermineValue();
	}
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Scope Ability\n";
		re += "Activate to Zoom In\n";
		re += "----------\n";
		float zoom = 125-getEffect();
		re += "Zoom: "+zoom+"\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += "I spy 34 things!\n";
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class Mod : Item{
	public Mod() : this(RarityType.Common,1){
	}
	/// <summary>
	/// Sets only level, rarity, icon and a name chosen by rarity; no cooldown, effect, RAM or
	/// affixes are assigned here.
	/// </summary>
	public Mod(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_icon = IconIndex.Mod;
		float random = Random.value;
		switch(rarity){
			case RarityType.Common:
				_name = "Grey Hat Modchip";
				break;
			case RarityType.Uncommon:
				_name = "Black Hat Module";
				break;
			case RarityType.Rare:
				_name = "Akihabara Gold Standard";
				break;
			case RarityType.Epic:
				_name = "Downloadable RAM";
				break;
			case RarityType.Unique:
				_name = "Biosoft Mod";
				break;
		}
		DetermineValue();
	}
	
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " <color=cyan>Mod</color>\n";
		re += "Equip for a passive benefit\n";
		re += this.GetAffixTooltip();
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class DAM8350 : Mod{
	public DAM8350() : this(1){
	}
	/// <summary>
	/// Mod() runs first and names the item for Common. That name is replaced here, and the
	/// PercentRAM affix of 30 is added.
	/// </summary>
	public DAM8350(int itemLevel){
		_itemLevel = itemLevel;
		_rarity = RarityType.Unique;
		_icon = IconIndex.Mod;
		_name = "Rem's DAM-8350";
		addAffix(Affix.PercentRAM,30);
		DetermineValue();
	}
	
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " DAM <color=cyan>Mod</color>\n";
		re += "Equip for a passive benefit\n";
		re += this.GetAffixTooltip();
		re += "Here's your DAM-8350!\n";
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}

[System.Serializable()][SerializeAll()]
public class Blink : Item{
	public Blink() : this(RarityType.Common,1){
	}
	public Blink(RarityType rarity, int itemLevel){
		_itemLevel = itemLevel;
		_rarity = rarity;
		_cooldown = 0.5f;
		List<PayloadValues> payloads = (List<PayloadValues>)ItemValuesManager.instance.CustomAbilities["Blink"];
		int iter = Random.Range(0,payloads.Count);
		PayloadValues val = payloads[iter];
		
		_icon = val.icon;
		_name = val.names[(int)rarity];
		_effect = ItemGenerator.GetAverageDamage(val,itemLevel,rarity);
		_effect = Mathf.Round(_effect);
		if(val.variation != 0) _effect = Mathf.Min(_effect,val.variation);
		_ramConsumed = ItemGenerator.GetRamConsumed(val,itemLevel);
		_specialProperties = val.specialProperties;
		_affixes = new Hashtable(val.affixes.Count);
		foreach(DictionaryEntry affix in val.affixes){
			_affixes[affix.Key] = affix.Value;
		}
		float tempMod = 1/val.speedRatio;
		_cooldown *= tempMod;
		DetermineValue();
		
	}
	/// <summary>
	/// One-shot teleport. The target follows the camera's full forward direction, pitch included,
	/// and y is floored at 0. With an effect of 10 from (0,1,0), looking level along z gives
	/// (0,1,10), while looking straight down gives y = -9, which is raised to 0.
	/// </summary>
	public override void TryAbility(){
		if(Time.time > _nextAttackTime) _nextAttackTime = Time.time + getCooldown();
		else return;
		
		Vector3 newPosition = Player.position + Camera.main.transform.forward*_effect;
		newPosition.y = Mathf.Max(0,newPosition.y);
		
		CharacterController charController = Player.GetComponent(typeof(CharacterController)) as CharacterController;
		Vector3 start = newPosition+charController.center + Vector3.up * (-charController.height*.5f);
		Vector3 end = start + Vector3.up * charController.height;
		RaycastHit hit;
		// Sweeps the controller's radius down a column starting 500 above the target and ending
		// 0.5 above it. Any hit there, such as a roof or ledge, blocks the teleport with the error
		// sound.
		if(Physics.SphereCast(newPosition + Vector3.up*500,charController.radius,Vector3.down,out hit,499.5f)) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		else if(!inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
		else{
			// Moves the transform locally and tells NetworkSyncPosition to teleport, so the
			// position jumps instead of being smoothed.
			Player.position = newPosition;
			(Player.GetComponent(typeof(NetworkSyncPosition)) as NetworkSyncPosition).Teleport(newPosition);
			//Particle here
			GameObject particleObject = (GameObject)Object.Instantiate(PrefabContainer.instance.getEndgameExplosion(),newPosition,Quaternion.identity);
			// Explosion effect lasts a quarter second.
			Object.Destroy(particleObject,0.25f);
			SoundManager.Play(PrefabContainer.instance.getCoinSound(),Random.Range(0.25f,0.5f));
			// RAM only has to be available; it is returned as soon as the teleport succeeds.
			inventory.AddRAM(getRamConsumed());
		}
	}
	public override string ToolTip(){
		string re = _name + "\n" + _rarity + " Teleport Ability";
		re += this.GetSpecialPropertiesTooltip();
		re += "\n----------\n";
		
		re += "Teleport Distance: " + getEffect() + "\n";
		re += "Cooldown: " + getCooldown() +"\n";
		re += GetRAMToolTip();
		re += this.GetAffixTooltip();
		re += GetValueTooltip();
		return re;
	}
	public override void Main(){}
}
