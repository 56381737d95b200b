/// <summary>
/// Kind of item; picks the data class, the inventory slot and the use animation.
/// </summary>
public enum ItemType
{
	None,
	Weapon,
	Armor,
	Potion,
	Throwable,
	Consumable,
	Gun,
	Pet,
	KeyItem,
	Currency
}
