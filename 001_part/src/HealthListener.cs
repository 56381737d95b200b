/*
 * Shows the hero's health as a slider fill and a "current/max" label, and animates each change.
 * Start finds the object tagged "Hero", adds this GameObject to its uiListeners and sets both
 * widgets at once. OnHeroChanged restarts two coroutines: the bar eases to the new fraction over
 * 0.2 s, and the label counts to the new value over 0.5 s. lastHealth is shared state: it detects
 * a change, serves as the label's start value, and updates only when the label tween completes.
 */
using UnityEngine;
using System.Collections;

public class HealthListener : MonoBehaviour {

	private HeroInstance hero;
	private UISlider slider;
	private UILabel label;
	private int lastHealth;
	private float displayTime;
	private float displayDuration = 1.3f;
	
	// Use this for initialization
	void Start () {
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(gameObject);
		
		Transform sliderChild = transform.Find("Slider");
		if (sliderChild != null)
			slider = sliderChild.GetComponent<UISlider>();
		else
			slider = GetComponent<UISlider>();

		// The float casts avoid integer division: 30 of 40 gives 0.75 rather than 0.
		slider.sliderValue = (float)hero.health/(float)hero.maxHealth;
		
		label = transform.Find("Label").GetComponent<UILabel>();
		label.text = hero.health + "/" + hero.maxHealth;
		
		lastHealth = hero.health;
	}
	
	public void OnHeroChanged() {
		if (lastHealth != hero.health)
		{
			// Starts from the bar's current value, so a change arriving mid-tween carries on from
			// where the bar is. The tweens of an earlier change stop first.
			StopAllCoroutines();
			StartCoroutine(TweenHealthBar(slider.sliderValue, 0.2f));
			StartCoroutine(TweenLabel(lastHealth, 0.5f));
			
			displayTime = 0;
			label.enabled = true;
		}
	}
	
	public IEnumerator TweenLabel(float currentValue, float duration)
	{
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime/duration;
			int tempValue = Mathf.FloorToInt(Mathf.Lerp(lastHealth, (float)hero.health, t));
			label.text = tempValue + "/" + hero.maxHealth;
			yield return null;
		}
		
		lastHealth = hero.health;
	}
	
	public IEnumerator TweenHealthBar(float currentValue, float duration)
	{
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime/duration;
			slider.sliderValue = Mathf.Lerp(currentValue, (float)hero.health/(float)hero.maxHealth, t);
			yield return 0;
		}
	}
}
