/*
 * Plain data for one line point: position, color and width, defaulting to the origin, white and 1.
 */
using UnityEngine;

public class CustomLineVertex
{
	public Vector3 position = Vector3.zero;

	public Color color = Color.white;

	public float width = 1f;
}
