/*
 * Forwards a Die message from this object to its parent, which must have a receiver.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class PassDieUp : MonoBehaviour
{
    public PassDieUp()
    {
    }

    public virtual void Die()
    {
        transform.parent.SendMessage("Die");
    }
    
    public virtual void Main()
    {
    }
}
