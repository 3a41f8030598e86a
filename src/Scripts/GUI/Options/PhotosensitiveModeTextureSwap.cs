/*
 * On Awake, gives this object's renderer material PhotosensitiveTexture when the saved
 * "Photosensitive Mode" preference is true and NormalTexture otherwise. The preference defaults to
 * false.
 */
using UnityEngine;

[System.Serializable]
public class PhotosensitiveModeTextureSwap : MonoBehaviour 
{
	public Texture2D NormalTexture;
	public Texture2D PhotosensitiveTexture;
	
	public PhotosensitiveModeTextureSwap()
	{

	}
	
	public virtual void Awake()
	{
		if (renderer)
		{
			if (PlayerPrefsX.GetBool("Photosensitive Mode",false))
				renderer.material.mainTexture = PhotosensitiveTexture;
			else
				renderer.material.mainTexture = NormalTexture;
		}
	}
}
