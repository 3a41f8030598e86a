// Stands in for UnityEngine.LayerMask: a layer bit mask and the fixed layer names (engine's first, the game's from 8).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Buildings", "Enemies", "EnemySecondary", "EnemySensors", "Ground", "Players", "Projectiles", "Sensors" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}
	}
}
