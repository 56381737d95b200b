/// <summary>
/// How a character takes one damage type.
/// </summary>
public enum DefenceType
{
	None,
	Sensitive,
	Resistant,
	Immune,
	Absorb
}
