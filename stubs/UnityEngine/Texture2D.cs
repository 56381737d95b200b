// Stand-in for the game engine (UnityEngine): Texture2D, a picture (no pixels here: art is never
// needed, only the size).
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width;
		public int height;

		Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
