/*
 * Shows a small frames-per-second readout in the top-left corner when the "Display FPS" preference
 * is set. Update feeds per-frame rate samples to UpdateFPS, and once per half-second window their
 * average becomes the text that OnGUI draws through DisplayFPS, so the shown value can lag by up
 * to one window.
 */
using System;
using UnityEngine;

[Serializable]
public class FPSGUI : MonoBehaviour
{
	public int UI_Scale;

	private int box_width;

	private int box_height;

	private int spacer;

	private float bar_width;

	private int bar_height;

	private GUISkin skin;

	private float updateInterval;

	private float accum;

	private int frames;

	private float timeleft;

	private string _fpsText;

	public FPSGUI()
	{
		UI_Scale = 2;
		box_width = 110 * UI_Scale;
		box_height = 40 * UI_Scale;
		spacer = 10 * UI_Scale;
		bar_width = box_width - 2.50f * spacer;
		bar_height = 15 * UI_Scale;
		updateInterval = 0.5f;
		_fpsText = string.Empty;
	}

	public virtual void Start()
	{
		timeleft = updateInterval;
	}

	public virtual void Update()
	{
		if (!skin)
		{
			skin = PrefabContainer.instance.getSolidSkin();
		}
		if (PlayerPrefsX.GetBool("Display FPS", false))
		{
			UpdateFPS();
		}
	}

	public virtual void OnGUI()
	{
		if (!GameStateMachine.instance)
		{
			return;
		}
		GUI.depth = 10;
		if (skin)
		{
			GUI.skin = skin;
		}
		GUI.backgroundColor = Color.cyan;
		if (PlayerPrefsX.GetBool("Display FPS", false))
		{
			DisplayFPS();
		}
	}

	public virtual void DisplayFPS()
	{
		// The box height is spacer + 5 (25 at the default scale), not box_height.
		GUI.Box(new Rect(spacer, spacer, box_width, spacer + 5), _fpsText);
	}

	public virtual void UpdateFPS()
	{
		timeleft -= Time.deltaTime;
		// Each sample is timeScale/deltaTime, so slowed or paused time lowers the reading;
		// deltaTime 0.02 at timeScale 1 adds 50.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		// At the end of a window the mean is shown, e.g. 25 frames summing to 1500 give "FPS:
		// 60.00", and the counters restart.
		if (!(timeleft > 0.00f))
		{
			_fpsText = Boo.Lang.Runtime.RuntimeServices.op_Addition("FPS: ", (accum / frames).ToString("f2"));
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}

	public virtual void Main()
	{
	}
}
