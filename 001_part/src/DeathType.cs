/// <summary>
/// How a character died; picks the death animation and the obituary.
/// </summary>
public enum DeathType
{
	Normal,
	Blight,
	Capture,
	Chemical,
	Fall,
	Fire,
	Ice,
	Teleport
}
