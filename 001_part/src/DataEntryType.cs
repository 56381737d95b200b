/// <summary>
/// Kind of entry a data log banner shows, numbered like the data log's tabs (ResearchCategory);
/// Item is the first item tab.
/// </summary>
public enum DataEntryType
{
	Theme,
	Enemy,
	Event,
	Companion,
	Item
}
