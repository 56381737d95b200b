// Stand-in for the game engine (UnityEngine): Collider and BoxCollider, what a pointer or a body
// hits; here a UI button's collider is its switch for clicks.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
