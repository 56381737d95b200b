using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A placeable that holds a story event. When the hero interacts with it, one event of eventList
/// is picked at random and started through the map's EventHandler with this object as the event
/// object; when the event is over the object is used up and removed.
/// </summary>
[RequireComponent(typeof(PlaceableObjectInstance))]
public class EventSpawner : MonoBehaviour
{
	public List<EventData> eventList = new List<EventData>();

	private bool eventStarted = false;

	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag != "Hero" || eventStarted || eventList.Count == 0)
		{
			return;
		}

		EventHandler eventHandler = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().eventHandler;

		// Only one event runs at a time.
		if(eventHandler.currentEvent != null)
		{
			return;
		}

		eventStarted = true;
		eventHandler.eventObject = gameObject;
		eventHandler.StartEvent(eventList[Random.Range(0, eventList.Count)]);
	}

	/// <summary>
	/// The EventHandler sends this to its event object once, when the event has ended.
	/// </summary>
	private void OnEventStateChange()
	{
		Destroy(gameObject);
	}
}
