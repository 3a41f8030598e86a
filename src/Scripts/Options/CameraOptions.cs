/*
 * Stores the windowed-mode flag from the current screen state and applies camera options on Start.
 * It sets the main camera's field of view to the saved value (default 80) plus a running offset.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class CameraOptions : MonoBehaviour 
{
	private float _fovOffset = 0;
	
	public CameraOptions()
	{
	}
	
	public virtual void Awake()
	{
		PlayerPrefsX.SetBool("Windowed Mode",!Screen.fullScreen);
	}
	
	public virtual void Start()
	{
		ApplyCameraOptions();
	}

	private void ApplyFOV()
	{
		if (!Camera.main)
			return;
		
		Camera.main.fieldOfView = PlayerPrefs.GetFloat("Camera Field Of View",80)
		                          + _fovOffset;
	}
	
	public virtual void AddFOVOffset(float offset)
	{
		StartCoroutine(ApplyFOVOffset(offset));
	}
	
	private IEnumerator ApplyFOVOffset(float offset)
	{
		// Spreads the offset over five steps about 10 ms apart, so adding 10 raises the view by 2
		// each step.
		for (var i=0;i<5;i++)
		{
			_fovOffset += offset/5.0f;
			ApplyFOV();
			yield return new WaitForSeconds(.010f);
		}
	}
}
