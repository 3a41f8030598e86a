// Stands in for UnityEngine.Renderer, SkinnedMeshRenderer, LineRenderer, Material, Shader, Texture, Texture2D and Mesh:
// placeholders that keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m;
		public bool enabled = true;
		public Material material { get { return m ??= new Material(); } set { m = value; } }
		/// <summary>
		/// A box of the object's scale at its position, not the mesh bounds as in Unity.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		/// <summary>
		/// Checks only the main camera and the box centre, where Unity counts any camera.
		/// </summary>
		public bool isVisible
		{
			get
			{
				Camera c = Camera.main;
				if (!enabled || c == null) return false;
				Vector3 v = c.WorldToViewportPoint(bounds.center);
				return v.z > c.nearClipPlane && v.z < c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		/// <summary>
		/// Leaves mesh unchanged; Unity fills it with the skinned pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) { }
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] points = new Vector3[0];
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public int renderQueue = 2000;
		T Get<T>(string key, T dflt) { return values.TryGetValue(key, out object v) ? (T)v : dflt; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { SetTextureScale("_MainTex", value); } }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(string name, Color c) { values[name] = c; }
		public void SetFloat(string name, float f) { values[name] = f; }
		public void SetTexture(string name, Texture t) { values[name] = t; }
		public void SetTextureScale(string name, Vector2 s) { values[name + "_Scale"] = s; }
	}

	public static class Shader
	{
		static readonly Dictionary<string, Color> globals = new Dictionary<string, Color>();
		public static void SetGlobalColor(string name, Color c) { globals[name] = c; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }
		public void Apply() { }
	}

	public class Mesh : Object
	{
	}
}
