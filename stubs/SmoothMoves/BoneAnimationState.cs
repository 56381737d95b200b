// Stand-in for SmoothMoves (bone animation): BoneAnimationState, the playing speed of one clip.
using System.Collections.Generic;
using System.Linq;

namespace SmoothMoves
{
	/// <summary>
	/// One clip as the animation plays it. A name the asset does not list plays as length 0 with
	/// no triggers.
	/// </summary>
	public class BoneAnimationState
	{
		public float speed = 1f;
		public readonly string name;
		public readonly float length;
		public readonly bool loop;
		private readonly List<BoneAnimationTrigger> triggers;

		public BoneAnimationState(string name, BoneAnimationClip clip)
		{
			this.name = name;
			length = clip != null ? clip.length : 0f;
			loop = clip != null && clip.loop && length > 0f;
			triggers = clip != null && clip.triggers != null ? clip.triggers.OrderBy(t => t.time).ToList() : new List<BoneAnimationTrigger>();
		}

		/// <summary>
		/// Adds the tags of the triggers from "from" up to "to" (to itself when includeTo).
		/// </summary>
		public void CollectTriggers(float from, float to, bool includeTo, List<string> tags)
		{
			foreach (BoneAnimationTrigger trigger in triggers)
			{
				if (trigger.time >= from && (trigger.time < to || (includeTo && trigger.time == to)))
				{
					tags.Add(trigger.tag);
				}
			}
		}
	}
}
