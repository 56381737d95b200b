/// <summary>
/// Gender of a clone: male, female or neutral.
/// </summary>
public enum HeroGender
{
	m,
	f,
	n
}
