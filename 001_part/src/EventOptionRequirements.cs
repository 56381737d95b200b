/*
 * Base requirement asset; it passes unless a subclass overrides the check.
 */
using UnityEngine;

public class EventOptionRequirements : ScriptableObject{
	public virtual bool CheckRequirements(){
		return true;
	}
}
