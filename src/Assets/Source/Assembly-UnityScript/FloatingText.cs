/*
 * Lifts a GUIText popup upward by scroll viewport units per second while fading its alpha at
 * 1/duration per second, then destroys its game object once alpha reaches zero. Visibility follows
 * the "Display GUI" preference, rechecked every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatingText : MonoBehaviour
{
	public float scroll;

	public float duration;

	private float alpha;

	public FloatingText()
	{
		scroll = 0.1f;
		duration = 1.2f;
	}

	public virtual void Awake()
	{
		CheckDisplayGUI();
	}

	public virtual void Start()
	{
		guiText.material.color = Color.white;
		alpha = 1;
	}

	public virtual void Update()
	{
		CheckDisplayGUI();
		if (alpha > 0.00f)
		{
			Vector3 position = transform.position;
			position.y = position.y + scroll * Time.deltaTime;
			transform.position = position;
			// With the default 1.2 duration, alpha falls from 1 to 0 in about 1.2 seconds.
			alpha -= Time.deltaTime / duration;
			Color color = guiText.material.color;
			color.a = alpha;
			guiText.material.color = color;
		}
		else
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
	}

	public virtual void CheckDisplayGUI()
	{
		if (!PlayerPrefsX.GetBool("Display GUI", true))
		{
			guiText.active = false;
		}
		else
		{
			guiText.active = true;
		}
	}

	public virtual void Main()
	{
	}
}
