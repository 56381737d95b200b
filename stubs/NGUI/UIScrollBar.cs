// Stand-in for the NGUI 2.x UI library: UIScrollBar, a scroll bar.
using UnityEngine;

/// <summary>
/// A scroll bar; the game only holds references to it.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
}
