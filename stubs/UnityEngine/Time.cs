// Stand-in for the game engine (UnityEngine): Time. Frames have a fixed length (EngineHost.FrameTime),
// so runs repeat; deltaTime and time are scaled by timeScale, realtimeSinceStartup is not.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		/// <summary>Seconds the current frame adds to game time: FrameTime * timeScale.</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Game time at the start of this frame (scaled).</summary>
		public static float time { get; private set; }

		/// <summary>Unscaled frame time passed since the engine started (or was reset).</summary>
		public static float realtimeSinceStartup { get; private set; }

		public static int frameCount { get; private set; }

		public static float maximumDeltaTime { get { return 1f / 3f; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		static Time()
		{
			Reset();
		}

		internal static void Reset()
		{
			s_TimeScale = 1f;
			deltaTime = EngineHost.FrameTime;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			deltaTime = EngineHost.FrameTime * s_TimeScale;
			time += deltaTime;
			realtimeSinceStartup += EngineHost.FrameTime;
		}
	}
}
