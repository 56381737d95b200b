/// <summary>
/// Category of a data log entry; the numbers are the data log's tabs 0-7.
/// </summary>
public enum ResearchCategory
{
	Themes = 0,
	Enemy,
	Events,
	Companions,
	Weapons,
	Armor,
	Consumables,
	Guns
}
