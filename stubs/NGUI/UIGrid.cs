// Stand-in for the NGUI 2.x UI library: UIGrid, which lays its children out in cells.
using UnityEngine;

/// <summary>
/// Lays its children out in child order, cellWidth apart along x and cellHeight apart down y
/// (rows and columns swapped for Vertical), starting a new line after maxPerLine (0: no limit).
/// Inactive children are skipped. It lays out on Start, on Reposition,
/// and on the next Update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int x = 0;
		int y = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float z = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			x++;
			if (maxPerLine > 0 && x >= maxPerLine)
			{
				x = 0;
				y++;
			}
		}
	}
}
