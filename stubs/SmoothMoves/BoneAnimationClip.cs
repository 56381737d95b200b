// Stand-in for SmoothMoves (bone animation): BoneAnimationClip, one clip of an animation asset.
using System;
using System.Collections.Generic;

namespace SmoothMoves
{
	/// <summary>
	/// A clip: its name, its length in seconds, whether it loops, and its user triggers.
	/// </summary>
	[Serializable]
	public class BoneAnimationClip
	{
		public string name;
		public float length;
		public bool loop;
		public List<BoneAnimationTrigger> triggers = new List<BoneAnimationTrigger>();
	}
}
