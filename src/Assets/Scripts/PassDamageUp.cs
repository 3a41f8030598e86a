/*
 * Relays TakeDamage and AddBuff messages to the parent, scaling damage by DamageRatio first (0.5
 * halves it). Neither relay fails if the parent has no receiver.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class PassDamageUp : MonoBehaviour
{
    public float DamageRatio = 1f;
    
    public virtual void TakeDamage(DamagePacket packet)
    {
        packet.Damage = packet.Damage*DamageRatio;
        transform.parent.SendMessage("TakeDamage", packet, SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void AddBuff(BuffPacket packet)
    {
        transform.parent.SendMessage("AddBuff", packet, SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void Main()
    {
    }
}
