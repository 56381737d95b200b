using UnityEngine;

/// <summary>
/// Result screen for a finished mission (DailyChallengeCompleteHandler is the daily challenge's).
/// Its object, "Mission Complete", stays active so it can be found by name; BeginAnimation shows
/// the window and records the mission as complete for the mission selector, and the window's
/// button takes the player back to the hub.
/// </summary>
public class MissionCompleteHandler : MonoBehaviour
{
	public GameObject window;

	public void BeginAnimation()
	{
		window.SetActive(true);
		PlayerPrefs.SetInt(MissionSelectorManager.currentMissionInfo.refID + "_missionComplete", 1);
		PlayerPrefs.Save();
	}

	public void ReturnToHub()
	{
		Application.LoadLevel("hubloadscreen");
	}
}
