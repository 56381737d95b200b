// Stand-in for the NGUI 2.x UI library: UIPanel, the object that draws the widgets below it
// (alpha, clipping area).
using UnityEngine;

/// <summary>
/// Draws the widgets below it in the real library; here it holds its alpha and the centre and
/// size of its clipping area (x, y, width, height in its own space).
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;

	/// <summary>
	/// Rebuilds the panel's drawing; nothing is drawn here, so there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}
}
