// Stand-in for the game engine (UnityEngine): Renderer and SkinnedMeshRenderer, components that
// draw; nothing is drawn here, they keep their switch and material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
