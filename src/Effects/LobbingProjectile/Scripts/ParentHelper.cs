/*
 * Puts this object under the given view at zero local offset, and its owner relays the call to the
 * other clients.
 */
using UnityEngine;

[System.Serializable]
public class ParentHelper : Photon.MonoBehaviour
{
  [RPC]
  public void ParentToThis(int viewID)
  {
    PhotonView parent = PhotonView.Find(viewID);
    transform.parent = parent.transform;
    transform.localPosition = Vector3.zero;
    if (photonView && photonView.isMine)
      photonView.RPC("ParentToThis", PhotonTargets.Others, viewID);
  }
}
