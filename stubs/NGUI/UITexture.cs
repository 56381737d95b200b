// Stand-in for the NGUI 2.x UI library: UITexture, a widget that shows a whole texture.
using UnityEngine;

/// <summary>
/// A widget showing one texture; the game only holds references to it.
/// </summary>
public class UITexture : UIWidget
{
}
