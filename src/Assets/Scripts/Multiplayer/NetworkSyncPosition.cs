using UnityEngine;

[System.Serializable]
public class NetworkSyncPosition : Photon.MonoBehaviour
{
	public void Teleport(Vector3 position) { throw new System.NotImplementedException("Player issue"); }
}
