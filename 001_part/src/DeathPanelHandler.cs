using UnityEngine;

/// <summary>
/// The obituary shown when the hero dies (UIRootManager.ShowObituary): names the clone, the depth
/// reached and the crystals earned by the run, grants those crystals and saves them with the data
/// log; its return button takes the player back to the hub.
/// </summary>
public class DeathPanelHandler : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel depthLabel;
	public UILabel crystalLabel;

	public void SetupDeathPanel()
	{
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		nameLabel.text = hero.heroName;
		depthLabel.text = hero.levelDepth.ToString();
		crystalLabel.text = hero.crystalReward.ToString();
		hero.Crystal += hero.crystalReward;
		DataLogManager.SaveDataLog();
	}

	private void OnReturnClick()
	{
		// Die slowed time down for the death; the hub runs at normal speed.
		Time.timeScale = 1;
		Application.LoadLevel("hubloadscreen");
	}
}
