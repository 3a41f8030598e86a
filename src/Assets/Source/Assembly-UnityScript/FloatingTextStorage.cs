/*
 * Holds one popup's text, viewport position and colour plus either a font size or a duration and
 * scroll speed; each constructor leaves the other group at zero, which FloatingTextManager reads
 * as keep the defaults.
 */
using System;
using UnityEngine;

[Serializable]
internal class FloatingTextStorage
{
	public string text;

	public Vector3 position;

	public Color color;

	public int fontSize;

	public float duration;

	public float scrollSpeed;

	public FloatingTextStorage(string textToDisplay, Vector3 pos, Color col, int size)
	{
		text = textToDisplay;
		position = pos;
		color = col;
		fontSize = size;
	}

	public FloatingTextStorage(string textToDisplay, Vector3 pos, Color col, float dur, float scroll)
	{
		text = textToDisplay;
		position = pos;
		color = col;
		duration = dur;
		scrollSpeed = scroll;
	}
}
