// Stand-in for the NGUI 2.x UI library: UIWidget, the base of labels, sprites and textures
// (colour, alpha, depth).
using UnityEngine;

/// <summary>
/// One UI element: it holds its colour and drawing depth. Nothing is drawn here.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	/// <summary>
	/// The alpha of the widget's colour.
	/// </summary>
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
