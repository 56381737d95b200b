/// <summary>
/// Kinds of character, as a mask: what an enemy is and what it attacks; All has every bit.
/// </summary>
[System.Flags]
public enum CharacterType
{
	None = 0,
	Hero = 1,
	Enemy = 2,
	All = ~0
}
