/*
 * Runs one event at a time as a state machine built on coroutines. StartEvent locks turns and
 * poses the question, and SetResponse records the chosen option. Test rolls against a stat,
 * ApplyResults runs the success or failure effects, and a final acknowledgement unlocks turns and
 * clears the event. Each waiting coroutine polls state every frame until something outside,
 * normally the UI, sets State to another value. Every State assignment is broadcast to the
 * registered UI listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stat an option tests; None makes the option succeed with no roll.
/// </summary>
public enum EventOptionCheckStat{
	None = 0,
	Strength = 1,
	Wits = 2,
	Fate = 3,
}

[AddComponentMenu("Shattered Planet/Events/Event Handler")]
public class EventHandler : MonoBehaviour {
	//Reference Variables
	public TurnHandler turnHandler;
	
	//Game Variables
	public EventState state;
	
	/// <summary>
	/// Random part of the last roll, from 0 up to the hero's fate minus one.
	/// </summary>
	public int fateModifier;
	/// <summary>
	/// Fate roll plus the tested stat total, compared with the option's check value.
	/// </summary>
	public int heroTestValue;
	public bool passedTest;
	
	public EventData currentEvent = null;
	
	public EventOption option1;
	public EventOption option2;
	public EventOption selectedOption;
	
	public HeroInstance hero;
	
	public GameObject eventObject;
	
	public List<GameObject> uiListeners;
	
	
	/// <summary>
	/// Each assignment broadcasts, even when the value is unchanged; the waiting coroutines read
	/// the field, not this property.
	/// </summary>
	public EventState State{
		get{
			return state;
		}
		set{
			state = value;
			OnStateChange();
		}
	}
	
	void Awake() {
		// Starts empty; listeners are added by other code.
		uiListeners = new List<GameObject>();
	}

	void OnStateChange(){
		foreach(GameObject listener in uiListeners){
			listener.SendMessage("OnEventStateChange", SendMessageOptions.DontRequireReceiver);
		}
		
		//Null eventObject out when event ends.
		if(eventObject != null && state == EventState.NoEvent){
			// The event object gets a final notice only when the event ends, and then the
			// reference is dropped.
			eventObject.SendMessage("OnEventStateChange", SendMessageOptions.DontRequireReceiver);
			eventObject = null;
		}
	}
	
	public void StartEvent(EventData eventData){
		//Hero is stopped when events start!
		hero.heroMover.Stop();
		turnHandler.lockTurn = true;
		
		currentEvent = eventData;
        AudioManager.TriggerEvent(eventData.eventStartAudioEvent, null);
		
		// An event needs at least two options; fewer throws here, and any beyond the second are
		// ignored.
		option1 = eventData.options[0];
		option2 = eventData.options[1];
		
		State = EventState.Question;
		
		// Stops any earlier waiting coroutine so an unfinished event cannot keep running alongside
		// this one.
		StopAllCoroutines();
		StartCoroutine("WaitForResponse");
	}
	
	IEnumerator WaitForResponse(){
		State = EventState.WaitingForResponse;
		
		// Leaves the loop once SetResponse, or anything else, changes the state.
		while(state == EventState.WaitingForResponse){
			yield return null;
		}
		
		Test();
	}
	
	public void SetResponse(EventOption option){
		selectedOption = option;
		
		State = EventState.GotAcknowledgement;
	}
	
	void Test(){
		passedTest = false;
		
		//Guaranteed success case for "no test" results.
		if(selectedOption.statCheckType == EventOptionCheckStat.None){
			// Skips the roll and the test acknowledgement and applies results at once.
			passedTest = true;
			ApplyResults();
			return;
		}
		
		// Example: fate 5 rolls 0 to 4; with a roll of 3 and total strength 7 the value is 10.
		// That passes a check value of 9 but not 10, because the comparison is strictly greater.
		fateModifier = Random.Range(0, hero.fate);
		heroTestValue = fateModifier;
		switch(selectedOption.statCheckType){
			case EventOptionCheckStat.Strength:
				heroTestValue += hero.TotalStrength;
				break;
			case EventOptionCheckStat.Wits:
				heroTestValue += hero.TotalWits;
				break;
			case EventOptionCheckStat.Fate:
				heroTestValue += hero.TotalFate;
				break;
		}
		
		State = EventState.Testing;
		
		if(heroTestValue > selectedOption.statCheckValue)
			passedTest = true;
		
		StartCoroutine("WaitForTestAcknowledgement");
	}
	
	IEnumerator WaitForTestAcknowledgement(){
		State = EventState.WaitingForTestAcknowledgement;
		
		while(state == EventState.WaitingForTestAcknowledgement){
			yield return null;
		}
		ApplyResults();
	}
	
	void ApplyResults(){
		if(passedTest){
			State = EventState.Success;

			foreach(EventOptionEffect effect in selectedOption.successResultEffects){
				// Spawn effects use the event object when one is set. Its tile slot is cleared and
				// its mesh hidden so the spawned enemy takes its place.
				if(effect != null && effect.GetType() == typeof(SpawnEnemyEffect)){
					if(eventObject != null){
						Debug.Log("Spawning on "+eventObject.name);
						eventObject.transform.parent.GetComponent<TileInstance>().placeableObjectInstance = null;

                        //disable the rend
                        if (eventObject.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                        {
                            eventObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
                        }
						effect.OnEffectApplied(eventObject);

                        InstantiateParticleEffect(eventObject);
					}else{
						// Without an event object the spawn is centred on the hero.
						effect.OnEffectApplied(hero.gameObject);
					}
				}else if(effect != null){
					effect.OnEffectApplied(hero.gameObject);
				}
			}

			//report achv
			if (selectedOption.successAchvCode != string.Empty)
			{
				// The achievement is reported at 100 percent progress.
				GameObject.FindGameObjectWithTag("SocialPlatformManager").
					GetComponent<SocialPlatformManager>().ReportAchievement(
					100.0f,
					selectedOption.successAchvCode);	
			}
		}else{
			State = EventState.Failure;

			foreach(EventOptionEffect effect in selectedOption.failureResultEffects){
				if(effect != null && effect.GetType() == typeof(SpawnEnemyEffect)){
                    Debug.Log("NO EFFECT");
					if(eventObject != null){
						Debug.Log("Spawning on "+eventObject.name);
						eventObject.transform.parent.GetComponent<TileInstance>().placeableObjectInstance = null;

						//disable the rend
						eventObject.renderer.enabled = false;
                        if (eventObject.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                        {
                            eventObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
                        }

						effect.OnEffectApplied(eventObject);

                        InstantiateParticleEffect(eventObject);
					}else{
						effect.OnEffectApplied(hero.gameObject);
					}
				}else if(effect != null){
					effect.OnEffectApplied(hero.gameObject);
				}
			}

            //report achv
			if (selectedOption.failureAchvCode != string.Empty)
			{
				GameObject.FindGameObjectWithTag("SocialPlatformManager").
					GetComponent<SocialPlatformManager>().ReportAchievement(
					100.0f,
					selectedOption.failureAchvCode);	
			}
		}
		
		StartCoroutine("WaitForResultAcknowledgement");
	}
	
	IEnumerator WaitForResultAcknowledgement(){

		State = EventState.WaitingForResultAcknowledgement;
		// The event name is saved here because currentEvent is cleared before the datalog entry is
		// made.
		string evID = currentEvent.name;
		while(state == EventState.WaitingForResultAcknowledgement){
			yield return null;
		}
		
		// Returning to NoEvent also drops the event object reference in OnStateChange.
		turnHandler.lockTurn = false;
		State = EventState.NoEvent;

		currentEvent = null;
		

		// Companion spawns open the companion window only after the event has ended.
		if(passedTest)
		{	
			foreach(EventOptionEffect effect in selectedOption.successResultEffects)
			{
				if(effect != null && effect.GetType() == typeof(SpawnEnemyEffect) && ((SpawnEnemyEffect)effect).addAsCompanion)
				{
					Debug.Log("This is a companion!");
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel.GetComponent<CompanionPanelHandler>().ShowWindow();
				}
			}
		}else{
			foreach(EventOptionEffect effect in selectedOption.failureResultEffects)
			{
				if(effect != null && effect.GetType() == typeof(SpawnEnemyEffect) && ((SpawnEnemyEffect)effect).addAsCompanion)
				{
					Debug.Log("This is a companion!");
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel.GetComponent<CompanionPanelHandler>().ShowWindow();
				}
			}
		}

		selectedOption = null;

		// Records the event as discovered under its asset name.
		DataLogManager.DiscoverEvent(evID);
	}

    public void InstantiateParticleEffect(GameObject eventObject)
	{
        Debug.Log("Instantiating particle");
		// Smoke is parented to the event object and offset by -10 on z from its position.
		GameObject effect = GameObject.Instantiate(Resources.Load("FX/SmokeParticle")) as GameObject;
		effect.transform.parent = eventObject.transform;
		effect.transform.position = eventObject.transform.position + new Vector3(0,0,-10);
	}
	
}
