/*
 * Shows the current mission's localized title and the hero's level depth. Start adds this
 * GameObject to the hero's uiListeners and fills both labels once, and OnHeroChanged refreshes
 * them.
 */
using UnityEngine;

public class HeroInfoPanel : MonoBehaviour {

	public UILabel MissionNameLabel;
	public UILabel LevelDepthLabel;

	private HeroInstance hero;
	
	// Use this for initialization
	void Start () {
		
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(gameObject);
		
		OnHeroChanged();
	}
	
	void OnHeroChanged() {
		MissionNameLabel.text = MissionSelectorManager.currentMissionInfo == null ? "??????" : Localization.Localize(MissionSelectorManager.currentMissionInfo.refID + "_title");
		LevelDepthLabel.text = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().levelDepth.ToString();
	}
}
