/*
 * Holds a shield pool that absorbs damage before it reaches the caller. AddShield and RemoveShield
 * change the maximum, damage drains the current value, and Update regenerates it. Only the Photon
 * owner changes these values. After each change the owner sends SetShieldValues to the other
 * clients, which just copy what they receive.
 */
#pragma warning disable 1591

using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ShieldManager : Photon.MonoBehaviour
{
    private int _maxShield = 0;

    private float _currentShield;

    private int _regenAmount = 1;

    private int _regenInterval = 1;

    private float _nextRegenTime;

    private int _regenDelay = 2;

    public virtual void Update()
    {
        RegenShield();
    }

    private void RegenShield()
    {
        if (photonView.isMine)
        {
            if (Time.time >= _nextRegenTime)
            {
                _nextRegenTime = Time.time + _regenInterval;
                float previousShield = _currentShield;
                // Each interval adds _regenAmount, capped at _maxShield.
                _currentShield = Mathf.Min(_maxShield, _currentShield + _regenAmount);
                // The RPC is sent only when the value changed, which avoids a message every
                // interval at full shield.
                if (previousShield != _currentShield)
                    photonView.RPC("SetShieldValues", PhotonTargets.Others, new object[]{_currentShield, _maxShield});
            }
        }
    }

    public virtual DamagePacket DamageShield(DamagePacket packet)
    {
        // Negative damage, and any call on a non-owner, returns the packet unchanged.
        return ((packet.Damage < 0 || !photonView.isMine)
            ? packet
            : DamageShieldreal(packet));
    }

    private DamagePacket DamageShieldreal(DamagePacket packet)
    {
        // Damage pushes regeneration back by at least _regenDelay seconds from now.
        _nextRegenTime = Mathf.Max(_nextRegenTime, Time.time + _regenDelay);
        float startValue = _currentShield;
        _currentShield -= packet.Damage;
        float finalDamage = 0;
        if (_currentShield < 0)
        {
            // For example, shield 10 and damage 25 leaves -15, so 15 damage passes through and the
            // shield ends at 0. Damage the shield fully covers returns 0.
            finalDamage = packet.Damage - startValue;
            _currentShield = 0;
        }
        packet.Damage = finalDamage;
        photonView.RPC("SetShieldValues", PhotonTargets.Others, new object[]{_currentShield, _maxShield});
        return packet;
    }

    public virtual void AddShield(int value)
    {
        if (photonView.isMine)
        {
            _maxShield += value;
            _currentShield += value;
            photonView.RPC("SetShieldValues", PhotonTargets.Others, new object[]{_currentShield, _maxShield});
        }
    }

    public virtual void RemoveShield(int value)
    {
        if (photonView.isMine)
        {
            // The maximum never goes below zero, and the current value is clamped down to the new
            // maximum.
            _maxShield = Mathf.Max(0, _maxShield - value);
            _currentShield = Mathf.Min(_currentShield, _maxShield);
            photonView.RPC("SetShieldValues", PhotonTargets.Others, new object[]{_currentShield, _maxShield});
        }
    }

    public virtual int getMaxShield()
    {
        return _maxShield;
    }

    /// <summary>
    /// Changes only the local maximum, leaving the current shield alone and sending no RPC.
    /// </summary>
    public virtual void setMaxShield(int value)
    {
        _maxShield = value;
    }

    public virtual float getCurrentShield()
    {
        return _currentShield;
    }

    public virtual void setRegenAmount(int value)
    {
        _regenAmount = value;
    }

    public virtual void setRegenDelay(int value)
    {
        _regenDelay = value;
    }

    [RPC]
    private void SetShieldValues(float current, int max)
    {
        _currentShield = current;
        _maxShield = max;
    }
}
#pragma warning restore 1591
