// Stand-in for the game engine (UnityEngine): AudioClip, a sound asset (named, never heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
