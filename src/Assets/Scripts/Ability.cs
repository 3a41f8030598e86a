/*
 * Base class for a player ability: it stores level, cooldown, duration, RAM cost, accuracy and
 * prefab. Each stat has a pair of getters, where the parameterless one forwards the current level
 * to a virtual per-level overload that subclasses can vary. TryAbility gates activation on the
 * cooldown, the level and the player's RAM, then spawns the prefab under the Temporary Objects
 * object and passes it originator, RAM, effect and duration by SendMessage. Tooltip builds its
 * text from the same per-level getters.
 */
using System;
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class Ability {
    protected int _level;
    protected string _name;
    protected float _effect;
    protected string _shortDescription;
    protected Texture2D _icon;
    protected float _cooldown;
    protected float _duration;
    protected int _ramConsumed;
    protected GameObject _prefab;

    protected int _accuracy;

    protected int _projectileCount;

    /// <summary>
    /// Absolute game time before which TryAbility refuses to fire.
    /// </summary>
    [DoNotSerialize] protected float _nextAbilityTime;

    protected Transform Player;
    protected InventoryControl inventory;

    public Ability() {
        _name = "Unnamed Ability";
        _effect = 1;
        _shortDescription = "effect";
        _cooldown = 0.1f;
        _duration = 1;
        _ramConsumed = 1;
        _accuracy = 100;
        _projectileCount = 1;
    }

    public virtual string getName() {
        return _name;
    }
    public virtual int getLevel() {
        return _level;
    }
    public virtual void addLevel() {
        _level += 1;
    }
    public virtual void addLevels(int value) { _level += value; }
    public virtual float getEffect() {
        return getEffect(_level);
    }
    protected virtual float getEffect(int level) {
        return _effect;
    }
    public virtual string getShortDescription() {
        return _shortDescription;
    }
    public virtual Texture2D getIcon() {
        // Falls back to icon 0 from PrefabContainer when no icon is assigned.
        return (_icon) ? _icon : PrefabContainer.instance.getIcon(0);
    }

    public virtual float getCooldown() {
        return getCooldown(_level);
    }
    public virtual float getCooldown(int level) {
        return _cooldown;
    }

    public virtual float getDuration() {
        return getDuration(_level);
    }
    public virtual float getDuration(int level) {
        return _duration;
    }

    public virtual int getRamConsumed() {
        return getRamConsumed(_level);
    }
    public virtual int getRamConsumed(int level) {
        return _ramConsumed;
    }
    public virtual int getTotalRamConsumed() {
        return getTotalRamConsumed(_level);
    }
    public virtual int getTotalRamConsumed(int level) {
        // Total RAM equals the per-level cost here; overrides may differ.
        return getRamConsumed(level);
    }
    public virtual float getDPS() {
        return getDPS(_level);
    }
    public virtual float getDPS(int level) {
        return 0;
    }
    public virtual float getMinDamage() {
        return getMinDamage(_level);
    }
    public virtual float getMinDamage(int level) {
        return 0;
    }
    public virtual float getMaxDamage() {
        return getMaxDamage(_level);
    }
    public virtual float getMaxDamage(int level) {
        return 0;
    }

    public virtual float getAccuracy() { return getAccuracy(_level); }
    public virtual float getAccuracy(int level) {
        // Needs inventory set by SetupLinks first. Base accuracy plus the inventory's Accuracy
        // affix total is truncated and clamped to 0..100; for example 100 + 7.6 gives 107 then
        // 100, and 100 - 30.5 gives 69.5 then 69.
        float accuracy = _accuracy + inventory.GetAffixTotal(Affix.Accuracy);
        accuracy = (int)accuracy;
        accuracy = Mathf.Clamp(accuracy, 0, 100);
        return accuracy;
    }

    public virtual int getProjectileCount() { return getProjectileCount(_level); }
    public virtual int getProjectileCount(int level) {
        return _projectileCount;
    }

    public virtual void SetupLinks() {
        Player = GameObject.FindWithTag("Player").transform;
        inventory = (InventoryControl)Player.GetComponent(typeof(InventoryControl));
    }

    public virtual float DeactivateTimer() {
        return 0;
    }
    public virtual void Deactivate() {}

    public virtual void TryAbility() {
        // The cooldown restarts before the level, prefab and RAM checks, so a failed attempt still
        // blocks retries; with cooldown 0.1 at time 5.0, the next try must come after 5.1.
        if(Time.time > _nextAbilityTime) _nextAbilityTime = Time.time + getCooldown();
        else return;
        // Player and inventory are found lazily by tag the first time they are needed.
        if(!Player || !inventory) SetupLinks();
        if(_level < 1) return;
        // A missing prefab or a failed RAM deduction plays the GUI error sound instead of
        // spawning.
        if(!_prefab) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
        else if(!inventory.SubRAM(getRamConsumed())) SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
        else {
            var temp = (GameObject)UnityEngine.Object.Instantiate(_prefab, Player.position, Quaternion.identity);
            // Requires a scene object named Temporary Objects; the receiver methods are optional
            // because DontRequireReceiver is used.
            temp.transform.parent = GameObject.Find(@"Temporary Objects").transform;
            temp.SendMessage(@"setOriginator", Player, SendMessageOptions.DontRequireReceiver);
            temp.SendMessage(@"setRamConsumed", getRamConsumed(), SendMessageOptions.DontRequireReceiver);
            temp.SendMessage(@"setEffect", getEffect(), SendMessageOptions.DontRequireReceiver);
            temp.SendMessage(@"setDuration", getDuration(), SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual string Tooltip() { return Tooltip(_level); }
    /// <summary>
    /// At level 0 only the name, the level 1 stats and the flavor text appear; at level 3 the level
    /// 3 block is shown before the level 4 preview.
    /// </summary>
    public virtual string Tooltip(int level) {
        string value = _name + "\n"; //Add name
        //If we have an active level, show that
        if (level > 0) {
            value += @"Level " + level + "\n";
            value += AbilityType(); //Ascension indicator, if necessary.
            value += SingleLevelTooltip(level); //Display all the values at that level.
            value += "----------\n";
        }
        //Now let's show the values at the next level.
        value += @"Next Level: " + (level + 1) + "\n";
        value += SingleLevelTooltip(level + 1);
        value += "----------\n";
        value += FlavorText();
        return value;
    }
    protected virtual string AbilityType() { return string.Empty; }
    protected virtual string SingleLevelTooltip(int level) {
        string value = string.Empty;
        value += @"Cooldown: " + getCooldown(level) + @", Duration: " + getDuration(level) + "\n";
        value += @"RAM used: " + getRamConsumed(level) + "\n";
        return value;
    }
    protected virtual string DPSTooltip(int level) { return string.Empty; }
    protected virtual string FlavorText() { return string.Empty; }
}
