/// <summary>
/// What a research level of the data log gives.
/// </summary>
public enum DataLogRewardType
{
	Item,
	Clone,
	Pet,
	HubFeature
}
