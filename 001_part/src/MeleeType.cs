/// <summary>
/// Kind of melee weapon; Slashing weapons without their own sound play the sword sound.
/// </summary>
public enum MeleeType
{
	Slashing
}
