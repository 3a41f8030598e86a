/*
 * Tracks a float health pool for one object and applies incoming DamagePackets. Packets from the
 * object's own originator are ignored, and an attached ShieldManager may absorb damage first. The
 * hit then either kills the object through a Die message or spawns floating damage text.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class HealthManager : MonoBehaviour
{

    private int _maxHealth;
    private float _currentHealth;
    private Transform _originator;
    
    public HealthManager()
    {
        _maxHealth = 10;
        _currentHealth = _maxHealth;
    }
    
    public virtual void SetOriginator(Transform value)
    {
        _originator = value;
    }

    public virtual void SetMaxHealth(int value)
    {
        _maxHealth = value;
        // Changing the maximum also refills current health.
        _currentHealth = _maxHealth;
    }

    public virtual void TakeDamage(DamagePacket packet)
    {
        // Once health is at or below zero, further hits are ignored, so Die is sent once until
        // health is reset.
        if (!(_currentHealth>0))
        {
            return ;
        }
        if (_originator && RuntimeServices.EqualityOperator(packet.Originator, _originator))
        {
            return ;
        }
        ShieldManager shield = (ShieldManager)GetComponent(typeof(ShieldManager));
        if (shield)
        {
            packet = shield.DamageShield(packet);
        }
        int oldHealth = (int)_currentHealth;
        _currentHealth -= packet.Damage;
        // Negative damage heals, capped at the maximum.
        if (!(_currentHealth<=_maxHealth))
        {
        	_currentHealth = _maxHealth;
        }
        else
        {
            if (!(_currentHealth>0))
            {
                transform.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // The floating text shows the drop in whole points. For example, 7.6 hit by 0.5
                // becomes 7.1; both truncate to 7, so no text appears.
                int newHealth = (int)_currentHealth;
                int reduction = oldHealth-newHealth;
                if (reduction>0)
                {
                    if (!packet.Crit)
                    {
                        FloatingTextManager.instance.spawnFloatingText(reduction, transform.position);
                    }
                    else
                    {
                        FloatingTextManager.instance.spawnCritText(reduction, transform.position);
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
