/*
 * Stacks hint boxes down the top-right corner of the screen on a background that pulses between
 * white and red. NewHint appends a hint and plays a sound when hints are enabled. Each OnGUI pass
 * rechecks the preferences, ages visible hints on repaint events, drops those past their 60-second
 * timeout, and draws the rest. Outside the running state each box also gets an "x" button that
 * removes it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HintGUI : Photon.MonoBehaviour
{
	public AudioClip HintSound;

	private bool _displayHints;

	private UnityScript.Lang.Array _hints;

	private GUISkin skin;

	private int spacer;

	private int box_width;

	private int box_height;

	private Color boxColor;

	private Color startColor;

	private Color endColor;

	private float colorDuration;

	/// <summary>
	/// Progress from 0 to 1 through one colour sweep; colorUp picks the sweep direction.
	/// </summary>
	private float colorTime;

	private bool colorUp;

	[NonSerialized]
	public static HintGUI instance;

	public HintGUI()
	{
		_displayHints = true;
		_hints = new UnityScript.Lang.Array();
		spacer = 5;
		box_width = 300;
		box_height = 75;
		boxColor = Color.white;
		startColor = Color.white;
		endColor = Color.red;
		colorDuration = 1;
	}

	public virtual void Awake()
	{
		instance = this;
		if (instance == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Could not locate a HintGUI object. \n", "You must have exactly one HintGUI in the scene."));
		}
	}

	public virtual void OnApplicationQuit()
	{
		instance = null;
	}

	public virtual void Start()
	{
		CheckDisplayHints();
	}

	public virtual void OnGUI()
	{
		if (!skin)
		{
			skin = PrefabContainer.instance.getSolidSkin();
		}
		if (skin)
		{
			GUI.skin = skin;
		}
		GUI.backgroundColor = boxColor;
		DisplayHints();
		// Advanced only on Repaint, because OnGUI also runs for layout and input events within a
		// frame and stepping on each would speed up the pulse.
		if (Event.current.type == EventType.Repaint)
			UpdateColor();
	}

	private void CheckDisplayHints()
	{
		// Hints are shown only when both "Hints" and "Display GUI" are true; each defaults to
		// true.
		bool flag = PlayerPrefsX.GetBool("Hints", true);
		if (flag)
		{
			flag = PlayerPrefsX.GetBool("Display GUI", true);
		}
		_displayHints = flag;
	}

	public virtual void NewHint(string hint)
	{
		Hint newHint = new Hint(hint);
		_hints.Add(newHint);
		// The hint is stored either way, but its timer only runs while hints are displayed, so
		// hidden hints do not age.
		if (_displayHints)
		{
			SoundManager.Play(HintSound);
		}
	}

	public virtual void DisplayHints()
	{
		CheckDisplayHints();
		if (!_displayHints)
		{
			return;
		}
		for (int i = 0; i < _hints.length; i++)
		{
			object obj = _hints[i];
			if (!(obj is Hint))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Hint));
			}
			Hint hint = (Hint)obj;
			// Only repaint events add time, so each hint ages once per frame while shown.
			if (Event.current.type == EventType.Repaint)
				hint.timer = hint.timer + Time.deltaTime;
			if (hint.timer > hint.timeout)
			{
				_hints.Remove(hint);
				// Stepping back after Remove keeps the hint that shifted into this index from
				// being skipped.
				i--;
			}
		}
		for (int j = 0; j < _hints.length; j++)
		{
			object obj = _hints[j];
			if (!(obj is Hint))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Hint));
			}
			Hint hint = (Hint)obj;
			// Box j is placed at y = 5(j+1) + 75j, giving 5, 85, 165, and is right-aligned with a
			// 5-pixel margin.
			Rect position = GUIHelper.ClampToScreen(new Rect(Screen.width - box_width - spacer, spacer * (j + 1) + box_height * j, box_width, box_height));
			GUI.skin.box.wordWrap = true;
			// The label alignment is restored right after the box so labels drawn elsewhere with
			// this shared skin stay upper-left.
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Box(position, hint.text);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			Rect closeRect = new Rect(position.x + box_width - 20, position.y, 20, 20);
			// The && short-circuits, so no close button is drawn at all while the game is running.
			if (GameStateMachine.instance.getstate() != GameState.Running && GUI.Button(closeRect, "x"))
			{
				_hints.Remove(hint);
				// Removed hints step the index back, the same as in the expiry loop.
				j--;
				SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
			}
		}
	}

	private void UpdateColor()
	{
		// Each sweep lasts colorDuration seconds, so at 1 the colour goes white to red in one
		// second and back again in the next.
		if (colorUp)
		{
			boxColor = Color.Lerp(startColor, endColor, colorTime);
		}
		else
		{
			boxColor = Color.Lerp(endColor, startColor, colorTime);
		}
		if (!(colorTime >= 1f))
		{
			colorTime += Time.deltaTime / colorDuration;
			return;
		}
		// Once a sweep completes, its direction flips and the progress restarts from zero.
		colorUp = !colorUp;
		colorTime = 0;
	}

	[Serializable]
	public class Hint
	{
		public string text;

		public float timeout;

		public float timer;

		public Hint(string hintString)
		{
			// Sixty seconds of displayed time before the hint expires.
			timeout = 60;
			text = hintString;
		}
	}
}
