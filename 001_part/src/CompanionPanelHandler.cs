/*
 * Asks the player whether to take on a companion. ShowWindow locks the hero's turn, fills the
 * question with the companion's name and follower sprite, and shows the panel. Yes spawns a copy
 * of companionObject at spawnLocation and adds it to the hero; no puts one of spawnItem into the
 * inventory. Both answers then go through CloseWindow, which unlocks the turn and hides the panel.
 */
using UnityEngine;

public class CompanionPanelHandler : MonoBehaviour
{
	public UILabel questionLabel;

	public tk2dSprite companionSprite;

	private HeroInstance hero;

	public GameObject companionObject;

	[HideInInspector]
	public MapCoordinate spawnLocation = new MapCoordinate(0, 0);

	[HideInInspector]
	public ItemInstance spawnItem = new ItemInstance();

	private void Start()
	{
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	private void CloseWindow()
	{
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		if (hero.turnHandler != null)
		{
			hero.turnHandler.lockTurn = false;
		}
		base.gameObject.SetActive(false);
	}

	public void ShowWindow()
	{
		// Does nothing when no companion object is set.
		if (!(companionObject == null))
		{
			hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
			if (hero.turnHandler != null)
			{
				hero.turnHandler.lockTurn = true;
			}
			EnemyInstance component = companionObject.GetComponent<EnemyInstance>();
			base.gameObject.SetActive(true);
			questionLabel.text = Localization.instance.Get("companion_question").Replace("[companionName]", component.enemyName);
			companionSprite.SetSprite(component.followerSpriteName);
			companionSprite.scale = new Vector3(1f, 1f, 1f);
		}
	}

	private void OnYesClick()
	{
		GameObject gameObject = Object.Instantiate(companionObject) as GameObject;
		gameObject.GetComponent<LocatableObject>().location = spawnLocation;
		Debug.Log("Adding companion to hero");
		hero.AddCompanion(gameObject);
		CloseWindow();
	}

	private void OnNoClick()
	{
		spawnItem.amount = 1;
		hero.AddToInventory(spawnItem, true);
		CloseWindow();
	}
}
