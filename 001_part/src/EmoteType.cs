/// <summary>
/// Emote bubble an enemy shows over its head.
/// </summary>
public enum EmoteType
{
	Anger,
	Confusion,
	Happiness,
	Love,
	Sadness
}
