// Stand-in for the game engine (UnityEngine): Application: level loading (done at the end of the
// frame, see EngineCore), the loaded level's name, and a machine with no network.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads the level at the end of this frame (see EngineHost.SceneBuilder).</summary>
		public static void LoadLevel(string name)
		{
			EngineCore.RequestLoad(name);
		}

		/// <summary>As LoadLevel; the operation is done once the level is loaded.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineCore.RequestLoad(name);
			EngineCore.pendingLoadOps.Add(op);
			return op;
		}

		/// <summary>There is no network here: nothing is opened.</summary>
		public static void OpenURL(string url)
		{
		}

		/// <summary>The host decides when the run ends, so quitting only writes "[quit]" to the log.</summary>
		public static void Quit()
		{
			Debug.Write("[quit]");
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.NotReachable; }
		}
	}
}
