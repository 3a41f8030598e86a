/*
 * Empty component whose constructor and Main method both do nothing.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class Crosshair : MonoBehaviour
{
    public Crosshair()
    {
    }
    
    public virtual void Main()
    {
    }
}
