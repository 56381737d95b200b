/// <summary>
/// Who an enemy's special attack targets.
/// </summary>
public enum TargetType
{
	Enemy,
	Self
}
