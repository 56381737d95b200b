// Stand-in for the game engine (UnityEngine): Renderer and SkinnedMeshRenderer, components that
// draw; nothing is drawn here, they keep their switch and material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		bool m_Enabled = true;
		Material m_Owned;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial;

		/// <summary>This renderer's own copy of the shared material ("name (Instance)"), made on first use.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, m_Owned))
				{
					m_Owned = new Material(sharedMaterial);
					m_Owned.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = m_Owned;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_Owned = value;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
