// Stands in for UnityEngine.Debug: log lines kept for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly List<string> lines = new List<string>();

		static void Add(string line) { lock (lines) lines.Add(line); }
		public static void Log(object message) { Add(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Add("Warning: " + message); }
		public static void LogError(object message) { Add("Error: " + message); }

		public static List<string> TakeLines()
		{
			lock (lines)
			{
				var taken = new List<string>(lines);
				lines.Clear();
				return taken;
			}
		}
	}
}
