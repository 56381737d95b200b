// Stand-in for the game engine (UnityEngine): AudioSource, a component that plays a clip. There is
// no sound device here: Play is heard by no one.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
		}
	}
}
