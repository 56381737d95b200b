// Stand-in for the game engine (UnityEngine): MonoBehaviour, the base of the game's scripts:
// coroutines (by IEnumerator or by method name), Invoke. The engine calls its Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable and OnDestroy by name (see EngineCore).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Live;		// OnEnable called and no OnDisable since
		internal bool m_Started;
		internal EngineCore.Callbacks m_Callbacks;	// set when it joins the scene
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineCore.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return EngineCore.StartCoroutine(this, methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return EngineCore.StartCoroutine(this, methodName, value, true);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
				EngineCore.EndCoroutine(c);
		}

		/// <summary>Calls the method of this name (no parameters) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineCore.Invoke(this, methodName, time);
		}
	}
}
