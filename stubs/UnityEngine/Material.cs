// Stand-in for the game engine (UnityEngine): Material, how a renderer draws (its colour; no shader here).
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}
}
