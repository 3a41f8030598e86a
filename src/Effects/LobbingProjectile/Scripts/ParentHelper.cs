using UnityEngine;

[System.Serializable]
public class ParentHelper : Photon.MonoBehaviour
{
	public void ParentToThis(int viewID) { throw new System.NotImplementedException("Enemies issue"); }
}
