// Stand-in for the game engine (UnityEngine): Animation (the engine's clip player) and
// AnimationClip; the scripts read a clip's length and frame rate to wait for it.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public AnimationClip clip;
	}

	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 60f;
	}
}
