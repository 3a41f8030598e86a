/*
 * At start, builds a static trigger box around this object's collider bounds, 0.25 lower and 1
 * wider in x and z, on the EnemySensors layer.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateClimableBox : MonoBehaviour
{
    public void Start()
    {
        var center = collider.bounds.center;
        center.y = center.y - 0.25f;
        var size = collider.bounds.size;
        size += new Vector3(1f, 0f, 1f);
        var obj = new GameObject("ClimableTrigger");
        obj.tag = "Hackable";
        obj.transform.position = center;
        obj.transform.localScale = size;
        obj.layer = LayerMask.NameToLayer("EnemySensors");
        obj.isStatic = true;
        var boxCollider = (BoxCollider) obj.AddComponent(typeof (BoxCollider));
        boxCollider.isTrigger = true;
        // Parenting comes before adding ClimableTrigger, so that component's Awake finds no target
        // set and takes this object as its climb target.
        obj.transform.parent = transform;
        obj.AddComponent(typeof (ClimableTrigger));
    }
}
