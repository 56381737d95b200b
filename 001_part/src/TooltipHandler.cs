using UnityEngine;

/// <summary>
/// Tooltip object of an inventory slot. The slot only keeps a reference to it; nothing calls into
/// it, so it holds no behaviour of its own.
/// </summary>
public class TooltipHandler : MonoBehaviour
{
}
