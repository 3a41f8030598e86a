/*
 * Scene singleton that receives damage RPCs and applies them to a player. TakeDamage looks up the
 * player by Photon view id and forwards the damage and its originator to that player's
 * InventoryControl; ids that resolve to nothing are ignored. The static instance is cleared on
 * quit.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using MonoBehaviour = Photon.MonoBehaviour;
using Transform = UnityEngine.Transform;

[Serializable]
public class PlayerNetworkDamage : MonoBehaviour
{
    [NonSerialized] public static PlayerNetworkDamage instance;

    public virtual void Awake()
    {
        instance = this;
        if (instance == null) Debug.Log("Could not locate a PlayerNetworkDamage object. \n" + "You must have exactly one PlayerNetworkDamage in the scene.");
    }


    public virtual void OnApplicationQuit()
    {
        instance = null;
    }

    [RPC]
    public virtual void TakeDamage(int playerViewID, float packetDamage, int packetOriginator)
    {
        var player = PhotonViewHelper.GetTransform(playerViewID);
        if (player)
            ((InventoryControl) player.GetComponent(typeof (InventoryControl))).TakeDamageNetwork(packetDamage,
                                                                                                   packetOriginator);
    }
}
