// Stands in for UnityEngine.QualitySettings: keeps the value set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount;
	}
}
