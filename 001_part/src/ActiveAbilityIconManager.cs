/*
 * Colors the active-ability use icons and shows the hero's class ability icon. In Start it
 * registers with the Hero-tagged HeroInstance's uiListeners and refreshes at once; OnHeroChanged
 * repeats the refresh whenever it is invoked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveAbilityIconManager : MonoBehaviour {

	public Color activeAbilityAvailableColor;
	public Color activeAbilityUnavailableColor;
	public List<UISprite> activeAbilityUseIcons;
	
	public UISprite classAbilityIcon;
	
	// Use this for initialization
	void Start () {
		GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().uiListeners.Add(this.gameObject);
		OnHeroChanged();
	}
	
	void OnHeroChanged() {
		
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		
		// Always walks five icons, so activeAbilityUseIcons needs at least five entries; with
		// abilityUses 2, icons 0–1 get the available color and icons 2–4 the unavailable one.
		for(int i = 0; i < 5; i++) {
			
			if(i < hero.abilityUses) {
				activeAbilityUseIcons[i].color = activeAbilityAvailableColor;
			} else {
				activeAbilityUseIcons[i].color = activeAbilityUnavailableColor;
			}
			
		}
		
		classAbilityIcon.spriteName = hero.classData.abilityIconSpriteName;
		
	}
}
