// Stand-in for SmoothMoves (bone animation): BoneAnimationTrigger, a user trigger placed in a clip.
using System;

namespace SmoothMoves
{
	/// <summary>
	/// A user trigger: fires with its tag when the clip's time reaches time (seconds).
	/// </summary>
	[Serializable]
	public class BoneAnimationTrigger
	{
		public string tag;
		public float time;
	}
}
