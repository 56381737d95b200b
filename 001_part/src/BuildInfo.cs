/// <summary>
/// Facts about this build. A release build has no cheat menu; a development build (or a test)
/// sets isReleaseBuild to false before the level starts.
/// </summary>
public static class BuildInfo
{
	public static bool isReleaseBuild = true;
}
