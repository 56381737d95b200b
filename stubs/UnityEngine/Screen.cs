// Stand-in for the game engine (UnityEngine): Screen, a 1280x720 window by default, with a fixed
// list of resolutions that SetResolution may pick from.
namespace UnityEngine
{
	public static class Screen
	{
		static Screen()
		{
			SetResolution(1280, 720, false);
			EngineHost.OnReset += () => SetResolution(1280, 720, false);
		}

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }

		/// <summary>The display modes, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[] {
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1920, height = 1080 },
				};
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
