/*
 * Network entry point for enemy damage. The TakeDamage RPC carries an enemy's Photon view ID and
 * the damage details, rebuilds a DamagePacket with the hit location, and hands it to that enemy's
 * EnemyAI.TakeDamageActual.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class EnemyNetworkDamage : Photon.MonoBehaviour
{
    [System.NonSerialized()]
    public static EnemyNetworkDamage instance;
    
    public virtual void Awake()
    {
        instance = this;
        if (instance==null)
        {
            Debug.Log("Could not locate a EnemyNetworkDamage object. \n" + "You must have exactly one EnemyNetworkDamage in the scene.");
        }
    }

    public virtual void OnApplicationQuit()
    {
        instance = null;
    }
    
    [RPC]
    public virtual void TakeDamage(int enemyViewID, float packetDamage, int packetOriginator, bool packetCrit, Vector3 packetLocation)
    {
        // If the view ID does not resolve to a transform, the damage is dropped without error.
        Transform t = PhotonViewHelper.GetTransform(enemyViewID);
        DamagePacket packet = new DamagePacket(packetDamage, packetOriginator, packetCrit);
        packet.Location = packetLocation;
        if (t)
        {
            ((EnemyAI)t.GetComponent(typeof(EnemyAI))).TakeDamageActual(packet);
        }
    }
}
