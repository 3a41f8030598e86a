// Stands in for UnityEngine.GUIStyle, GUIStyleState, RectOffset, GUISkin, GUIContent and TextAnchor: values kept, nothing drawn.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), onHover = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public bool wordWrap;
		/// <summary>
		/// Only "box" and "button" are told apart, and every other name gives the label style;
		/// Unity looks up any style name in the skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return name == "box" ? GUI.skin.box : name == "button" ? GUI.skin.button : GUI.skin.label; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle();
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip ?? ""; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
	}
}
