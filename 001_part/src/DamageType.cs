/// <summary>
/// Kind of damage an attack or effect deals; defence modifiers are keyed by it.
/// </summary>
public enum DamageType
{
	None,
	Sharp,
	Blunt,
	Heat,
	Cold,
	Electric,
	Chemical,
	Blight,
	Fall,
	Capture
}
