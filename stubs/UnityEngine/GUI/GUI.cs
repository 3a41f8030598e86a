// Stands in for UnityEngine.GUI, GUIUtility, Event and EventType: every GUI call of a frame is recorded as
// (kind, screen rect, text); controls answer the clicks and typing the host queued.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class GUIRecord
	{
		public string Kind, Text, Value;
		public Rect Rect;
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}]{5}{6}", Kind, Rect.x, Rect.y, Rect.width, Rect.height,
				Text == "" ? "" : " " + Text.Replace("\n", "\\n"), Value == null ? "" : " = " + Value);
		}
	}

	public enum EventType { MouseDown, MouseUp, Repaint }

	public sealed class Event
	{
		/// <summary>
		/// One shared event that is never null, unlike Unity's Event.current, which is null outside
		/// GUI code.
		/// </summary>
		public static Event current { get; } = new Event();
		public Vector2 mousePosition => Input.GuiMouse - GUI.Offset;
		public bool shift => Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		/// <summary>
		/// Gives only mouse down, mouse up or repaint, read from the mouse buttons, whereas Unity
		/// also sends layout, keyboard and other events, one type per event.
		/// </summary>
		public EventType type
		{
			get
			{
				for (int b = 0; b < 3; b++) if (Input.GetMouseButtonDown(b)) return EventType.MouseDown;
				for (int b = 0; b < 3; b++) if (Input.GetMouseButtonUp(b)) return EventType.MouseUp;
				return EventType.Repaint;
			}
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector3 p = pivot + GUI.Offset;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static partial class GUI
	{
		public delegate void WindowFunction(int id);

		sealed class Click { public string Text, Kind; public Vector2 Point; public Rect Rect; public bool ByPoint, Shift; public int Button, Occurrence; }

		static List<GUIRecord> frame = new List<GUIRecord>();
		static readonly List<Click> clicks = new List<Click>();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static Click armed;
		static int seen, fields, focus = -1;
		static string typed = "";
		static GUISkin skin_, defaultSkin;

		public static List<GUIRecord> Recorded { get; private set; } = new List<GUIRecord>();
		public static void QueueClick(string text, int button = 0, bool shift = false) { clicks.Add(new Click { Text = text, Button = button, Shift = shift }); }
		public static void QueueClickAt(float x, float y, int button = 0, bool shift = false) { clicks.Add(new Click { Point = new Vector2(x, y), ByPoint = true, Button = button, Shift = shift }); }
		// Typed text goes to the focused text field (the last one clicked, else the first drawn); '\b' erases a character.
		public static void QueueType(string text) { typed += text; }

		public static Color color = Color.white, backgroundColor = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";
		public static GUISkin skin { get { return skin_ ?? (defaultSkin ??= new GUISkin()); } set { skin_ = value; } }

		internal static Vector2 Offset => offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
		static bool Active(string kind) { return kind == "Button" || kind == "Toggle" || kind == "TextField" || kind == "HorizontalSlider"; }

		// Called by Input.BeginFrame: aims the first queued click at a control of the last frame and presses the mouse there.
		internal static void ArmClick()
		{
			armed = null; seen = 0;
			while (clicks.Count > 0 && Recorded.Count > 0)
			{
				Click c = clicks[0];
				int i = -1;
				for (int pass = 0; pass < 4 && i < 0; pass++)
					i = c.ByPoint ? Recorded.FindLastIndex(r => (pass > 0 || Active(r.Kind)) && r.Rect.Contains(c.Point))
						: Recorded.FindIndex(r => (pass % 2 == 1 || Active(r.Kind)) && (pass < 2 ? r.Text == c.Text : r.Text.Contains(c.Text)));
				if (i < 0) { Missed(c); continue; }
				GUIRecord t = Recorded[i];
				c.Kind = t.Kind; c.Text = t.Text; c.Rect = t.Rect; c.Occurrence = Recorded.GetRange(0, i + 1).FindAll(r => r.Kind == t.Kind && r.Text == t.Text).Count;
				if (!c.ByPoint) c.Point = t.Rect.center;
				armed = c;
				Input.Click(c.Point, c.Button, c.Shift);
				return;
			}
		}

		static void Missed(Click c)
		{
			clicks.Remove(c);
			Debug.Log("click missed: " + (c.ByPoint ? string.Format(CultureInfo.InvariantCulture, "at {0:0},{1:0}", c.Point.x, c.Point.y) : c.Text));
		}

		internal static void Reset() { clicks.Clear(); armed = null; typed = ""; focus = -1; Recorded = new List<GUIRecord>(); }

		internal static void BeginFrame()
		{
			frame.Clear(); offsets.Clear(); GUILayout.Clear();
			fields = 0; skin_ = null; color = backgroundColor = Color.white; depth = 0; matrix = Matrix4x4.identity; tooltip = "";
		}

		internal static void EndFrame()
		{
			if (frame.Count > 0)
			{
				if (armed != null) Missed(armed);
				if (typed.Length > 0 && fields == 0) { Debug.Log("typing missed: " + typed); typed = ""; }
				else if (typed.Length > 0) focus = -1;
			}
			armed = null;
			GUIText.RecordAll();
			Recorded = frame;
			frame = new List<GUIRecord>();
		}

		internal static Rect Abs(Rect r) { Vector2 o = Offset; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }
		internal static void PushOffset(Vector2 o) { offsets.Push(o); }
		internal static void PopOffset() { if (offsets.Count > 0) offsets.Pop(); }

		// Records a control (its rect already on screen) and tells whether the armed click hits it.
		internal static GUIRecord Put(string kind, Rect r, string text, string tip = null)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax));
			Vector3 c = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax)), d = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin));
			float x0 = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), y0 = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y));
			float x1 = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x)), y1 = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
			var rec = new GUIRecord { Kind = kind, Rect = new Rect(x0, y0, x1 - x0, y1 - y0), Text = text ?? "" };
			frame.Add(rec);
			if (!string.IsNullOrEmpty(tip) && rec.Rect.Contains(Input.GuiMouse)) tooltip = tip;
			return rec;
		}

		// The armed control is found again by its text, or, as a player's click would find it, where it stood under another label.
		internal static bool Hit(GUIRecord rec)
		{
			if (armed == null || rec.Kind != armed.Kind) return false;
			if (rec.Text == armed.Text ? ++seen != armed.Occurrence : !rec.Rect.Equals(armed.Rect)) return false;
			clicks.Remove(armed);
			armed = null;
			return true;
		}

		static string Str(GUIContent c) { return c.text != "" || c.image == null ? c.text : c.image.name; }

		internal static bool Control(string kind, Rect screen, GUIContent c) { return Hit(Put(kind, screen, Str(c), c.tooltip)); }

		internal static bool Toggle(Rect screen, bool value, string text)
		{
			var rec = Put("Toggle", screen, text);
			if (Hit(rec)) value = !value;
			rec.Value = value ? "on" : "off";
			return value;
		}

		internal static string TextField(Rect screen, string text, int maxLength)
		{
			int n = fields++;
			if (Hit(Put("TextField", screen, text))) focus = n;
			if (typed.Length == 0 || n != Math.Max(focus, 0)) return text;
			foreach (char ch in typed) text = ch == '\b' ? text.Substring(0, Math.Max(0, text.Length - 1)) : text + ch;
			typed = "";
			return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}

		internal static float Slider(Rect screen, float value, float min, float max)
		{
			var rec = Put("HorizontalSlider", screen, "");
			// A click sets the value from its horizontal position in the slider; unlike Unity,
			// there is no thumb to drag.
			if (Hit(rec)) value = min + Mathf.Clamp01((Input.GuiMouse.x - screen.x) / screen.width) * (max - min);
			rec.Value = value.ToString("0.##", CultureInfo.InvariantCulture);
			return value;
		}

		internal static Rect Window(int id, Rect r, WindowFunction func, string title, bool layout)
		{
			Rect screen = r;
			var rec = Put("Window", screen, title);
			Hit(rec);
			PushOffset(screen.position);
			GUILayout.PushWindow(screen);
			float bottom;
			try { func(id); }
			finally { bottom = GUILayout.PopWindow(); PopOffset(); }
			if (layout && bottom + 6f > screen.yMax) r.height = rec.Rect.height = bottom + 6f - screen.y;
			return r;
		}

		/// <summary>
		/// Labels, boxes and buttons draw nothing and are only recorded; a button is true in the
		/// frame the armed click finds it.
		/// </summary>
		public static void Label(Rect r, string text) { Control("Label", Abs(r), new GUIContent(text)); }
		public static void Label(Rect r, Texture image) { Control("Label", Abs(r), new GUIContent(image)); }
		public static void Label(Rect r, GUIContent content) { Control("Label", Abs(r), content); }
		public static void Box(Rect r, string text) { Control("Box", Abs(r), new GUIContent(text)); }
		public static bool Button(Rect r, string text) { return Control("Button", Abs(r), new GUIContent(text)); }
		public static bool Button(Rect r, Texture image) { return Control("Button", Abs(r), new GUIContent(image)); }
		public static bool Button(Rect r, GUIContent content) { return Control("Button", Abs(r), content); }
		public static void DrawTexture(Rect r, Texture image) { Put("DrawTexture", Abs(r), image ? image.name : ""); }
		/// <summary>
		/// The texture coordinates are ignored and the whole texture is recorded, whereas Unity
		/// draws just that part of it.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords) { DrawTexture(r, image); }
		public static Rect Window(int id, Rect r, WindowFunction func, string title) { return Window(id, r, func, title, false); }
		/// <summary>
		/// Does nothing, so a window never moves; in Unity these let the player drag the window.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect r) { }
		public static void BeginGroup(Rect r) { PushOffset(Abs(r).position); }
		public static void EndGroup() { PopOffset(); }
	}
}
