/*
 * Forwards an Attack message from this object to its parent, which must have a receiver.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class PassAttackUp : MonoBehaviour
{
    public PassAttackUp()
    {
    }

    public virtual void Attack()
    {
        transform.parent.SendMessage("Attack");
    }
    
    public virtual void Main()
    {
    }
}
