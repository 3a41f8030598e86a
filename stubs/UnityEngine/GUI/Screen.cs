// Stands in for UnityEngine.Screen and Resolution: a fixed 1280 x 720 screen.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool lockCursor;
		public static bool fullScreen;
		/// <summary>
		/// This is always this one entry, even after SetResolution; Unity lists the display's
		/// modes.
		/// </summary>
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
}
