/*
 * Drives a slider showing progress to the next level and animates it to the new ratio whenever the
 * hero changes.
 */
using UnityEngine;
using System.Collections;

public class XPBarListener : MonoBehaviour {
	HeroInstance hero;
	UISlider slider;
	private void Start(){
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(gameObject);
		slider = GetComponent<UISlider>();
		slider.sliderValue = hero.XpToNextLevelRatio();

	}

	public void OnHeroChanged(){
		StartCoroutine(TweenXPBar(slider.sliderValue,0.2f));
	}

	public IEnumerator TweenXPBar(float currentValue, float duration){
		float t = 0;
		while(t < 1){
			// t advances by the frame's share of duration, so 0.2 s is about 12 frames at 60 fps,
			// and Lerp clamps any overshoot.
			t += Time.deltaTime/duration;
			slider.sliderValue = Mathf.Lerp(currentValue,hero.XpToNextLevelRatio(),t);
			yield return 0;
		}
	}
}
