// Stands in for the community Popup script: a button that opens a list of buttons; true when an entry is picked.
using UnityEngine;

public static class Popup
{
	public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] list, GUIStyle listStyle)
	{
		if (GUI.Button(position, buttonContent.text))
		{
			showList = !showList;
			return false;
		}
		if (!showList) return false;
		for (int i = 0; i < list.Length; i++)
		{
			Rect entry = new Rect(position.x, position.y + position.height * (i + 1), position.width, position.height);
			if (GUI.Button(entry, list[i].text))
			{
				listEntry = i;
				showList = false;
				return true;
			}
		}
		return false;
	}
}
