// Stands in for UnityEngine.Time: the frame clock. Each frame advances it by a fixed step (EngineLoop.frameStep);
// scaled time honours timeScale.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_FrameStep = 1f / 30f;
		internal static bool s_InFixedTimeStep;
		static readonly Stopwatch s_Realtime = Stopwatch.StartNew();
		static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_FixedTime, s_LevelLoadTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		internal static void Advance()
		{
			s_FrameCount++;
			// Each frame adds the fixed step s_FrameStep here, while Unity measures the real time
			// the frame took.
			s_UnscaledDeltaTime = s_FrameStep;
			s_DeltaTime = s_FrameStep * s_TimeScale;
			s_UnscaledTime += s_UnscaledDeltaTime;
			s_Time += s_DeltaTime;
			s_FixedTime = s_Time;
		}

		internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_InFixedTimeStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// Not smoothed here; Unity averages it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static bool inFixedTimeStep { get { return s_InFixedTimeStep; } }

		/// <summary>Real seconds since the program started.</summary>
		public static float realtimeSinceStartup { get { return (float)s_Realtime.Elapsed.TotalSeconds; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}
	}
}
