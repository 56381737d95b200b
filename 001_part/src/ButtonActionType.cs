/// <summary>
/// Action of an item hover button.
/// </summary>
public enum ButtonActionType
{
	Use,
	Wield,
	Wear,
	Remove,
	Drop,
	Throw,
	Take,
	PutBack,
	Recycle
}
