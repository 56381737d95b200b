/// <summary>
/// Facts about this build. A release build has no cheat menu.
/// </summary>
public static class BuildInfo
{
	public const bool isReleaseBuild = true;
}
