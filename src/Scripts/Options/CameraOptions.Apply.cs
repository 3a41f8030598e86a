/*
 * Applies the saved camera options: field of view first, then the far clip plane, which defaults
 * to 500.
 */
using UnityEngine;

public partial class CameraOptions
{
	public virtual void ApplyCameraOptions()
	{
		ApplyFOV();
		if (Camera.main)
			Camera.main.farClipPlane = PlayerPrefs.GetFloat("Camera Far Clip Plane", 500);
	}
}
