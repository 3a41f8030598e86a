/*
 * Builds the concrete weapon kinds and defines how each one fires. Disc, Lasgun, Mine and
 * Frostbiter pick a random entry from a payload list held by ItemValuesManager, derive damage and
 * RAM from it through ItemGenerator, copy its affixes and finish with DetermineValue. Shotgun and
 * Sniper take a ready Payload instead and scale its damage by their rolled cooldown. Where
 * overridden, TryAbility checks a cooldown or an active flag and pays RAM through the inventory,
 * then spawns a networked object and configures it by SendMessage. ButtonUp handles release: Disc
 * arms its recall, while Lasgun and Mine call Deactivate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
[SerializeAll]
public class Disc : Weapon {
	/// <summary>
	/// Runtime state only: the disc last spawned, and whether the button has been released since
	/// then.
	/// </summary>
	[DoNotSerialize]
	private GameObject _discInFlight;
	[DoNotSerialize]
	private bool _doneButtonUp;
	
	public Disc() : this(RarityType.Common, 1){
	}
	
	/// <summary>
	/// Range grows with rarity, from 15 for Common to 24 for Unique; the rarity's integer value
	/// also indexes payload.names, so that array needs one entry per rarity.
	/// </summary>
	public Disc(RarityType rarity, int itemLevel){
		_rarity = rarity;
		_projectileSpeed = 45;
		_itemLevel = itemLevel;
		switch(rarity){
			case RarityType.Common : _range = 15; break;
			case RarityType.Uncommon : _range = 17; break;
			case RarityType.Rare : _range = 19; break;
			case RarityType.Epic : _range = 22; break;
			case RarityType.Unique : _range = 24; break;
		}
		
		_cooldown = 0.5f;
		
		_itemLevel = itemLevel;
		var payloadList = (List<PayloadValues>)ItemValuesManager.instance.CustomWeapons["Disc"];

		// Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can come
		// up; an empty list makes the lookup below throw.
		var index = Random.Range(0, payloadList.Count);
		var payload = payloadList[index];

		_name = payload.names[(int)rarity];
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, rarity);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		// Copying into a new table keeps this weapon's affixes separate from the table in the
		// shared payload list.
		_affixes = new Hashtable(payload.affixes.Count);
		foreach (DictionaryEntry entry in payload.affixes) _affixes[entry.Key] = entry.Value;
		_cooldown = 0.5f;
		var cooldownRatio = 1 / payload.speedRatio;
		_cooldown *= cooldownRatio;
		this.DetermineValue();
	}
	
	protected override String getWeaponType() { return "Disc"; }

	/// <summary>
	/// A disc that still exists while the button is held since firing blocks input; after a release
	/// the next press tells it to return; with no disc, a new one fires if the cooldown has passed
	/// and RAM is paid. A destroyed disc tests false in Unity, which reopens the firing path.
	/// </summary>
	public override void TryAbility(){
		if(_discInFlight &&  !_doneButtonUp){ return; }
		if(_discInFlight && _doneButtonUp){
			_discInFlight.SendMessage("ReturnToOriginator", SendMessageOptions.DontRequireReceiver );
			_doneButtonUp = false;
			return;
		} else {
			// The next attack time is set before RAM is checked, so a press refused for lack of
			// RAM still starts the cooldown.
			if(Time.time > _nextAttackTime){ _nextAttackTime = Time.time + getCooldownFinal(); }else{ return; }
			if(!inventory.SubRAM(getRamConsumed())){ return; }
			// The button must be released again before a later press can recall this disc.
			_doneButtonUp = false;
			SoundManager.Play(PrefabContainer.instance.getLaserSound(), pitchVariance(), 0.75f);
			FireProjectile();
		}
	}
	
	public override void ButtonUp(){
		_doneButtonUp = true;
	}
	
	/// <summary>
	/// Aims at a point getRangeFinal() ahead of the camera, pulled in to one unit past the first
	/// hit. Example: range 15 aims 15 units out; the ray reaches only 14, and a hit at 8 moves the
	/// aim to 9.
	/// </summary>
	protected override void FireProjectile(){
		Vector3 reticlePosition = Camera.main.transform.position + Camera.main.transform.forward * (getRangeFinal());
		RaycastHit hit;
		// Inverts the three layer bits, so objects on Sensors, EnemySensors or Projectiles never
		// stop the aim ray.
		LayerMask layerMask = ~((1<<LayerMask.NameToLayer("Sensors"))|(1<<LayerMask.NameToLayer("EnemySensors"))|(1<<LayerMask.NameToLayer("Projectiles")));
		if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, getRangeFinal()-1, layerMask)){
			reticlePosition = hit.point + 1 * Camera.main.transform.forward;
		}
		
		var location = Player.Find("Head/Main Camera/WeaponSlot").transform;
		GameObject disc = SpawnManager.NetworkSpawn(getPrefab(), location.position, Camera.main.transform.rotation);
		disc.transform.LookAt(reticlePosition);
		// Reparenting to Temporary Objects lets the disc move independently of the player.
		disc.transform.parent = GameObject.Find("Temporary Objects").transform;
		_discInFlight = disc;
		disc.SendMessage("setTarget", reticlePosition, SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setOriginator", location, SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setUp", Camera.main.transform.up, SendMessageOptions.DontRequireReceiver);
		// RAM and knockback are divided by getProjectileCount() so each projectile carries its
		// share.
		disc.SendMessage("setRamConsumed", getRamConsumed()/getProjectileCount(), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setRange", getRangeFinal(), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setSpeed", getProjectileSpeed(), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setChanceToPierce", inventory.GetAffixTotal(Affix.ChanceToPierce, this), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setKnockback", inventory.GetAffixTotal(Affix.Knockback, this)/getProjectileCount(), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setDrunk", inventory.GetAffixTotal(Affix.Drunk, this), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setHoming", inventory.GetAffixTotal(Affix.Homing, this), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setChanceToRicochet", inventory.GetAffixTotal(Affix.ChanceToRicochet, this), SendMessageOptions.DontRequireReceiver);
		disc.SendMessage("setDamage", getDamageFinal(), SendMessageOptions.DontRequireReceiver);
	}
	public override void Main(){}
}

[Serializable]
[SerializeAll]
public class Lasgun : Weapon {
	[DoNotSerialize]
	protected float _damageScale;
	[DoNotSerialize]
	protected GameObject _laser;
	[DoNotSerialize]
	public float TimeToActivate;
	
	public Lasgun(){
		_damageScale = 0.1f;
		_rarity = RarityType.Common;
		_cooldown = _damageScale;
		_accuracy = 100;
		_pitch = Random.Range(1.5f, 2f);
		_range = 15;
		_itemLevel = 1;
		_name = "Lasgun";
		_projectileType = PayloadIndex.LasgunLaser;
		_icon = IconIndex.Lasgun;
		_minDamage = 1;
		_maxDamage = 2;
		_ramConsumed = 1;
		_specialProperties = "";
		_weaponSound = LaserSoundIndex.Laser;
		this.DetermineValue();
	}
	
	public Lasgun(RarityType rarity, int itemLevel){
		_damageScale = 0.1f;
		_rarity = rarity;
		_cooldown = _damageScale;
		_accuracy = 100;
		_itemLevel = itemLevel;
		_pitch = Random.Range(1.5f, 2f);
		switch(rarity){
			case RarityType.Common : _range = 15; break;
			case RarityType.Uncommon : _range = 18; break;
			case RarityType.Rare : _range = 21; break;
			case RarityType.Epic : _range = 23; break;
			case RarityType.Unique : _range = 25; break;
		}
		_itemLevel = itemLevel;
		
		var payloadList = (List<PayloadValues>)ItemValuesManager.instance.CustomWeapons["Lasgun"];

		var index = Random.Range(0, payloadList.Count);
		var payload = payloadList[index];
		
		_name = payload.names[(int)rarity];
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, rarity);
		// Raising max to at least min keeps the damage range ordered whatever the generator
		// returned.
		_maxDamage = Mathf.Max(_maxDamage, _minDamage);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new Hashtable(payload.affixes.Count);
		foreach (DictionaryEntry entry in payload.affixes) _affixes[entry.Key] = entry.Value;
		
		this.DetermineValue();
	}
	
	public override float getDamageScale() { return _damageScale; }
	public virtual float getTickRate() { return _damageScale; }

	/// <summary>
	/// Each AttackSpeed point adds 0.5 percent: a total of 20 multiplies by 1.1, turning 10 into
	/// 11. The maximum below scales identically.
	/// </summary>
	public override float getMinDamageFinal(){//returns minDamage after affix multipliers
		float dmg = base.getMinDamageFinal();
		var multi = 1+inventory.GetAffixTotal(Affix.AttackSpeed, this)*0.005f;
		dmg *= multi;
		return dmg;
	}
		
	public override float getMaxDamageFinal(){//returns maxDamage after affix multipliers
		float dmg = base.getMaxDamageFinal();
		var multi = 1+inventory.GetAffixTotal(Affix.AttackSpeed, this)*0.005f;
		dmg *= multi;
		return dmg;
	}
	
	/// <summary>
	/// Adds a quarter unit per WeaponRange point: base 15 with 8 points gives 17.
	/// </summary>
	public override float getRangeFinal(){//returns range after affix multipliers
		return _range + (.25f)*inventory.GetAffixTotal(Affix.WeaponRange, this);
	}
	
		// Sets text to be shown when hovering over item with the mouse.
	public override String ToolTip(){
		var toolTip = _name;
		toolTip += "\n";
		toolTip += _rarity;
		toolTip += " ";
		toolTip += getWeaponType();
		toolTip += " <color=red>[Weapon]</color>";
		toolTip += "\n----------\n";
		toolTip += ("DPS: " + getDPS() + "\n"); 
		toolTip += ("Damage Per Tick: " + getMinDamage() + " - " + getMaxDamage() + "\n"); 
		toolTip += ("Accuracy: " + _accuracy + "\n"); 
		toolTip += ("Cooldown: " + getCooldown() + ", Range: " + getRange() + "\n"); 
		toolTip += ("RAM Per Second: " + _ramConsumed + "\n");
		toolTip += GetSpecialPropertiesTooltip();
		toolTip += GetAffixTooltip();
		toolTip += GetFlavorText();
		toolTip += GetValueTooltip();
		return toolTip;
	}
	
	/// <summary>
	/// _active blocks a second laser; RAM is paid once on activation, and a failed payment leaves
	/// the weapon inactive.
	/// </summary>
	public override void TryAbility(){
		if(_active){ return; }
		if(!inventory.SubRAM(getRamConsumed())){ return; }
		_active = true;
		FireLasgun();
	}
	
	/// <summary>
	/// Aims along the screen-centre ray moved to the weapon slot, up to 1000 units and unmasked;
	/// with no hit the laser keeps its spawn rotation. Parenting to the slot makes it follow the
	/// view.
	/// </summary>
	public virtual void FireLasgun(){
		var location = Player.Find("Head/Main Camera/WeaponSlot").transform;
		_laser = SpawnManager.NetworkSpawn(getPrefab(), location.position, Camera.main.transform.rotation);
		Ray direction = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		direction.origin = location.position;
		RaycastHit hit;
		if(Physics.Raycast(direction , out hit, 1000)) _laser.transform.LookAt(hit.point);
		_laser.transform.parent = location;
		_laser.SendMessage("setRange", getRangeFinal(), SendMessageOptions.DontRequireReceiver);
		// Knockback total is scaled by 0.1: 30 points send 3.
		_laser.SendMessage("setKnockback", inventory.GetAffixTotal(Affix.Knockback, this) * _damageScale, SendMessageOptions.DontRequireReceiver);
		_laser.SendMessage("setDamage", getDamageFinal(), SendMessageOptions.DontRequireReceiver);
		// Unlike the messages above, this one requires a receiver, so Unity reports an error if
		// the laser has no setLasgun.
		_laser.SendMessage("setLasgun", this);
	}
	
	/// <summary>
	/// Acts only while active; a laser already destroyed tests false, so Die is sent only to a live
	/// one.
	/// </summary>
	public override void Deactivate() { 
		if(_active){
			if(_laser){
				_laser.SendMessage("Die");
				_laser = null;
			}
			_active = false;
		}
	}
	
	public override void ButtonUp() { Deactivate(); }
	
	protected override String getWeaponType() { return "Lasgun"; }
	public override void Main(){}
}

[Serializable]
[SerializeAll]
public class Mine : Weapon {
	protected String _minePrefab;
	[DoNotSerialize]
	private int _maxMines;
	/// <summary>
	/// Mines in placement order; destroyed ones compare equal to null until RemoveDeadMines drops
	/// them.
	/// </summary>
	[DoNotSerialize]
	private List<GameObject> _currentMines = new List<GameObject>();
	
	public Mine(){
		_maxMines = 6;
		_currentMines = new List<GameObject>();
		_rarity = RarityType.Common;
		_icon = IconIndex.Mine;
		_minePrefab = AbilityContainer.instance.getAbilityParticle(2);
		_cooldown = 0.5f;
		_itemLevel = 1;
		_minDamage = 5;
		_maxDamage = 10;
		_ramConsumed = 1;
	}

	public Mine(RarityType rarity, int itemLevel){
		_maxMines = 6;
		_currentMines = new List<GameObject>();
		_rarity = rarity;
		_icon = IconIndex.Mine;
		_minePrefab = AbilityContainer.instance.getAbilityParticle(2);
		_cooldown = 0.5f;
		_itemLevel = itemLevel;
		
		var payloadList = (List<PayloadValues>)ItemValuesManager.instance.CustomWeapons["Mine"];
		
		var index = Random.Range(0, payloadList.Count);
		var payload = payloadList[index];
		
		_icon = payload.icon;
		_name = payload.names[(int)rarity];
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, rarity);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new Hashtable(payload.affixes.Count);
		foreach (DictionaryEntry entry in payload.affixes) _affixes[entry.Key] = entry.Value;
		var cooldownRatio = 1 / payload.speedRatio;
		_cooldown *= cooldownRatio;
		this.DetermineValue();
	}
	
	
	// Sets text to be shown when hovering over item with the mouse.
	public override String ToolTip(){
		var toolTip = _name;
		toolTip += "\n";
		toolTip += _rarity;
		toolTip += " Explosive <color=magenta>Mine</color>\n";
		toolTip += "----------\n";
		toolTip += ("DPS: " + getDPS() + "\n"); 
		toolTip += ("Damage: " + getMinDamage() + " - " + getMaxDamage() + "\n");
		toolTip += ("Cooldown: " + getCooldown() + "\n");
		toolTip += GetRAMToolTip();
		toolTip += GetSpecialPropertiesTooltip();
		// Same limit canUnequip enforces: more than one mine out.
		if(_currentMines.Count > 1) toolTip += "<color=red>Can't Unequip: Mines out!</color>\n";
		toolTip += GetAffixTooltip();
		toolTip += "What was that clicking sound?\n";
		toolTip += GetValueTooltip();
		return toolTip;
	}
	
	public override void TryAbility(){
		// The && short-circuits, so RAM is charged only after the cooldown passes, and the
		// cooldown restarts only when RAM was paid.
		if(Time.time > _nextAttackTime && inventory.SubRAM(getRamConsumed())){ _nextAttackTime = Time.time + getCooldown(); }else{ return; }
		// Pruning first keeps destroyed mines from counting toward the cap.
		RemoveDeadMines();
		// At the cap, index 0 is the oldest: a seventh placement removes the first and leaves
		// mines two to seven.
		if(_currentMines.Count >= _maxMines) { 
			_currentMines[0].SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			_currentMines.RemoveAt(0);
		}
		var location = Player.transform.position;
		GameObject mine = SpawnManager.NetworkSpawn(_minePrefab, location, Quaternion.identity);
		_currentMines.Add(mine);
		mine.transform.parent = GameObject.Find("Temporary Objects").transform;
		MineManager manager = mine.GetComponent(typeof(MineManager)) as MineManager;
		DamagePacket packet = getDamageFinal();
		manager.SetupMine(packet, Color.white, 10, getRamConsumed());
		var cube = mine.transform.FindChild("Cube");
		// Stops the mine's Cube child colliding with the player standing where it was placed;
		// skipped when the child is missing.
		if(cube )Physics.IgnoreCollision(cube.collider, Player.collider);
	}
	
	/// <summary>
	/// Unequipping needs zero or one live mine, counted after pruning.
	/// </summary>
	public override bool canUnequip() {
		RemoveDeadMines();
		return (_currentMines.Count <= 1);
	}
	
	private void RemoveDeadMines(){
		// Stepping i back after RemoveAt rechecks the element shifted into slot i; otherwise one
		// of two adjacent destroyed mines would survive.
		for(var i = 0; i < _currentMines.Count; i++){
			if(_currentMines[i] == null){
				_currentMines.RemoveAt(i);
				i--;
			}
		}
	}
	
	public override void ButtonUp() { Deactivate(); }
	public override void Main(){}
}

[Serializable]
[SerializeAll]
public class Shotgun : Weapon {
	
	public Shotgun() : this(RarityType.Common, new Payload()){
	}
	
	/// <summary>
	/// Integer Random.Range excludes the top: accuracy 55 to 74, range 13 to 18, 4 to 7 pellets;
	/// float rolls include both ends.
	/// </summary>
	public Shotgun(RarityType rarity, Payload payload){
		_rarity = rarity;
		_cooldown = Random.Range(0.5f, 0.66f);
		_accuracy = Random.Range(55,75);
		_range = Random.Range(13, 19);
		_projectileSpeed = 40;
		_pitch = Random.Range(0.25f, 0.5f);
		_projectileCount = Random.Range(4, 8);
		
		_cooldown *= payload.cooldownRatio;
		// Example: cooldown 0.6 after the payload ratio and 5 pellets give 0.6 / 1.0 = 0.6, so
		// payload damage 10 becomes 6 per pellet; results below 1 are raised to 1.
		float cooldownRatio = _cooldown/(0.2f*_projectileCount); //multilf pellet fires slightly faster per pellet than snipr
		
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_name = payload.name;
		_minDamage = (int)Mathf.Max(1, cooldownRatio * payload.minDamage);
		_maxDamage = (int)Mathf.Max(1, cooldownRatio * payload.maxDamage);
		_ramConsumed = (int)Mathf.Max(1, Mathf.Round(payload.ramConsumed));
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = payload.affixes;
		_itemLevel = payload.itemLevel;
		
		this.DetermineValue();
	}
	/// <summary>
	/// Adds Accuracy affixes, truncates toward zero, then caps at 90: base 70 plus 25 gives 90.
	/// </summary>
	public override float getAccuracy(){
		float accuracy = _accuracy + inventory.GetAffixTotal(Affix.Accuracy, this);
		accuracy = (int)accuracy;
		accuracy = Mathf.Clamp(accuracy, 0, 90);
		return accuracy;
	}
	
	protected override String getWeaponType() { return "Shotgun"; }
	public override void Main() {}
}

[Serializable]
[SerializeAll]
public class Sniper : Weapon {
		
	public Sniper() : this(RarityType.Common, new Payload()){
	}
	
	/// <summary>
	/// Accuracy rolls 92 to 96 and range 50 to 74.
	/// </summary>
	public Sniper(RarityType rarity, Payload payload){
		_rarity = rarity;
		_cooldown = Random.Range(0.7f, 0.85f);
		_accuracy = Random.Range(92, 97);
		_range = Random.Range(50,75);
		_pitch = Random.Range(1.5f, 2f);
		_projectileSpeed = 60;
			
		// Uses the cooldown before payload.cooldownRatio is applied below, unlike Shotgun.
		// Example: cooldown 0.8 gives 3.2, so payload damage 5 becomes 16.
		float cooldownRatio = _cooldown/0.25f; //multilf pellet fires slightly faster per pellet than snipr
		
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_name = payload.name;
		_minDamage = (int)Mathf.Max(1, cooldownRatio * payload.minDamage);
		_maxDamage = (int)Mathf.Max(1, cooldownRatio * payload.maxDamage);
		// Payload RAM 3 gives 3.75, rounded to 4; never below 1.
		_ramConsumed = (int)Mathf.Max(1, Mathf.Round(1.25f * payload.ramConsumed));
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = payload.affixes;
		
		_cooldown *= payload.cooldownRatio;
		_itemLevel = payload.itemLevel;
		
		this.DetermineValue();
	}
	
	protected override String getWeaponType() { return "Sniper"; }
	protected override void FireProjectile(){ base.FireProjectile(); }
	public override void Main() {}
}

[Serializable]
[SerializeAll]
public class Frostbiter : Lasgun {
	
	public Frostbiter() : this(1){
	}
	
	/// <summary>
	/// With no explicit base call, Lasgun's parameterless constructor runs first, setting
	/// _damageScale to 0.1 and its starter values and calling DetermineValue; these lines then
	/// overwrite the stats and call it again.
	/// </summary>
	public Frostbiter(int itemLevel){
		_rarity = RarityType.Unique;
		_cooldown = 0.1f;
		_accuracy = 100;
		_itemLevel = itemLevel;
		_pitch = Random.Range(2f, 2.5f);
		_range = 30;
		var payloadList = (List<PayloadValues>)ItemValuesManager.instance.CustomUniqueWeapons["IceLasgun"];

		var index = Random.Range(0, payloadList.Count);
		var payload = payloadList[index];

		// Rarity is fixed to Unique, so the name always comes from that slot of payload.names.
		_name = payload.names[(int)_rarity];
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_minDamage = (int)ItemGenerator.GetMinDamage(payload, itemLevel, _rarity);
		_maxDamage = (int)ItemGenerator.GetMaxDamage(payload, itemLevel, _rarity);
		_ramConsumed = ItemGenerator.GetRamConsumed(payload, itemLevel);
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		_affixes = new Hashtable(payload.affixes.Count);
		foreach (DictionaryEntry entry in payload.affixes) _affixes[entry.Key] = entry.Value;

		this.DetermineValue();
	}
	
	/// <summary>
	/// Lasgun's tooltip includes this fixed line in place of the base special-properties text.
	/// </summary>
	protected override String GetSpecialPropertiesTooltip(){
		return "Slows Targets\n";
	}
	
	public override String GetFlavorText(){
		return "Back, you fiends!\n";
	}
	public override void Main(){}
}
