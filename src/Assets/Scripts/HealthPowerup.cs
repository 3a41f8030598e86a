/*
 * Heals every player within 20 units of the pickup once, then removes the pickup across the
 * network. DispensePowerup plays a sound, sends each nearby Player-tagged collider a
 * negative-damage TakeDamage, then calls Die, which destroys the object directly or through
 * Photon, or asks the master client to.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Object = UnityEngine.Object;
using MonoBehaviour = Photon.MonoBehaviour;
using Component = UnityEngine.Component;

[Serializable]
public class HealthPowerup : Powerup
{
    /// <summary>
    /// Amount healed. It starts at 25, and SetHealth never stores less: SetHealth(10) keeps 25,
    /// SetHealth(40) stores 40.
    /// </summary>
    protected int _health;

    protected bool _haveDispensedPowerup;

    public HealthPowerup()
    {
        _health = 25;
    }

    public virtual void Start()
    {
        foreach (Renderer renderer in GetComponentsInChildren(typeof (Renderer)))
            renderer.material.color = Color.red;
        _name = "Health Powerup";
    }

    protected override void DispensePowerup(Transform Player, InventoryControl inventory)
    {
        // A non-owner sets this after asking the master to destroy the pickup, so a second contact
        // before that arrives heals no one.
        if (_haveDispensedPowerup) return;
        if (inventory.IsFullHealth()) return;
        SoundManager.PlayClipAtPoint(PrefabContainer.instance.getCoinSound(), transform.position);
        var colliders = Physics.OverlapSphere(transform.position, 20);
        for (var i = 0; i < colliders.Length; i++)
        {
            if (!colliders[i].transform.CompareTag("Player")) continue;
            // Negating the amount turns damage into healing: with _health 25 the packet carries
            // -25.
            colliders[i].SendMessage("TakeDamage", new DamagePacket(-1*_health, -1),
                                      SendMessageOptions.DontRequireReceiver);
        }
        Die();
    }

    [RPC]
    public virtual void SetHealth(int health)
    {
        _health = Mathf.Max(25, health);
        if (photonView.isMine)
            photonView.RPC("SetHealth", PhotonTargets.Others, _health);
    }

    [RPC]
    protected override void Die()
    {
        if (!photonView)
            Object.Destroy(gameObject);
        else if (photonView.isMine)
            PhotonNetwork.Destroy(gameObject);
        else
        {
            photonView.RPC("Die", PhotonTargets.MasterClient);
            _haveDispensedPowerup = true;
        }
    }
}
