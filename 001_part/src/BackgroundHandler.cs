/*
 * An asset holding a list that pairs Environment values with background prefabs. Nothing here
 * prevents two entries for the same environment.
 */
using UnityEngine;
using System.Collections.Generic;
public class BackgroundHandler : ScriptableObject
{
    [System.Serializable]
	public class BackgroundElement
	{
		public Environment environment;
		public GameObject prefab;
	}
	
	public List<BackgroundElement> backgrounds = new List<BackgroundElement>();
}
