/// <summary>
/// Kind of place a map is; picks the level background.
/// </summary>
public enum Environment
{
	Exterior,
	Clone
}
