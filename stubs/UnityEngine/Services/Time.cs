// Stands in for UnityEngine.Time: a clock moved by the frame loop, 0.02 s x timeScale a frame.
namespace UnityEngine
{
	public static class Time
	{
		static double now;
		public static float timeScale = 1f;
		public static float time => (float)now;
		public static float deltaTime => 0.02f * timeScale;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			now += dt;
			frameCount++;
		}
	}
}
