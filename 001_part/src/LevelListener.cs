/*
 * Keeps a label showing the hero's level; it registers in the hero's uiListeners and refreshes on
 * OnHeroChanged.
 */
using UnityEngine;

public class LevelListener : MonoBehaviour {
	private HeroInstance hero;
	private UILabel label;

	void Start(){
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(gameObject);
		label = GetComponent<UILabel>();
		label.text = hero.level.ToString();
	}

	public void OnHeroChanged(){
		label.text = hero.level.ToString();
	}
}
