// Stand-in for the screenshot-sharing service: ScreenshotManager, a component the game only creates and holds.
using UnityEngine;

/// <summary>
/// The screenshot-sharing component; the game calls none of its members.
/// </summary>
public class ScreenshotManager : MonoBehaviour
{
}
