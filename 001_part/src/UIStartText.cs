/*
 * Shows a start banner with the hero's level depth and a goal line, then hides itself after
 * displayDuration seconds. The goal line asks the player to find the teleporter until the boot
 * save marks the tutorial map finished, and after that it shows the map theme's localized name.
 */
using UnityEngine;

public class UIStartText : MonoBehaviour {
	public UILabel distanceText;
	public UILabel findTeleporterText;
	public float displayDuration;
	float startTime;
	private void Start () {
		startTime = Time.time;
		BootSaveData bootData = new BootSaveData();
		bootData.Load();
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		if(bootData.finishedTutorialMap != 1 ){
			findTeleporterText.text = Localization.instance.Get("start_findteleporter");
		}else{
			findTeleporterText.text = Localization.instance.Get(GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().theme + "_name");
		}
		distanceText.GetComponent<UILocalize>().key = "start_distance";
		// Localize has to fill in the template first so that [distance] exists to be replaced.
		distanceText.SendMessage("Localize",SendMessageOptions.DontRequireReceiver);
		distanceText.text = distanceText.text.Replace("[distance]",hero.levelDepth.ToString());
	}

	private void Update(){
		if(Time.time - startTime > displayDuration){
			distanceText.gameObject.SetActive(false);
			findTeleporterText.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}
}
