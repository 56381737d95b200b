/*
 * Empty type with no fields and only a parameterless constructor.
 */
using UnityEngine;

public class BaseCloneData  {
	
	public BaseCloneData() {}
}
