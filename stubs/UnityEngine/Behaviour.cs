// Stand-in for the game engine (UnityEngine): Behaviour, a component that can be switched on and
// off; a MonoBehaviour gets OnEnable / OnDisable when the switch changes on an active object.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					EngineCore.EnabledChanged(mb);
			}
		}
	}
}
