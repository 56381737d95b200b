// Stand-in for the NGUI 2.x UI library: UIImageButton, a button that swaps its sprite when it is
// turned off.
using UnityEngine;

/// <summary>
/// A button's names of its normal and its turned-off sprite.
/// </summary>
public class UIImageButton : MonoBehaviour
{
	public string normalSprite = "";
	public string disabledSprite = "";
}
