/*
 * Forwards an OnFootstep message from this object to its parent, which must implement a receiver.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class PassFootStepUp : MonoBehaviour
{
    public PassFootStepUp()
    {
    }
    
    public virtual void OnFootstep()
    {
        transform.parent.SendMessage("OnFootstep");
    }
    
    public virtual void Main()
    {
    }
}
