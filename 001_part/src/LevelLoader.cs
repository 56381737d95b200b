/*
 * Loads the start level asynchronously, picking the tutorial level until the boot save marks the
 * tutorial map finished, then destroys itself once loading completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour 
{
	public string levelName;

	void Start ()
	{
		StartCoroutine("Load");
        DontDestroyOnLoad(gameObject);
	}
	
	IEnumerator Load()
	{
		Debug.Log("Unloading unused assets");
		
		BootSaveData saveFile = new BootSaveData();
		saveFile.Load();
		// Any value other than 1 overrides the inspector levelName.
		if(saveFile.finishedTutorialMap != 1)
			levelName = "tutoriallevel";
		saveFile = null;

		AsyncOperation async = Application.LoadLevelAsync(levelName);
		
		yield return async;
		Debug.Log ("Loading complete");
		Destroy(gameObject);
	}
}
