/*
 * At start, builds a static trigger around this object using a copy of its MeshCollider mesh, with
 * a ClimableTrigger attached on the EnemySensors layer.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateClimableMesh : MonoBehaviour
{
    public void Start()
    {
        var center = collider.bounds.center;
        center.y = center.y - 0.25f;
        var size = collider.bounds.size;
        // The height is halved before padding, so a collider 4 high gives a trigger 1.75 high,
        // while x and z each grow by 0.75.
        size.y = size.y*0.5f;
        size += new Vector3(0.75f, -0.25f, 0.75f);
        var obj = new GameObject("ClimableTrigger");
        obj.transform.position = center;
        obj.transform.localScale = size;
        obj.tag = "Hackable";
        obj.layer = LayerMask.NameToLayer("EnemySensors");
        obj.isStatic = true;
        var meshCollider = (MeshCollider) obj.AddComponent(typeof (MeshCollider));
        meshCollider.isTrigger = true;
        meshCollider.sharedMesh = (collider as MeshCollider).sharedMesh;
        obj.transform.parent = transform;
        obj.AddComponent(typeof (ClimableTrigger));
    }
}
