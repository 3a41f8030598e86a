/*
 * Base behaviour for spinning floor pickups that sink until they rest on something and expire
 * after 60 seconds unless DontExpire is set. Awake schedules Die, puts the object under the
 * temporary-objects category and starts a ground check every 0.1 seconds. FixedUpdate rotates the
 * pickup, lowers it while CheckFalling finds no ground, and advances the cooldown. OnTriggerEnter
 * hands the pickup to DispensePowerup only for the local owner of an InventoryControl, at most
 * once per 3 seconds. Subclasses override DispensePowerup and Die.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using MonoBehaviour = Photon.MonoBehaviour;
using Transform = UnityEngine.Transform;

[Serializable]
public class Powerup : MonoBehaviour
{
    public bool DontExpire;

    /// <summary>
    /// Starts at 3 so the first contact can dispense at once; reset to 0 after each dispense.
    /// </summary>
    protected float dispenseTimer;

    protected bool HaveTriedDispense;

    protected string _name;

    protected bool _falling;

    public Powerup()
    {
        dispenseTimer = 3.0f;
        _name = "Powerup";
    }

    public virtual void Awake()
    {
        if (!DontExpire)
            this.Invoke("Die", 60);
        if (GameStateMachine.instance)
        {
            var temporaryObjectsCategory = GameStateMachine.instance.GetTemporaryObjectsCategory();
            if (temporaryObjectsCategory)
                transform.parent = temporaryObjectsCategory;
        }
        this.InvokeRepeating("CheckFalling", 0, 0.1f);
    }

    public virtual void CheckFalling()
    {
        var hit = new RaycastHit();
        var sensorMask = (LayerMask) (~((1 << LayerMask.NameToLayer("Sensors")) |
                                        (1 << LayerMask.NameToLayer("EnemySensors"))));
        // Casts 1 unit down from 1 unit above the pivot. Ground counts only if it lies between the
        // pivot and one unit above it; anything lower leaves the pickup falling.
        if (
            !Physics.Raycast(
                 transform.position + Vector3.up,
                 Vector3.down, out hit, 1, sensorMask))
            _falling = true;
        else _falling = false;
    }

    public virtual void FixedUpdate()
    {
        transform.Rotate(0, 45*Time.fixedDeltaTime, 0);
        dispenseTimer += Time.fixedDeltaTime;
        if (_falling)
        {
            // Sinks 2 units per second and never goes below y = 0.
            var newY = Mathf.Max(0, transform.position.y - 2*Time.fixedDeltaTime);
            var position = transform.position;
            position.y = newY;
            transform.position = position;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        var inventory = (InventoryControl) other.transform.GetComponent(typeof (InventoryControl));
        if (!inventory) return;
        var pview = (PhotonView) other.transform.GetComponent(typeof (PhotonView));
        // A player whose PhotonView belongs to another client is ignored, so only the owner's
        // client dispenses.
        if (pview)
            if (!pview.isMine) return;
        // Entering again within 3 seconds of a dispense does nothing.
        if (inventory && dispenseTimer >= 3)
        {
            DispensePowerup(other.transform, inventory);
            dispenseTimer = 0;
        }
    }


    public virtual string GetName()
    {
        return _name;
    }

    public virtual void DontDie()
    {
        this.CancelInvoke("Die");
        DontExpire = true;
    }

    protected virtual void DispensePowerup(Transform Player, InventoryControl inventory)
    {
        Object.Destroy(gameObject);
    }

    protected virtual void Die()
    {
        Object.Destroy(gameObject);
    }
}
