/*
 * A non-expiring buff whose negative Slows value speeds up the holder. While it is active it
 * widens the main camera's field of view by 5.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class Sprinting : Buff
{
	private GameObject _particle;
	private CameraOptions _cameraOptions;

	public Sprinting()
	{
	}

	public override void Awake()
	{
		base.Awake();
		_expires = false;
		_icon = IconIndex.Sprint;
		_debuff = true;
		_duration = 0;
	}

	public override void Start()
	{
		base.Start();
		base.transform.parent.SendMessage("UpdateMovementSpeed", SendMessageOptions.DontRequireReceiver);
		if (!Camera.main)
			return;
		// Looks for CameraOptions on the main camera, then on its parent; Start returns before
		// this when there is no main camera.
		_cameraOptions = (CameraOptions)Camera.main.GetComponent(typeof(CameraOptions));
		if (!_cameraOptions)
			_cameraOptions = (CameraOptions)Camera.main.transform.parent.GetComponent(typeof(CameraOptions));
		if (!_cameraOptions)
			Debug.Log("Couldn't find camera options");
		else
			_cameraOptions.AddFOVOffset(5);
	}

	public override void Die()
	{
		// As in Slowing, the effect is zeroed before the speed update so the sprint stops
		// counting.
		_effect = 0;
		base.transform.parent.SendMessage("UpdateMovementSpeed", SendMessageOptions.DontRequireReceiver);
		base.transform.parent.SendMessage("ResetColor", SendMessageOptions.DontRequireReceiver);
		base.Die();
		// The FOV offset is undone only when Start found CameraOptions and applied it.
		if (_cameraOptions)
			_cameraOptions.AddFOVOffset(-5);
	}

	/// <summary>
	/// Negated so SlowAmount subtracts it: an effect of 20 gives -20, which becomes -0.2 after
	/// scaling.
	/// </summary>
	public override float Slows() => -1 * _effect;

	public override string getTooltip() => "Sprinting!";
}
