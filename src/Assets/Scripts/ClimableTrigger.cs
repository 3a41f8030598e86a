/*
 * Trigger volume that tells enemies entering or leaving it to climb a target transform, which
 * defaults to its parent; the CreateClimable scripts attach it to the sensor objects they
 * generate.
 */
using System;
using UnityEngine;

[Serializable]
public class ClimableTrigger : MonoBehaviour
{
    public Transform ClimbableTransform;

    public void Awake()
    {
        if (!ClimbableTransform)
            ClimbableTransform = base.transform.parent;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemies"))
            GetEnemyAI(other).ClimbThis(ClimbableTransform);
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemies"))
            GetEnemyAI(other).ClimbThis(ClimbableTransform);
    }

    public EnemyAI GetEnemyAI(Collider other)
    {
        // Checks the collider's own transform first, then its parent, because the EnemyAI may sit
        // one level above the collider.
        var component = (EnemyAI) other.transform.GetComponent(typeof (EnemyAI));
        if (!component)
            component = (EnemyAI) other.transform.parent.GetComponent(typeof (EnemyAI));
        return component;
    }
}
