// Stand-in for the analytics service (Flurry): FlurryReporter, which records each logged event instead of sending it.
using System.Collections.Generic;

/// <summary>
/// Logs analytics events. Nothing leaves the machine: each event is kept in LoggedEvents.
/// </summary>
public static class FlurryReporter
{
	/// <summary>Every logged event with a copy of its parameters, in order.</summary>
	public static readonly List<(string eventName, Dictionary<string, string> parameters, bool timed)> LoggedEvents = new List<(string eventName, Dictionary<string, string> parameters, bool timed)>();

	public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed = false)
	{
		LoggedEvents.Add((eventName, new Dictionary<string, string>(parameters), timed));
	}
}
