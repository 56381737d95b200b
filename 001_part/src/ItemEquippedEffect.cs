/*
 * Base asset whose apply and remove hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class ItemEquippedEffect : ScriptableObject {
	[Multiline]
	public string effectDescription;
	public virtual void ApplyEffect(GameObject target){

	}

	public virtual void RemoveEffect(GameObject target){

	}
}
