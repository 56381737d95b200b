using UnityEngine;

/// <summary>
/// Picks which behaviour drives the enemy currently asking for a command.
/// </summary>
public class EnemyAIManager : MonoBehaviour 
{
	//Populated when a command is requested for a particular enemy turn
	public EnemyInstance enemyRequestingCommand;
	//Contains a reference to the currently selected AI behaviour. Upon command, the script calls the ProcessAI() function, which triggers the selected AI.
	BaseAIBehaviour aiBehaviour;
	//Add all the AI scripts here. (Void should be the default)
	public BaseAIBehaviour idleBehaviour; //Void contains all the basics for enemies: Damage, attack, and cloning scripts
	public BaseAIBehaviour aggressiveBehaviour;
    public BaseAIBehaviour corruptBehaviour;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void ProcessAI()
	{
		// aiBehaviour stays null until ChangeAIScript has run at least once.
		aiBehaviour.ProcessAI(enemyRequestingCommand);
	}

	private void CheckSight()
	{
		// The names are swapped: heroPosition holds the enemy's own location. Distance is
		// symmetric, so the check is unaffected.
		MapCoordinate heroPosition = enemyRequestingCommand.GetComponent<LocatableObject>().location;
		MapCoordinate enemyPosition = enemyRequestingCommand.target.GetComponent<LocatableObject>().location;
		int distance = 0;

		switch(enemyRequestingCommand.aiState)
		{
		case EnemyAIState.Unaware:
			distance = heroPosition.CalculateManhattanDistanceBetweenCoordinates(enemyPosition);
			// Only unaware enemies within Manhattan sight radius turn alert; other states are
			// never rechecked here.
			if(distance <= enemyRequestingCommand.sightRadius)
			{
				CheckAggroCondition();
			}
			break;
		default:
			break;
		}
	}

	private void CheckAggroCondition()
	{
		ChangeAIScript(EnemyAIState.Alert);
	}

	private void CheckIdleCondition()
	{
		ChangeAIScript(EnemyAIState.Unaware);
	}

	public void ChangeAIScript(EnemyAIState state)
	{
		// The state is stored even when no case matches, and the previous behaviour is then kept.
		enemyRequestingCommand.aiState = state;
		switch(state)
		{
		case EnemyAIState.Unaware:
                // Following companions share the idle behaviour.
                case EnemyAIState.Following:
                aiBehaviour = idleBehaviour;
			break;

		case EnemyAIState.Alert:
			aiBehaviour = aggressiveBehaviour;
			break;

		case EnemyAIState.Corrupted:
			aiBehaviour = corruptBehaviour;
			break;
		}
	}
}
