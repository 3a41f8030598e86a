/*
 * On Awake, deactivates this game object when the saved photosensitive preference is on.
 */
using UnityEngine;

[System.Serializable]
public class PhotosensitiveOff : MonoBehaviour 
{
	public PhotosensitiveOff()
	{
	}
	
	public virtual void Awake()
	{
		if (PlayerPrefsX.GetBool("Photosensitive Mode",false))
			gameObject.active = false;
	}
}
