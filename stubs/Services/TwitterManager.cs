// Stand-in for the Twitter sharing service: TwitterManager, which holds the text of the post to share (nothing is sent).
using UnityEngine;

/// <summary>
/// Holds the text offered for sharing.
/// </summary>
public class TwitterManager : MonoBehaviour
{
	public string subtitle;
}
