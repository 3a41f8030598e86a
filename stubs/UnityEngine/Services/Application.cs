// Stands in for UnityEngine.Application and RuntimePlatform: level loads and quit go to the frame loop, URLs are logged.
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, WindowsWebPlayer, OSXWebPlayer }

	public static class Application
	{
		public static string dataPath = Directory.GetCurrentDirectory();
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate = -1;

		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name, false); }
		public static void LoadLevelAdditive(string name) { EngineLoop.LoadLevel(name, true); }
		public static void Quit() { EngineLoop.Quit(); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }

		/// <summary>
		/// Writes recorded GUI calls as text rather than Unity's PNG image; superSize is unused.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			File.WriteAllLines(filename, GUI.Recorded.Select(r => r.ToString()));
			Debug.Log("CaptureScreenshot: " + filename);
		}
	}
}
