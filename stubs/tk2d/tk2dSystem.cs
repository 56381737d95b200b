// Stand-in for 2D Toolkit (tk2d): tk2dSystem, the choice of asset platform ("1x", "2x").
/// <summary>
/// Holds which resolution set of the sprite collections is in use.
/// </summary>
public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}
