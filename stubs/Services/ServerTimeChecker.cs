// Stand-in for the time server check: ServerTimeChecker, which answers from this machine's clock instead of a server.
using System;
using UnityEngine;

/// <summary>
/// Reads the current time. The machine's clock answers at once, so no check is ever left
/// running.
/// </summary>
public class ServerTimeChecker : MonoBehaviour
{
	public bool isCheckingCurrentTime;

	/// <summary>The time of the last check (UTC).</summary>
	public DateTime currentTime { get; private set; }

	public void CheckServerTime()
	{
		currentTime = DateTime.UtcNow;
		isCheckingCurrentTime = false;
	}
}
