/// <summary>
/// What the blight does to a character that stands in it.
/// </summary>
public enum BlightReaction
{
	Immune,
	TakesDamage,
	Corrupt,
	Destroy
}
