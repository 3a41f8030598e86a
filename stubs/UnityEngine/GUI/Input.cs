// Stands in for UnityEngine.Input and KeyCode: keys, named buttons, axes and the mouse, all set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, KeypadPlus, KeypadMinus, KeypadEnter,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), once = new HashSet<string>();
		static readonly List<(string id, bool on, bool once)> queue = new List<(string, bool, bool)>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector2 mouse = new Vector2(640f, 360f);
		static bool reset;
		public static bool eatKeyPressOnTextFieldFocus = true;

		// A button name is kept as it is (lower case); a key name also as its KeyCode ("escape", "left shift", "1", "[+]", "mouse 0" ...).
		static IEnumerable<string> Ids(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			yield return n;
			KeyCode k = Key(n);
			if (k != KeyCode.None && k.ToString().ToLowerInvariant() != n) yield return k.ToString().ToLowerInvariant();
		}

		static KeyCode Key(string n)
		{
			n = n.ToLowerInvariant().Replace(" ", "").Replace("ctrl", "control").Replace("enter", "keypadenter");
			if (n.Length == 1 && char.IsDigit(n[0])) n = "alpha" + n;
			else if (n == "[+]") n = "keypadplus";
			else if (n == "[-]") n = "keypadminus";
			else if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			return !char.IsDigit(n[0]) && Enum.TryParse(n, true, out KeyCode k) ? k : KeyCode.None;
		}

		public static void Press(string name) { foreach (var id in Ids(name)) queue.Add((id, true, true)); }
		public static void Hold(string name) { foreach (var id in Ids(name)) queue.Add((id, true, false)); }
		public static void Release(string name) { foreach (var id in Ids(name)) queue.Add((id, false, false)); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		// x, y in GUI coordinates (origin top left, as the recorded GUI rects).
		public static void SetMouse(float x, float y) { mouse = new Vector2(x, y); }
		internal static Vector2 GuiMouse => mouse;

		static void Apply(string id, bool on, bool pressOnce)
		{
			if (!on) { if (held.Remove(id)) up.Add(id); return; }
			if (held.Add(id)) down.Add(id);
			if (pressOnce) once.Add(id);
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); once.Clear(); queue.Clear(); axes.Clear();
			mouse = new Vector2(640f, 360f);
		}

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear(); reset = false;
			foreach (var id in once) { held.Remove(id); up.Add(id); }
			once.Clear();
			foreach (var q in queue) Apply(q.id, q.on, q.once);
			queue.Clear();
			GUI.ArmClick();
		}

		internal static void Click(Vector2 p, int button, bool shift)
		{
			mouse = p;
			Apply("mouse" + button, true, true);
			if (shift) Apply("leftshift", true, true);
		}

		static bool Has(HashSet<string> s, string id) { return !reset && s.Contains(id.ToLowerInvariant()); }
		/// <summary>
		/// An unknown button name gives false here; Unity throws for a button that is not set up in
		/// the Input Manager.
		/// </summary>
		public static bool GetButton(string name) { return Has(held, name); }
		public static bool GetButtonDown(string name) { return Has(down, name); }
		public static bool GetButtonUp(string name) { return Has(up, name); }
		public static bool GetKey(KeyCode key) { return Has(held, key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return Has(down, key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return Has(up, key.ToString()); }
		public static bool GetMouseButtonDown(int button) { return Has(down, "mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return Has(up, "mouse" + button); }
		/// <summary>
		/// This returns the last value given to SetAxis, without smoothing, and 0 for a name never
		/// set; Unity throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return !reset && axes.TryGetValue(name, out float v) ? v : 0f; }
		public static Vector3 mousePosition => new Vector3(mouse.x, Screen.height - mouse.y, 0f);
		public static void ResetInputAxes() { reset = true; }
	}
}
