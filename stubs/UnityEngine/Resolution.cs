// Stand-in for the game engine (UnityEngine): Resolution, one display mode.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}
}
