using UnityEngine;
using System.Collections;

/// <summary>
/// One way an enemy acts on its turn. An enemy holds one behaviour per AI state and runs the one
/// of its current state; the base does nothing.
/// </summary>
public class BaseAIBehaviour : MonoBehaviour
{
	/// <summary>
	/// Called once when the enemy starts, before its first turn.
	/// </summary>
	public virtual void Init(EnemyInstance enemy)
	{
	}

	/// <summary>
	/// The enemy's action for this turn; the enemy waits for it to end.
	/// </summary>
	public virtual IEnumerator ProcessAI(EnemyInstance enemyRequestingCommand)
	{
		yield break;
	}
}
