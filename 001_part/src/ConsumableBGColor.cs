/// <summary>
/// Background colour of a consumable's inventory slot; None keeps the slot's own.
/// </summary>
public enum ConsumableBGColor
{
	None,
	Yellow,
	Purple
}
