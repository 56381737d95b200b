// Stand-in for the game engine (UnityEngine): what a coroutine can yield: YieldInstruction,
// WaitForSeconds (scaled game time), Coroutine (waits for it to end), AsyncOperation (a level load).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Waiting;			// what it last yielded
		internal int m_ReadyFrame;			// first frame it may go on
		internal float m_ReadyTime;			// WaitForSeconds: game time it may go on
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}

	/// <summary>A level load started by Application.LoadLevelAsync; done once the level is loaded.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		internal AsyncOperation()
		{
		}

		public bool isDone { get { return m_IsDone; } }
	}
}
