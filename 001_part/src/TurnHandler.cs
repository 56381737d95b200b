using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurnHandler : MonoBehaviour {

	[HideInInspector]
	public HeroInstance hero;
	public bool lockTurn;
	public List<GameObject> listeners = new List<GameObject>();
	
	[HideInInspector]
	public GroundEffectManager groundEffectManager;
	
	[HideInInspector]
	public EventHandler eventHandler;
	
	[HideInInspector]
	public EnemyHandler enemyHandler;
	
	public bool turnStillProcessing = false;
	
	private int turnCounter = 0;
	
	/// <summary>
	/// Starts a coroutine to move through the turn list in order from ProcessMoves
	/// </summary>
	/// <returns>
	/// void
	/// </returns>
	public void AdvanceTurn()
	{
		if(!turnStillProcessing) {
			StartCoroutine("ProcessMoves");
		}
	}
	
	
	/// <summary>
	/// Goes through the steps necessary to keep the turn moving
	/// </summary>
	/// <returns>
	/// IEnumerator
	/// </returns>
	public IEnumerator ProcessMoves()
	{
		turnCounter ++;
		// Acts as an if: yield break leaves at once when the hero has no action or a turn is in
		// progress.
		while(hero.actionType == HeroActionType.None || turnStillProcessing) {
			yield break;//don't progress unless the player is making a move
		}
		
		turnStillProcessing = true;		
		
		// Loops while the hero keeps an action, so one call can run many hero moves;
		// InterruptTurnHandling clears actionType to end the loop.
		while(hero.actionType != HeroActionType.None) {
			yield return hero.StartCoroutine("TakeTurn");

			//skip enemies, etc, if autoattack is on (enemy turn only happens when hero acts)
			if(!hero.autoAttack) {
	
				//enemy turn		
				while(lockTurn) {
					// Holds the enemy phase until lockTurn is cleared, after the hero's turn has
					// finished.
					yield return null;
				}
				//take turns
				if(enemyHandler.follower != null) {
					// Enemy turns are started but not awaited, so enemies act in parallel; only
					// one frame passes before the next hero move.
					enemyHandler.follower.StartCoroutine("TakeTurn");
				}
				for(int i = 0; i < enemyHandler.enemies.Count; i++) {
					if(enemyHandler.enemies[i] != null)
						enemyHandler.enemies[i].StartCoroutine("TakeTurn");
				}
				for(int i = 0; i < listeners.Count; i++) {
					if(listeners[i] != null)
						listeners[i].SendMessage("OnTick", SendMessageOptions.DontRequireReceiver);
				}
				//ground effect turn
				groundEffectManager.StartCoroutine("Tick");
				
				yield return null;
			}
		}
		
		turnStillProcessing = false;
	}
	
	public void InterruptTurnHandling()
	{
		hero.actionType = HeroActionType.None;
	}
}
