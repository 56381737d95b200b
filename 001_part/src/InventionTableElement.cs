/// <summary>
/// One entry the inventor can make: a stack of the item.
/// </summary>
public class InventionTableElement
{
	public ItemInstance item;

	public InventionTableElement(ItemData itemData, int amount)
	{
		item = new ItemInstance();
		item.itemData = itemData;
		item.amount = amount;
	}
}
