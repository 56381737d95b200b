using UnityEngine;

/// <summary>
/// The teleporter placeable (tagged Teleporter). An active teleporter ends the level when the hero
/// uses it; in the hub it opens the mission selector instead, and the mission's Go button
/// teleports. In the hub it starts active once no tutorial is running or the hub tutorial is done;
/// on a level it starts as startActive says, but stays shut while the map still holds a required
/// mission objective (completing the objectives activates it).
/// </summary>
[RequireComponent(typeof(PlaceableObjectInstance))]
public class TeleportLogic : MonoBehaviour
{
	public bool startActive = true;
	public string levelName = "loadscreen";
	/// <summary>
	/// Shown only while the teleporter is active.
	/// </summary>
	public GameObject activeFX;
	public bool isActive;

	private void Start()
	{
		if(GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().HUBMap)
		{
			SetActive(TutorialManagerLogic.instance == null || TutorialManagerLogic.CheckForHUBFinished());
		}
		else
		{
			SetActive(startActive && !RequiredObjectiveOnMap());
		}
	}

	public void SetActive(bool active)
	{
		isActive = active;
		if(activeFX != null)
		{
			activeFX.SetActive(active);
		}
	}

	/// <summary>
	/// Called by event effects and by mission objectives when they switch the teleporter on.
	/// </summary>
	public void ActivateByEvent()
	{
		SetActive(true);
	}

	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag != "Hero")
		{
			return;
		}

		HeroInstance hero = interactor.GetComponent<HeroInstance>();
		if(!isActive)
		{
			GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_teleporterInactive"), transform.position + new Vector3(0, 170, 0), false);
			return;
		}

		if(GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().HUBMap)
		{
			// The mission selector unlocks the turn when it closes.
			hero.turnHandler.lockTurn = true;
			GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowMissionSelector", SendMessageOptions.DontRequireReceiver);
			return;
		}

		hero.StartCoroutine(hero.UseTeleporter(levelName));
	}

	/// <summary>
	/// True when a required, unfinished objective of the current mission is an enemy or an item
	/// on this map.
	/// </summary>
	private bool RequiredObjectiveOnMap()
	{
		MissionInfo mission = MissionSelectorManager.currentMissionInfo;
		if(mission == null)
		{
			return false;
		}

		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		foreach(MissionObjective objective in mission.missionObjectives)
		{
			if(!objective.isRequired || objective.isCompleted)
			{
				continue;
			}

			if(map.enemyHandler.enemies.Exists(enemy => enemy != null && enemy.isMissionObjective && enemy.refID == objective.refID))
			{
				return true;
			}

			if(map.placeableObjects.Exists(placeable => placeable != null && placeable.GetComponent<ItemPlaceable>() != null
				&& placeable.GetComponent<ItemPlaceable>().isMissionObjective
				&& placeable.GetComponent<ItemPlaceable>().item.itemData.refID == objective.refID))
			{
				return true;
			}
		}
		return false;
	}
}
