/// <summary>
/// Kind of run a mission is.
/// </summary>
public enum MissionType
{
	Mission,
	Survival,
	DailyChallenge
}
