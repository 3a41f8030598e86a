/*
 * Base weapon item: it holds damage, projectile, range, accuracy and sound stats, and derives
 * final values by adding inventory affix totals. TryAbility checks the attack timer and RAM, then
 * calls FireProjectile once per projectile. Each call spawns getPrefab()'s object over the network
 * at the main camera with random spread, and sends it per-projectile damage, RAM, range and affix
 * values. Subclasses adjust behaviour through overridable hooks such as getPrefab, getDamageScale,
 * getWeaponType and GetFlavorText. DetermineValue reads getDPS, so constructors set stats before
 * calling it.
 */
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class Weapon : Item {
	protected int _minDamage = 1;
	protected int _maxDamage = 1;
	protected PayloadIndex _projectileType;
	protected string _prefab;
	protected int _projectileSpeed = 40;
	protected int _range = 30;
	protected int _accuracy = 100;
	protected int _projectileCount = 1;
	/// <summary>
	/// Rolled per instance; constructors that assign _pitch overwrite it.
	/// </summary>
	protected float _pitch = Random.Range(0.75f,1.25f);
	protected LaserSoundIndex _weaponSound = LaserSoundIndex.Laser;

	public Weapon() {
		new Weapon(RarityType.Common, new Payload());
	}
	
	public Weapon(RarityType rarity, Payload payload) {
		_rarity = rarity;
		_cooldown = Random.Range(0.2f, 0.3f);
		
		
		_accuracy = Random.Range(85, 93);
		_projectileType = payload.projectileType;
		_icon = payload.icon;
		_name = payload.name;
		_minDamage = payload.minDamage;
		_maxDamage = payload.maxDamage;
		// Generic weapons pay 60% of the payload's RAM, rounded and at least 1: 4 becomes 2.4 → 2.
		_ramConsumed = (int)Mathf.Max(1, Mathf.Round(payload.ramConsumed * 0.6f));
		_specialProperties = payload.specialProperties;
		_weaponSound = payload.soundIndex;
		// Keeps the payload's own affix table, whereas the unique constructors copy entries into a
		// new Hashtable.
		_affixes = payload.affixes;
		
		// Scales the 0.2–0.3 random roll above.
		_cooldown *= payload.cooldownRatio;
		
		_itemLevel = payload.itemLevel;
		
		DetermineValue();
	}

	// public
	public override int getRamConsumed() {
		return _ramConsumed;
	}
	
	public virtual int getRange() {
		return _range;
	}
	
	public virtual float getRangeFinal() {
		return _range + inventory.GetAffixTotal(Affix.WeaponRange, this);
	}
	
	public virtual int getProjectileSpeed() {
		return _projectileSpeed;
	}
	
	public virtual int getProjectileCount() {
		return _projectileCount;
	}
	
	public override DamagePacket getDamageFinal() {
		float minDamage = getMinDamageFinal();
		float maxDamage = getMaxDamageFinal();
		// Float Random.Range includes both bounds.
		float damage = Random.Range(minDamage, maxDamage);
		
		bool critical = false;

		if (isCrit()) {
			critical = true;
			// The crit multiplier is a percentage: 200 doubles the hit.
			float critMultiplier = inventory.GetCritMultiplier(this)/100;
			damage *= critMultiplier;
		}
		
		var damagePacket = new DamagePacket(damage, PhotonViewHelper.GetViewID(Player), critical);
		return damagePacket;
	}
	
	// base
	public override float getMinDamage() {
		return _minDamage;
	}

	// final
	public virtual float getMinDamageFinal() {
		float flatAmount = 0;
		float percentAmount = 0;
		if (inventory) {
			// The flat bonus is split across projectiles so a volley gains the same total. 14 flat
			// over 7 pellets adds 2 each; with base min 10 and 50% bonus, (10 + 2) × 1.5 = 18.
			flatAmount = inventory.GetAffixTotal(Affix.WeaponDamageFlat, this) / getProjectileCount();
			percentAmount = inventory.GetAffixTotal(Affix.WeaponDamagePercentage, this) * 0.01f;
		}
		var minDamage = (getMinDamage() + flatAmount * getDamageScale())*(1+percentAmount);
		return minDamage;
	}

	// base
	public override float getMaxDamage() {
		return _maxDamage;
	}
	
	// final
	public virtual float getMaxDamageFinal() {
		float flatAmount = 0;
		float percentAmount = 0;
		if (inventory) {
			flatAmount = inventory.GetAffixTotal(Affix.WeaponDamageFlat, this) / getProjectileCount();
			percentAmount = inventory.GetAffixTotal(Affix.WeaponDamagePercentage, this) * 0.01f;
		}
		var maxDamage = (getMaxDamage() + flatAmount * getDamageScale())*(1+percentAmount);
		return maxDamage;
	}
	
	public virtual float getDamageScale() {
		return 1f;
	}
	
	public virtual string getPrefab() {
		if (string.IsNullOrEmpty(_prefab))
			_prefab = PrefabContainer.instance.getPayload(_projectileType);
		
		return _prefab;
	}
	
	public override float getDPS() {
		float avgDamage = (getMinDamage() + getMaxDamage()) * 0.5f;
		avgDamage *= getProjectileCount();
		// Uses base stats only, without inventory: damage 10–15 at cooldown 0.05 gives 12.5 / 0.05
		// = 250.
		float dps = avgDamage / getCooldown();
		dps = Mathf.Round(dps * 100) / 100;
		return dps;
	}
	
	public override float getDPSFinal() {
		float avgDamage = (getMinDamageFinal() + getMaxDamageFinal()) * 0.5f;
		avgDamage *= getProjectileCount();
		float dps = avgDamage / getCooldownFinal();
		float critChance = inventory.GetCritChance(this)*0.01f;
		float critMultiplier = inventory.GetCritMultiplier(this)*0.01f;
		
		// Expected DPS is dps × (c·m + 1 − c). For dps 100, 20% chance and 200% multiplier that
		// gives 40 + 80 = 120.
		var successfulCrits = dps * critChance * critMultiplier;
		var failedCrits = dps * (1-critChance);
		
		dps = successfulCrits + failedCrits;
		dps = Mathf.Round(dps * 100) / 100;
		return dps;
	}

	public virtual float getAccuracy() {
		float accuracy = (_accuracy + inventory.GetAffixTotal(Affix.Accuracy, this));
		// Made whole via parseInt, then clamped to 0–100 so FireProjectile's spread stays between
		// 0 and 22.5 degrees.
		accuracy = UnityScript.Lang.UnityBuiltins.parseInt(accuracy);
		accuracy = Mathf.Clamp(accuracy, 0, 100);
		return accuracy;
	}
	
	public override void DetermineValue() {
		base.DetermineValue();
		// Adds twice the base DPS to the Item value, so damage, projectile count and cooldown must
		// already be set.
		_value = (int)(_value + 2*getDPS());
	}

	public override string ToolTip() {
		var info = _name + "\n" + _rarity + " " + getWeaponType() + " <color=magenta>[Weapon]</color>";
		info += "\n----------\n";
		info += "DPS: " + getDPS() + "\n";
		info += "Damage: ";
		// Multi-projectile weapons show per-projectile damage as (min - max)xN.
		if (getProjectileCount() > 1) info += "(";
		info += getMinDamage() + " - " + getMaxDamage();
		if (getProjectileCount() > 1) info += ")x" + getProjectileCount();
		info += "\n";
		info += "Accuracy: " + _accuracy + "\n";
		info += "Cooldown: " + getCooldown() + ", Range: " + getRange() + "\n";
		info += GetRAMToolTip();
		info += GetSpecialPropertiesTooltip();
		info += GetAffixTooltip();
		info += GetFlavorText();
		info += GetValueTooltip();
		return info;
	}
	
	public virtual string GetFlavorText() {
		return string.Empty;
	}
	
	protected virtual string getWeaponType() {
		return "Machinegun";
	}

	protected virtual float pitchVariance() {
		return Random.Range(0.8f * _pitch, _pitch * 1.2f);
	}

	public override void TryAbility() {
		// Short-circuit order matters: RAM is subtracted only once the cooldown has elapsed, and a
		// failed SubRAM leaves the timer unchanged.
		if (Time.time < _nextAttackTime || !inventory.SubRAM(getRamConsumed()))
			return;
		var cooldownFinal = getCooldownFinal();
		_nextAttackTime = Time.time + cooldownFinal;

		for (int i = 0; i < getProjectileCount(); i++) {
			if (i == 0) {
				// Plays one sound per volley, with pitch within ±20% of _pitch.
				SoundManager.Play(PrefabContainer.instance.getLaserSound(_weaponSound), pitchVariance(), 0.75f);
			}
			FireProjectile();
		}

		// Shake grows with _cooldown (capped at 1.5) and with volleys over 4 pellets. For example,
		// 7 pellets at 0.4 s kick 2 × 0.4 × 1.75 = 1.4.
		var projectiles = Mathf.Max(1, getProjectileCount()*.25f);
		CameraShakeManager.instance.Kick(2 * Mathf.Min(1.5f, _cooldown) * projectiles);
	}

	protected virtual void FireProjectile() {
		// Spread half-angle in degrees on each axis: accuracy 65 gives ±7.875, and 100 gives none.
		var range = (100-getAccuracy())*.225f;
		var randHeading = Quaternion.Euler(Random.Range(-range, range), Random.Range(-range, range), 0);
		var mainCam = Camera.main;
		var projectile = SpawnManager.NetworkSpawn(getPrefab(), mainCam.transform.position, mainCam.transform.rotation * randHeading);
		projectile.transform.parent = GameObject.Find("Temporary Objects").transform;
		// Rolled per projectile, so each pellet gets its own damage and crit.
		var damagePacket = getDamageFinal();
		// Float division splits RAM evenly across pellets: 3 over 7 is about 0.43 each.
		var ram = (1f*getRamConsumed() / getProjectileCount());
		// DontRequireReceiver lets prefabs without a matching handler ignore any of these
		// messages.
		projectile.SendMessage("setRamConsumed", ram, SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setRange", getRangeFinal(), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setSpeed", getProjectileSpeed(), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setChanceToPierce", inventory.GetAffixTotal(Affix.ChanceToPierce, this), SendMessageOptions.DontRequireReceiver);
		// Knockback is divided per pellet, like RAM and flat damage.
		projectile.SendMessage("setKnockback", inventory.GetAffixTotal(Affix.Knockback, this)/getProjectileCount(), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setDrunk", inventory.GetAffixTotal(Affix.Drunk, this), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setHoming", inventory.GetAffixTotal(Affix.Homing, this), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setChanceToRicochet", inventory.GetAffixTotal(Affix.ChanceToRicochet, this), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setChanceToColorize", inventory.GetAffixTotal(Affix.ChanceToColorize, this), SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setDamage", damagePacket, SendMessageOptions.DontRequireReceiver);
	}
}
