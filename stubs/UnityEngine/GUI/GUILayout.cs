// Stands in for UnityEngine.GUILayout and GUILayoutOption: controls stacked in their area / window / scroll view /
// horizontal or vertical group, 22 px high, full width in vertical groups and sized by their text in horizontal ones
// (unless GUILayout.Width/Height/MinWidth/MinHeight say otherwise), so every control gets a screen rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly char kind;
		internal readonly float value;
		internal GUILayoutOption(char kind, float value) { this.kind = kind; this.value = value; }
	}

	public static class GUILayout
	{
		sealed class Group
		{
			public float x, y, w, h, cx, cy, ext;
			public bool horiz, pops;
			public Group(float x, float y, float w, float h, bool horiz) { this.x = cx = x; this.y = cy = y; this.w = w; this.h = h; this.horiz = horiz; }
			public void Advance(float ww, float hh)
			{
				if (horiz) { cx += ww + 4f; ext = Math.Max(ext, hh); }
				else { cy += hh + 2f; ext = Math.Max(ext, ww); }
			}
		}

		static readonly Stack<Group> groups = new Stack<Group>();
		const float H = 22f;

		internal static void Clear() { groups.Clear(); }

		static Group Top
		{
			get
			{
				if (groups.Count == 0) groups.Push(new Group(0f, 0f, Screen.width, Screen.height, false));
				return groups.Peek();
			}
		}

		static float Opt(GUILayoutOption[] o, char kind, float dflt)
		{
			if (o != null) for (int i = o.Length - 1; i >= 0; i--) if (o[i].kind == kind) return o[i].value;
			return dflt;
		}

		static Rect Take(float autoWidth, float height, GUILayoutOption[] o)
		{
			Group g = Top;
			float w = Math.Max(Opt(o, 'w', g.horiz ? autoWidth : g.w), Opt(o, 'W', 0f));
			float h = Opt(o, 'h', Math.Max(height, Opt(o, 'H', 0f)));
			Rect r = g.horiz ? new Rect(g.cx, g.y, w, h) : new Rect(g.x, g.cy, w, h);
			g.Advance(w, h);
			return r;
		}

		static float TextWidth(string s) { return 8f * (s ?? "").Length + 16f; }
		static Rect Take(GUIContent c, GUILayoutOption[] o) { return Take(c.image != null && c.text == "" ? 40f : TextWidth(c.text), H + 16f * (c.text.Split('\n').Length - 1), o); }

		static void Push(Group g) { groups.Push(g); }
		static Group Pop()
		{
			Group g = groups.Count > 0 ? groups.Pop() : Top;
			if (g.pops) GUI.PopOffset();
			return g;
		}

		static void BeginGroup(bool horiz, GUILayoutOption[] o)
		{
			Group p = Top;
			float w = Opt(o, 'w', p.horiz ? p.x + p.w - p.cx : p.w);
			Push(p.horiz ? new Group(p.cx, p.y, w, p.h, horiz) : new Group(p.x, p.cy, w, p.y + p.h - p.cy, horiz));
		}

		static void EndGroup()
		{
			Group g = Pop();
			if (groups.Count > 0) Top.Advance(g.horiz ? g.cx - g.x : g.w, g.horiz ? g.ext : g.cy - g.y);
		}

		internal static void PushWindow(Rect screen) { Push(new Group(screen.x + 6f, screen.y + 20f, screen.width - 12f, screen.height - 26f, false)); }

		internal static float PopWindow() { return Pop().cy; }

		public static GUILayoutOption Width(float w) { return new GUILayoutOption('w', w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption('h', h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption('W', w); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption('H', h); }

		public static void BeginArea(Rect r) { BeginArea(r, null); }
		/// <summary>
		/// The style is ignored, so nothing is drawn behind the area; Unity paints the area's
		/// background with the style.
		/// </summary>
		public static void BeginArea(Rect r, GUIStyle style)
		{
			Rect s = GUI.Abs(r);
			GUI.PushOffset(s.position);
			Push(new Group(s.x, s.y, s.width, s.height, false) { pops = true });
		}
		public static void EndArea() { Pop(); }
		public static void BeginHorizontal(params GUILayoutOption[] o) { BeginGroup(true, o); }
		public static void EndHorizontal() { EndGroup(); }
		public static void BeginVertical(params GUILayoutOption[] o) { BeginGroup(false, o); }
		public static void EndVertical() { EndGroup(); }

		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o)
		{
			Group p = Top;
			Rect v = Take(p.horiz ? 200f : p.w, p.horiz ? 100f : Math.Max(H, p.y + p.h - p.cy), o);
			GUI.PushOffset(new Vector2(v.x - pos.x, v.y - pos.y));
			Push(new Group(v.x - pos.x, v.y - pos.y, v.width - 16f, float.MaxValue, false) { pops = true });
			// The position passed in always comes back unchanged, because nothing here scrolls;
			// Unity returns the scroll position as changed by the user.
			return pos;
		}
		public static void EndScrollView() { Pop(); }

		public static void Space(float pixels) { Top.Advance(Top.horiz ? pixels - 4f : 0f, Top.horiz ? 0f : pixels - 2f); }
		/// <summary>
		/// The empty body adds no space, so later controls stay where they are; in Unity, flexible
		/// space expands and pushes later controls to the far side of the group.
		/// </summary>
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] o) { Label(new GUIContent(text), o); }
		static void Label(GUIContent c, GUILayoutOption[] o) { GUI.Control("Label", Take(c, o), c); }
		public static void Box(string text, params GUILayoutOption[] o) { Box(new GUIContent(text), o); }
		public static void Box(Texture image, params GUILayoutOption[] o) { Box(new GUIContent(image), o); }
		static void Box(GUIContent c, GUILayoutOption[] o) { GUI.Control("Box", Take(c, o), c); }
		public static bool Button(string text, params GUILayoutOption[] o) { return Button(new GUIContent(text), o); }
		public static bool Button(GUIContent c, params GUILayoutOption[] o) { return GUI.Control("Button", Take(c, o), c); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Toggle(Take(TextWidth(text) + 16f, H, o), value, text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.TextField(Take(Math.Max(120f, TextWidth(text)), H, o), text ?? "", maxLength); }
		public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o) { return GUI.Slider(Take(100f, H, o), value, min, max); }

		/// <summary>
		/// The layout options are dropped and never reach GUI.Window; in Unity, these options help
		/// set the size of the window.
		/// </summary>
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string title, params GUILayoutOption[] o) { return GUI.Window(id, r, func, title, true); }
	}
}
