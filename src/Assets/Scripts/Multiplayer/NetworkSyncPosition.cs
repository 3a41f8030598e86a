using UnityEngine;

// Moves the player at once (a teleport, not a walk) and, online, its copies on the other players' machines.
[System.Serializable]
public class NetworkSyncPosition : Photon.MonoBehaviour
{
    public void Teleport(Vector3 position)
    {
        SetPosition(position);
        if (!PhotonNetwork.offlineMode)
            photonView.RPC("SetPosition", PhotonTargets.Others, position);
    }

    [RPC]
    void SetPosition(Vector3 position)
    {
        transform.position = position;
    }
}
