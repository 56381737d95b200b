/// <summary>
/// Kind of offer in the real-money store.
/// </summary>
public enum IAPItemType
{
	Crystal,
	Costume,
	Companion,
	CrystalDoubler,
	StarterPack
}
