// Stands in for UnityEngine.GUIText: a text at a viewport position, recorded with the frame's GUI as "GUIText".
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		Material m;
		public Material material => m ??= new Material();

		internal static void RecordAll()
		{
			foreach (GUIText t in EngineLoop.FindAll(typeof(GUIText)))
				if (t.enabled && !string.IsNullOrEmpty(t.text))
				{
					Vector3 p = t.transform.position;
					GUI.Put("GUIText", new Rect(p.x * Screen.width, (1f - p.y) * Screen.height, 8f * t.text.Length, 22f), t.text);
				}
		}
	}
}
