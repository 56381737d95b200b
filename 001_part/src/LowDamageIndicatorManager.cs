/*
 * Pulses the top and bottom damage sprites while the hero's health is at or below a set fraction
 * of its maximum, and fades them in more strongly the lower the health goes.
 */
using UnityEngine;

public class LowDamageIndicatorManager : MonoBehaviour {
	
	private HeroInstance hero;
	private bool showingLowDamage;
	private HeroInstance heroInstance; 
	public GameObject lowHealthAnimationGameObject;
	public UISprite topDamage;
	public UISprite bottomDamage;
	public float percentOfHealthToAlert = 0.2f;
	private float maxAlpha = 0.45f;
	private float currentMaxAlpha = 0;
	private float timeCount = 0;

	// Use this for initialization
	void Start () {
		hero = GameObject.FindGameObjectWithTag( "Hero" ).GetComponent<HeroInstance>();
		hero.uiListeners.Add( this.gameObject );
	}

	// Update is called once per frame
	void Update () {
		if (showingLowDamage) 
		{
			// PingPong sweeps from 0 to 1 and back every 2 seconds, scaled by the current peak
			// alpha.
			float newAlpha = Mathf.PingPong(timeCount, 1) * currentMaxAlpha;
			bottomDamage.alpha = newAlpha;
			topDamage.alpha = newAlpha;
			timeCount += Time.deltaTime ;
		}
	}

	void OnHeroChanged(){
		float currentHealth = hero.health ;
		float maxHealth = hero.maxHealth;
		float percentHealth = currentHealth / maxHealth;

		if (percentHealth <= percentOfHealthToAlert) 
		{
			showingLowDamage = true;
		}
		else 
		{
			showingLowDamage = false;
		}

		if (showingLowDamage) 
		{
			// Peak alpha grows as health drops below the threshold. With a threshold of 0.2 and
			// health at 10%, 0.45 - 0.5 × 0.45 = 0.225; at the threshold itself it is 0.
			currentMaxAlpha = maxAlpha - ((percentHealth / percentOfHealthToAlert)*maxAlpha);
		}
		else 
		{
			topDamage.alpha = 0;
			bottomDamage.alpha = 0;
		}
	}
}
