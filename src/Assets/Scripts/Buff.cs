/*
 * Timed status component: Initialize copies originator and effect from a BuffPacket, Start
 * schedules Die through Invoke when the buff expires, and Die removes only this component.
 * Subclasses override the flag getters to immobilize, stun or slow.
 */
using UnityEngine;

[System.Serializable]
public class Buff : MonoBehaviour {
    protected bool _expires;
    protected bool _debuff;
    protected float _duration;
    protected float _effect;
    protected float _deathTimerStart;
    protected int _originator;
    protected string _name;
    protected IconIndex _icon;

    public Buff() {
        _expires = true;
        _originator = -1;
        _name = "Default Buff";
        _icon = IconIndex.Laser;
    }

    public virtual void Awake() {}

    public virtual void Initialize(BuffPacket buffPacket) {
        _originator = buffPacket.Originator;

        // Duration is fixed at 3 seconds regardless of the packet.
        _duration = 3;
        _effect = buffPacket.Effect;
    }

    public virtual void Start() {
        if (_expires) DieAfterDuration();
    }

    public virtual void Die() {
        // Destroys only the Buff component, leaving its GameObject in place.
        Object.Destroy(this);
    }

    public virtual void Refresh(BuffPacket buffPacket) {}

    public virtual void Cancel() {
        // Only beneficial buffs can be cancelled; debuffs ignore the request.
        if (!isDebuff()) Die();
    }

    public virtual bool Immobilizes() {
        return false;
    }
    public virtual bool Stuns() {
        return false;
    }
    public virtual float Slows() {
        return 0;
    }
    public virtual float getEffect() {
        return _effect;
    }
    public virtual Texture2D getIcon() {
        return PrefabContainer.instance.getIcon((int)_icon);
    }
    public virtual float getTimeRemaining() {
        // Clamped to 0..duration; with duration 3 started at time 10, time 11.5 gives 1.5 and time
        // 14 gives 0.
        float timeRemaining = Mathf.Max(0, _duration + _deathTimerStart - Time.time);
        return (timeRemaining < 0 || timeRemaining > _duration) ? 0 : timeRemaining;
    }
    public virtual string getTooltip() {
        return string.Empty;
    }
    public virtual bool isDebuff() {
        return _debuff;
    }

    public virtual void DieAfterDuration() {
        _deathTimerStart = Time.time;
        Invoke(@"Die", _duration);
    }
}
