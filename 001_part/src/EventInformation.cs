using System.Collections.Generic;

/// <summary>
/// One special event of the shop: its refID, the loot table its offered item comes from, the items
/// to collect during the event and the reward for collecting them all.
/// </summary>
[System.Serializable]
public class EventInformation
{
	public string refID;
	public LootTable lootTable;
	public List<ItemInstance> collectablList = new List<ItemInstance>();
	public ItemInstance rewardItem;
}
