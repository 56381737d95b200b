/// <summary>
/// What an item can be used on, as a mask.
/// </summary>
[System.Flags]
public enum ItemTargetOption
{
	None = 0,
	Self = 1
}
