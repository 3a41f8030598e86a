// The start: plays the Unity player's part. Registers the scenes and prefabs, loads "MainMenu",
// runs the frame loop and answers the typed commands of README.md with the recorded screen and the log.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	public class Game
	{
		public Game()
		{
			EngineLoop.Reset();
			PhotonNetwork.Reset();
			UnityEngine.Random.seed = 0;
			EngineLoop.Build(Scenes.Register);
			Application.LoadLevel("MainMenu");
			EngineLoop.Frame();
		}

		public bool Quitting { get { return EngineLoop.IsQuitting; } }

		public void Frames(int n)
		{
			for (int i = 0; i < n && !EngineLoop.IsQuitting; i++) EngineLoop.Frame();
		}

		// Runs one command line and returns what the player would see: the screen, then the new log lines.
		public string Command(string line)
		{
			string[] parts = line.Trim().Split(' ', 2);
			string verb = parts[0], rest = parts.Length > 1 ? parts[1] : "";
			string[] args = rest.Split(' ');
			int frames = 2;
			switch (verb)
			{
				case "": case "screen": frames = 0; break;
				case "click": GUI.QueueClick(rest); break;
				case "rclick": GUI.QueueClick(rest, 1); break;
				case "shiftclick": GUI.QueueClick(rest, 0, true); break;
				case "clickat": GUI.QueueClickAt(F(args[0]), F(args[1]), args.Length > 2 ? int.Parse(args[2]) : 0); break;
				case "press": Input.Press(rest); break;
				case "hold": Input.Hold(rest); break;
				case "release": Input.Release(rest); break;
				case "axis": Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), F(rest.Substring(rest.LastIndexOf(' ') + 1))); break;
				case "mouse": Input.SetMouse(F(args[0]), F(args[1])); break;
				case "type": GUI.QueueType(rest); break;
				case "frames": frames = int.Parse(rest); break;
				case "quit": Application.Quit(); frames = 0; break;
				default: Debug.Log("unknown command: " + line); frames = 0; break;
			}
			Frames(frames);
			return Screen();
		}

		public string Screen()
		{
			var sb = new StringBuilder();
			foreach (var r in GUI.Recorded) sb.AppendLine(r.ToString());
			foreach (var l in Debug.TakeLines()) sb.AppendLine("log: " + l);
			return sb.ToString();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}
}
