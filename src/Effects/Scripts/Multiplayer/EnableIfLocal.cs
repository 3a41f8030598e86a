/*
 * Turns on the listed scripts in Awake, only on the client that owns this networked object.
 */
using UnityEngine;

[System.Serializable]
public class EnableIfLocal : Photon.MonoBehaviour
{
	public MonoBehaviour[] ScriptsToEnable;

	public virtual void Awake()
	{
		if (photonView.isMine) {
			for (int i = 0; i < ScriptsToEnable.Length; i++) {
				ScriptsToEnable[i].enabled = true;
			}
		}
	}
}
