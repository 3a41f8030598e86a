// Stands in for UnityEngine.Resources and TextAsset: assets the host registered by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
			// Unity gives null here silently, while this stub also logs the type and path that
			// were missed.
			Debug.Log("Resources.Load: no " + type.Name + " at '" + path + "'");
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}
}
