/*
 * Static helpers for drawing item tooltips from inside OnGUI. ClampToScreen keeps rectangles
 * within the screen, the TintByRarity overloads map an item, a tooltip string or a rarity value to
 * a background colour, and the display methods draw tooltip or icon boxes next to the mouse cursor
 * through GUILayout areas.
 */
using Boo.Lang.Runtime;
using UnityEngine;

public static class GUIHelper
{
	public static Rect ClampToScreen(Rect r)
	{
		// Shifts the rect back inside the screen without resizing it; a 200-wide rect at x 1900 on
		// a 1920-wide screen moves to x 1720.
		r.x = Mathf.Clamp(r.x, 0.00f, Screen.width - r.width);
		r.y = Mathf.Clamp(r.y, 0.00f, Screen.height - r.height);
		return r;
	}

	public static Color TintByRarity(Item item)
	{
		// A null item yields default(Color), all components zero.
		return (item != null) ? TintByRarity(item.getRarity()) : default(Color);
	}

	public static Color TintByRarity(string tooltip)
	{
		// Rarity names are tested in the order Common, Uncommon, Rare, Epic, Unique with
		// case-sensitive Contains, and the first match wins; a tooltip naming none of them is
		// tinted cyan.
		return (!tooltip.Contains(RarityType.Common.ToString())) ? ((!tooltip.Contains(RarityType.Uncommon.ToString())) ? ((!tooltip.Contains(RarityType.Rare.ToString())) ? ((!tooltip.Contains(RarityType.Epic.ToString())) ? ((!tooltip.Contains(RarityType.Unique.ToString())) ? Color.cyan : TintByRarity(RarityType.Unique)) : TintByRarity(RarityType.Epic)) : TintByRarity(RarityType.Rare)) : TintByRarity(RarityType.Uncommon)) : TintByRarity(RarityType.Common);
	}

	public static Color TintByRarity(RarityType rarity)
	{
		// Any rarity value not listed falls back to cyan.
		return (rarity == RarityType.Common) ? Color.green : ((rarity == RarityType.Uncommon) ? new Color(0.05f, 0.29f, 1.00f) : ((rarity == RarityType.Rare) ? Color.yellow : ((rarity == RarityType.Epic) ? new Color(0.90f, 0.34f, 0.00f) : ((rarity != RarityType.Unique) ? Color.cyan : new Color(0.95f, 0.00f, 1.00f)))));
	}

	public static void DisplayToolTip(string tooltip)
	{
		DisplayToolTips(tooltip, string.Empty);
	}

	public static void DisplayToolTips(string _toolTip, string _compareToolTip)
	{
		// With both tooltips, the grabbed one is drawn at cursor + 10 and the hovered one 200
		// pixels further right, so the two 200-wide boxes sit side by side; if both strings are
		// empty nothing is drawn.
		if (_toolTip != string.Empty && _compareToolTip != string.Empty)
		{
			GUI.depth = 0;
			GUI.backgroundColor = TintByRarity(_compareToolTip);
			// Screen.height minus the mouse y converts the bottom-origin mouse position into GUI's
			// top-origin coordinates.
			Rect position = ClampToScreen(new Rect(Input.mousePosition.x + 10, Screen.height - Input.mousePosition.y, 200, 325));
			GUILayout.BeginArea(position);
			GUILayout.Box(RuntimeServices.op_Addition("Grabbed:\n", _compareToolTip));
			GUILayout.EndArea();
			GUI.depth = 0;
			GUI.backgroundColor = TintByRarity(_toolTip);
			Rect position2 = ClampToScreen(new Rect(Input.mousePosition.x + 210, Screen.height - Input.mousePosition.y, 200, 325));
			GUILayout.BeginArea(position2);
			GUILayout.Box(_toolTip);
			GUILayout.EndArea();
		}
		else if (_toolTip == string.Empty && _compareToolTip != string.Empty)
		{
			// Only a grabbed item: its tooltip takes the first slot beside the cursor.
			GUI.depth = 0;
			GUI.backgroundColor = TintByRarity(_compareToolTip);
			Rect position3 = ClampToScreen(new Rect(Input.mousePosition.x + 10, Screen.height - Input.mousePosition.y, 200, 325));
			GUILayout.BeginArea(position3);
			GUILayout.Box(RuntimeServices.op_Addition("Grabbed:\n", _compareToolTip));
			GUILayout.EndArea();
		}
		else if (_toolTip != string.Empty && _compareToolTip == string.Empty)
		{
			// Only a hovered item: its tooltip also uses the first slot.
			GUI.depth = 0;
			GUI.backgroundColor = TintByRarity(_toolTip);
			Rect position4 = ClampToScreen(new Rect(Input.mousePosition.x + 10, Screen.height - Input.mousePosition.y, 200, 325));
			GUILayout.BeginArea(position4);
			GUILayout.Box(_toolTip);
			GUILayout.EndArea();
		}
	}

	public static void DisplayPickedUpItem(Item item)
	{
		if (item == null)
		{
			return;
		}
		int iconSize = 45;
		GUI.depth = 0;
		GUI.backgroundColor = TintByRarity(item);
		// Offsets by half of the 45-pixel icon so the icon is centred on the cursor.
		Rect position = ClampToScreen(new Rect(Input.mousePosition.x - iconSize * 0.50f, Screen.height - Input.mousePosition.y - iconSize * 0.50f, iconSize, iconSize));
		GUILayout.BeginArea(position);
		GUILayout.Box(item.getIcon());
		GUILayout.EndArea();
	}
}
