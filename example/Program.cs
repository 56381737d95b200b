using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Points HOME at a fresh temporary folder, opens a scene (boot
/// by default), runs frames until the scene settles or the seconds pass, and prints the log.
/// Usage: dotnet run --project example [scene] [seconds]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "boot";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f;

		string home = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(home, ".config"));
		// SpecialFolder.Personal is $HOME/Documents, and it reads as "" while that folder is missing.
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		System.Environment.SetEnvironmentVariable("HOME", home);
		System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
		Console.WriteLine("HOME=" + home);

		// A scene past the boot finds the save folders the boot makes.
		if (scene != "boot")
		{
			Directory.CreateDirectory(Path.Combine(home, ".config", "Shattered Planet"));
			Directory.CreateDirectory(Path.Combine(home, "Documents", "Shattered Planet"));
		}
		EngineHost.Echo = Console.WriteLine;
		Scenes.Open(scene);
		Scenes.RunUntilSettled(seconds);
		Console.WriteLine("screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : ""));
		Console.WriteLine("errors: " + EngineHost.ErrorCount);
		return EngineHost.ErrorCount == 0 ? 0 : 1;
	}
}
