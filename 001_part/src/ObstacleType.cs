/// <summary>
/// Kinds of obstacle, as a mask; a character breaks obstacles whose type shares a bit with its
/// break mask.
/// </summary>
[System.Flags]
public enum ObstacleType
{
	None = 0,
	Mushroom = 1
}
