using UnityEngine;

/// <summary>
/// A tile position on the map, compared by value so it can key a dictionary. On screen +x runs
/// FrontRight, -x BackLeft, +y BackRight and -y FrontLeft. As text it is "(x;y)", which holds no
/// ',' or ':' and so sits as a plain value inside the game's brace text.
/// </summary>
[System.Serializable]
public class MapCoordinate
{
	public int x;
	public int y;

	public MapCoordinate()
	{
	}

	public MapCoordinate(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static MapCoordinate operator +(MapCoordinate a, MapCoordinate b)
	{
		return new MapCoordinate(a.x + b.x, a.y + b.y);
	}

	public static MapCoordinate operator -(MapCoordinate a, MapCoordinate b)
	{
		return new MapCoordinate(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(MapCoordinate a, MapCoordinate b)
	{
		if (ReferenceEquals(a, b))
		{
			return true;
		}
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return false;
		}
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(MapCoordinate a, MapCoordinate b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return this == (obj as MapCoordinate);
	}

	public override int GetHashCode()
	{
		return x * 73856093 ^ y * 19349663;
	}

	/// <summary>
	/// Steps along the grid axes: (0,0) to (2,-3) is 5.
	/// </summary>
	public int CalculateManhattanDistanceBetweenCoordinates(MapCoordinate other)
	{
		return Mathf.Abs(x - other.x) + Mathf.Abs(y - other.y);
	}

	public static int CalculateManhattanDistanceBetweenCoordinates(MapCoordinate a, MapCoordinate b)
	{
		return a.CalculateManhattanDistanceBetweenCoordinates(b);
	}

	/// <summary>
	/// The larger axis difference: (0,0) to (2,-3) is 3.
	/// </summary>
	public int CalculateChebyshevDistanceBetweenCoordinates(MapCoordinate other)
	{
		return Mathf.Max(Mathf.Abs(x - other.x), Mathf.Abs(y - other.y));
	}

	public override string ToString()
	{
		return "(" + x + ";" + y + ")";
	}

	/// <summary>
	/// Reads the text ToString writes; surrounding spaces are ignored.
	/// </summary>
	public static MapCoordinate FromString(string text)
	{
		string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(';');
		return new MapCoordinate(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()));
	}
}
