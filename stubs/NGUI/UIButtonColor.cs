// Stand-in for the NGUI 2.x UI library: UIButtonColor, the base of buttons.
using UnityEngine;

/// <summary>
/// Base of buttons; the game only holds references to it.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
}
