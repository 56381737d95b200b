/// <summary>
/// Mouse cursor pictures.
/// </summary>
public enum CursorIcons
{
	normal,
	attack,
	wait
}
