// Stand-in for 2D Toolkit (tk2d): tk2dCamera, a pixel-perfect camera whose view is the screen.
using UnityEngine;

/// <summary>
/// A camera at its native size: one unit a pixel, so the scaled resolution is the screen's.
/// </summary>
public class tk2dCamera : MonoBehaviour
{
	public Vector2 ScaledResolution
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}
}
