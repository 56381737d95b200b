// Stand-in for the game engine (UnityEngine): Texture2D, a picture (no pixels here: art is never
// needed).
namespace UnityEngine
{
	public class Texture2D : Object
	{
		Texture2D()
		{
		}
	}
}
