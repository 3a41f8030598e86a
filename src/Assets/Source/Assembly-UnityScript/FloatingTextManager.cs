/*
 * Spawns on-screen GUIText popups through a static singleton. Text passed to spawnGUIText is
 * queued and released one entry per 0.4-second cooldown by CheckTextQueue in Update, so bursts
 * appear staggered, while number popups and big text bypass the queue and go straight to
 * SpawnText. World positions are converted to viewport coordinates and clamped so text stays on
 * screen. The queue is discarded for as long as the game state is GameOver.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FloatingTextManager : MonoBehaviour
{
	private int DefaultTextSize;

	private Color DefaultColor;

	private GameObject FloatingTextPrefab;

	private float _nextTextTime;

	/// <summary>
	/// Minimum seconds between two queued popups.
	/// </summary>
	private float _cooldown = 0.40f;

	/// <summary>
	/// First-in first-out queue of FloatingTextStorage entries waiting for the cooldown.
	/// </summary>
	private UnityScript.Lang.Array FloatingTexts;

	[NonSerialized]
	public static FloatingTextManager instance;

	public FloatingTextManager()
	{
		DefaultTextSize = 24;
		DefaultColor = Color.white;
		_cooldown = 0.40f;
		FloatingTexts = new UnityScript.Lang.Array();
	}

	public virtual void Awake()
	{
		// Only logs when no manager is found; the static is cleared again on application quit.
		instance = (FloatingTextManager)UnityEngine.Object.FindObjectOfType(typeof(FloatingTextManager));
		if (instance == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Could not locate a FloatingTextManager object. \n", "You must have exactly one FloatingTextManager in the scene."));
		}
	}

	public virtual void OnApplicationQuit()
	{
		instance = null;
	}

	public virtual void Update()
	{
		if (GameStateMachine.instance.getstate() == GameState.GameOver)
		{
			FloatingTexts = new UnityScript.Lang.Array();
		}
		else
		{
			CheckTextQueue();
		}
	}

	private void CheckTextQueue()
	{
		// The cooldown restarts even when the queue is empty, so text added just afterwards can
		// wait up to 0.4 seconds.
		if (!(Time.time >= _nextTextTime))
		{
			return;
		}
		_nextTextTime = Time.time + _cooldown;
		if (!FloatingTextPrefab)
		{
			// The prefab is fetched lazily on the first queue check.
			FloatingTextPrefab = PrefabContainer.instance.getFloatingText();
		}
		if (FloatingTexts.length < 1)
		{
			return;
		}
		// Shift removes the oldest entry, so queued text appears in the order it was added.
		object obj = FloatingTexts.Shift();
		if (!(obj is FloatingTextStorage))
		{
			obj = RuntimeServices.Coerce(obj, typeof(FloatingTextStorage));
		}
		FloatingTextStorage text = (FloatingTextStorage)obj;
		SpawnText(text);
	}

	private void SpawnText(FloatingTextStorage text)
	{
		GameObject textObject = (GameObject)UnityEngine.Object.Instantiate(FloatingTextPrefab, text.position, Quaternion.identity);
		// Expects a scene object named "Temporary Objects" to parent the popup under.
		textObject.transform.parent = GameObject.Find("Temporary Objects").transform;
		textObject.guiText.text = text.text;
		textObject.guiText.color = text.color;
		// Zero means the entry came from the constructor that leaves this field unset, so the
		// prefab's own font size or FloatingText timing is kept.
		if (text.fontSize != 0)
		{
			textObject.guiText.fontSize = text.fontSize;
		}
		if (text.duration != 0)
		{
			FloatingText floatingText = (FloatingText)textObject.GetComponent(typeof(FloatingText));
			floatingText.duration = text.duration;
			floatingText.scroll = text.scrollSpeed;
		}
	}

	public virtual void SpawnBigText(string text, Vector2 location)
	{
		// The location is used as given, without clamping, at double the default size (48).
		FloatingTextStorage bigText = new FloatingTextStorage(text, new Vector3(location.x, location.y, 0.00f), DefaultColor, DefaultTextSize * 2);
		SpawnText(bigText);
	}

	public virtual void SpawnNotificationText(string text)
	{
		// Notifications appear near the left edge at 35% of screen height.
		spawnGUIText(text, new Vector2(0.01f, 0.35f));
	}

	public virtual void spawnGUIText(string text, Vector2 location)
	{
		spawnGUIText(text, location, DefaultColor);
	}

	public virtual void spawnGUIText(string displayString, Vector2 location, Color color)
	{
		// Keeps x in 0 to 0.95 and y in 0.01 to 0.95; the 2.5-second duration and 0.075 scroll
		// override the FloatingText defaults.
		float x = Mathf.Clamp(location.x, 0.00f, 0.95f);
		float y = Mathf.Clamp(location.y, 0.01f, 0.95f);
		FloatingTextStorage queuedText = new FloatingTextStorage(displayString, new Vector3(x, y, 0.00f), color, 2.50f, 0.075f);
		FloatingTexts.Add(queuedText);
	}

	public virtual void spawnFloatingText(float points, Vector3 location)
	{
		spawnFloatingText(points, location, DefaultColor, DefaultTextSize);
	}

	public virtual void spawnCritText(float points, Vector3 location)
	{
		// Crits are red at 24 * 1.5 = 36 points.
		spawnFloatingText(points, location, Color.red, (int)(DefaultTextSize * 1.50f));
	}

	public virtual void spawnFloatingText(float points, Vector3 location, Color color, int fontSize)
	{
		Vector3 vector = Camera.main.WorldToViewportPoint(location);
		// Random jitter of up to 0.1 sideways and up to 0.1 upward spreads out repeated popups at
		// the same spot.
		vector.x = vector.x + UnityEngine.Random.Range(-0.1f, 0.1f);
		vector.y = vector.y + UnityEngine.Random.Range(0.00f, 0.1f);
		float x = Mathf.Clamp(vector.x, 0.00f, 0.95f);
		// The y ceiling here is 0.90, lower than the 0.95 used for queued text.
		float y = Mathf.Clamp(vector.y, 0.01f, 0.90f);
		FloatingTextStorage text = new FloatingTextStorage(points.ToString(), new Vector3(x, y, 0.00f), color, fontSize);
		SpawnText(text);
	}
}
