/// <summary>
/// Whether a stat change adds a temporary amount or overrides the stat.
/// </summary>
public enum StatChangeType
{
	Temporary,
	Override
}
