// Stand-in for the NGUI 2.x UI library: UIRoot, the top of a UI hierarchy (its height in UI
// units).
using UnityEngine;

/// <summary>
/// The top of a UI hierarchy: the UI is laid out for a screen manualHeight units tall.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
