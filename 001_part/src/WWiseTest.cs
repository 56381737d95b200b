using UnityEngine;

public class WWiseTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
		uint bank;

		// Loads the bank into the default pool and logs the AKRESULT, so a failed load shows up in
		// the console.
		var result = AkSoundEngine.LoadBank("ShatteredPlanet.bnk",
									        AkSoundEngine.AK_DEFAULT_POOL_ID,
             								out bank);
		   
		Debug.Log(result);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
	}
}
