/// <summary>
/// The four diagonal screen directions a character can face; on the map +x is FrontRight, -x
/// BackLeft, +y BackRight and -y FrontLeft.
/// </summary>
public enum Facing
{
	FrontLeft,
	FrontRight,
	BackLeft,
	BackRight
}
