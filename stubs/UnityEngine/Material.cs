// Stand-in for the game engine (UnityEngine): Material, how a renderer draws (no shader here).
namespace UnityEngine
{
	public class Material : Object
	{
		Material()
		{
		}
	}
}
