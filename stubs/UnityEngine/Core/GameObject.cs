// Stands in for UnityEngine.GameObject: components, active flags, tags, finds and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true, prefab, keep;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			EngineLoop.scene.Add(this);
		}

		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (transform.p is null || transform.p.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { if (self == value) return; self = value; EngineLoop.ActiveChanged(this); }
		/// <summary>
		/// Any string is compared as it stands here, and a tag that is not defined simply gives
		/// false; Unity instead reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components)
				for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }
		public Component GetComponentInChildren(Type type) { var l = Collect(type, false, new List<Component>()); return l.Count > 0 ? l[0] : null; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive, new List<Component>()).ToArray(); }
		List<Component> Collect(Type type, bool all, List<Component> into)
		{
			if (!all && !activeInHierarchy) return into;
			foreach (var c in components) if (type.IsInstanceOfType(c)) into.Add(c);
			foreach (var t in transform.children) t.go.Collect(type, all, into);
			return into;
		}
		public Component AddComponent(Type type) { return EngineLoop.Add(this, type); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!EngineLoop.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			for (var t = transform; t is not null; t = t.p) got |= EngineLoop.Send(t.go, method, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (var g in EngineLoop.scene) if (g.activeInHierarchy && g.Matches(name.Split('/'))) return g;
			return null;
		}
		bool Matches(string[] parts)
		{
			var t = transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (i == 0 && parts[0] == "") return t is null;
				if (t is null || t.go.name != parts[i]) return false;
				t = t.p;
			}
			return true;
		}
		/// <summary>
		/// A tag that no object carries gives null in this stub, and FindGameObjectsWithTag below
		/// gives an empty array; Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var g in EngineLoop.scene) if (g.activeInHierarchy && g.tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.scene.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}
}
