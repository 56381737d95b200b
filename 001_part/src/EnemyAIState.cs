/// <summary>
/// State of an enemy's AI; saved as its number.
/// </summary>
public enum EnemyAIState
{
	Unaware = 0,
	Alert,
	Following,
	Corrupted,
	Dead
}
