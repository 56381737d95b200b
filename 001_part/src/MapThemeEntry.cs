/// <summary>
/// A theme of a MapThemeSelector and the level depths, minDepth to maxDepth inclusive, it may
/// appear at.
/// </summary>
[System.Serializable]
public class MapThemeEntry
{
	public MapTheme theme;
	public int minDepth;
	public int maxDepth;
}
