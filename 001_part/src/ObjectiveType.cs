/// <summary>
/// What a mission objective asks for.
/// </summary>
public enum ObjectiveType
{
	KillEnemy,
	HoldItem
}
