using UnityEngine;

/// <summary>
/// One mission card of the mission selector: title, description and difficulty, and a go button
/// that sends OnGoButtonClicked with the mission's refID to the selector (the selector sets
/// itself as the button's target). The daily challenge status label starts hidden; the selector
/// shows it when the challenge is locked.
/// </summary>
public class MissionInfoLogic : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel difficultyLabel;
	public GameObject goButton;
	public UILabel dailyChallengeStatusLabel;
	public ButtonMessageWithString buttonMessage;

	public void SetupMissionInfo(MissionInfo missionInfo)
	{
		titleLabel.text = Localization.instance.Get(missionInfo.refID + "_title");
		descriptionLabel.text = Localization.instance.Get(missionInfo.refID + "_desc");
		difficultyLabel.text = Localization.instance.Get(missionInfo.difficultyText);
		difficultyLabel.color = missionInfo.difficultyColor;

		buttonMessage.functionName = "OnGoButtonClicked";
		buttonMessage.parameter = missionInfo.refID;

		dailyChallengeStatusLabel.gameObject.SetActive(false);
	}
}
