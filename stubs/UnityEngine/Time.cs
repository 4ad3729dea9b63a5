// Stand-in for UnityEngine's Time: a fixed step a frame, scaled by timeScale, never the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// These are writable fields here; in Unity they are read-only properties.
		/// </summary>
		public static float time, deltaTime, unscaledTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;
		static float levelStart;

		internal static void Advance (float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
			realtimeSinceStartup = unscaledTime;
			timeSinceLevelLoad = time - levelStart;
		}
		internal static void LevelLoaded () { levelStart = time; timeSinceLevelLoad = 0f; }
		internal static void Reset ()
		{
			time = deltaTime = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = levelStart = 0f;
			fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
		}
	}
}
