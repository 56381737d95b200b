/*
 * Event type whose constructor takes two flags but stores neither.
 */
using UnityEngine;

public class InventoryChangeEvent {
	public InventoryChangeEvent(bool alreadyExists, bool newlyDiscovered){}
}
