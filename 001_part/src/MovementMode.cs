/// <summary>
/// Ways of moving a tile, a ground effect or a mover allows; a mover may enter a tile when the
/// masks share a bit.
/// </summary>
[System.Flags]
public enum MovementMode
{
	None = 0,
	Walking = 1
}
