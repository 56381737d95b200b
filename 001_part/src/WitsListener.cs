/*
 * Shows the hero's wits, base plus class bonus with temporary and item bonuses, refreshing on
 * start, re-enable, inventory change and hero change.
 */
using UnityEngine;

public class WitsListener : StatListener {
	protected override void Start(){
		base.Start();
		label.text = StatInfo(hero.wits + hero.classData.witsBonus,hero.tempWits,hero.WitsItemBonus);
	}

	protected override void OnEnable(){
		base.OnEnable();
		// Refreshes only once the base reports init, so a re-enable before setup leaves the label
		// untouched.
		if(init){
			label.text = StatInfo(hero.wits + hero.classData.witsBonus,hero.tempWits,hero.WitsItemBonus);
		}
	}

	public override void OnHeroInventoryChanged(){
		base.OnHeroInventoryChanged();
		label.text = StatInfo(hero.wits + hero.classData.witsBonus,hero.tempWits,hero.WitsItemBonus);
	}

	public override void OnHeroChanged(){
		base.OnHeroChanged();
		label.text = StatInfo(hero.wits + hero.classData.witsBonus,hero.tempWits,hero.WitsItemBonus);
	}
}
