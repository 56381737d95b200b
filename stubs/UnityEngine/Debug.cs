// Stand-in for the game engine (UnityEngine): Debug, the log. Lines go to EngineHost.Log (and to
// EngineHost.Echo when set); warnings start "[warning] ", errors "[error] " and count in EngineHost.ErrorCount.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(Text(message)); }

		public static void LogWarning(object message) { Write("[warning] " + Text(message)); }

		public static void LogError(object message)
		{
			EngineHost.ErrorCount++;
			Write("[error] " + Text(message));
		}

		/// <summary>An exception: logged as an error (the engine does this for exceptions from scripts).</summary>
		public static void LogException(Exception exception) { LogError(exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		internal static void Write(string line)
		{
			EngineHost.Log.Add(line);
			if (EngineHost.Echo != null)
				EngineHost.Echo(line);
		}
	}
}
