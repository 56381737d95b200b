/*
 * Shows the end-of-run screen for a daily challenge and grants its rewards. Start finds the tagged
 * hero. UpdateStats then picks a medallion tier and crystal reward from the hero's depth, credits
 * the crystals, fills the labels and share text, and builds the distance suffix that the tile
 * animation writes. Hero and crab victory figures are spawned under their UI parents. Two
 * coroutines then run side by side: AnimateTiles lights one tile per level reached, and
 * AnimateRewards waits on the shared animatingTiles flag before it reveals the crystal, the
 * medallion and, when the hero got past the final level, three item rewards that EndLevel later
 * hands to the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyChallengeCompleteHandler : MonoBehaviour
{
    public GameObject heroPrefab;
    public GameObject crabPrefab;
    public Transform  heroParent;
    public Transform  crabParent;
    private GameObject hero;
    private GameObject crab;
    private HeroInstance heroInstance;
    /// <summary>
    /// Indexed by level minus one, so it must hold at least finalLevel entries; both AnimateTiles
    /// and AssignDailyChallengeTiles index up to finalLevel - 1.
    /// </summary>
    public List<GameObject> distanceTiles = new List<GameObject>();
    public GameObject crystalRewardObject;
    public GameObject crystalAltPosObject;
    public GameObject medallionObject;
    public GameObject medallionAltPosObject;
    public GameObject itemRewardObject;
    public UIInventoryItem weapon;
    public UIInventoryItem armor;
    public UIInventoryItem item;
    public UILabel titleLabel;
    public UISprite bannerLeft;
    public UISprite bannerRight;
    public UILabel crystalAmountLabel;
    public UISprite medallionSprite;
    public UILabel medallionLabel;
    public UILabel distanceLabel;
    /// <summary>
    /// Built in UpdateStats as "/" plus the final level plus a localized word; with a final level
    /// of 8, the label shows "3/8" followed by that word after three tiles.
    /// </summary>
    private string suffix;
    /// <summary>
    /// Set by AnimateTiles before its first wait and cleared after the last tile; AnimateRewards
    /// polls it every frame and holds the reward reveal until it is false.
    /// </summary>
    private bool animatingTiles;
    public GameObject shareButton;
    public GameObject returnButton;

    private Vector3 heroScale = new Vector3(1.33f,1.33f,1.33f);
    private Vector3 crabScale = new Vector3(1.0125f,1.0125f,1.0125f);
            
    // Use this for initialization
    void Start ()
	{
		heroInstance = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		// UpdateStats must run before AnimateTiles starts, because the tile coroutine writes
		// suffix into distanceLabel right away.
		UpdateStats();
		InstantiateHero();
		InstantiateCrab();
		// AnimateTiles must start first: StartCoroutine runs a coroutine up to its first yield at
		// once, so animatingTiles is already true when AnimateRewards first checks it. In the
		// other order the rewards would appear before any tile.
		StartCoroutine ("AnimateTiles");
		StartCoroutine ("AnimateRewards");
	}   

    private void UpdateStats()
    {
		Debug.Log("Updating stats");
		int crystalReward = 0;
		string tweet = Localization.instance.Get("dailychallenge_tweet");
		tweet = tweet.Replace("[Hero]", heroInstance.heroName);
		tweet = tweet.Replace("[Distance]", heroInstance.levelDepth.ToString());
		
		// Tiers by depth: 0–3 is bronze with reward index 0, 4–6 is silver with index 1, 7–10 is
		// gold with index 2, and above 10 is platinum. For example, depth 5 gives silver and
		// rewardCrystalAmounts[1].
		if (heroInstance.levelDepth <= 3) {
				crystalReward = MissionSelectorManager.currentMissionInfo.rewardCrystalAmounts[0];
				medallionLabel.text = Localization.instance.Get("dailychallenge_bronzemedallion");
				medallionLabel.color = new Color32(254,180,84,255);
				medallionSprite.spriteName = "MedallionBronze";
				tweet = tweet.Replace("[Medallion]", Localization.instance.Get("dailychallenge_bronzemedallion"));
		} else if (heroInstance.levelDepth <= 6) {
				crystalReward = MissionSelectorManager.currentMissionInfo.rewardCrystalAmounts[1];
				medallionLabel.text = Localization.instance.Get("dailychallenge_silvermedallion");
				medallionLabel.color = new Color32(229,229,229,255);
				medallionSprite.spriteName = "MedallionSilver";
				tweet = tweet.Replace("[Medallion]", Localization.instance.Get("dailychallenge_silvermedallion"));
		} else if (heroInstance.levelDepth <= 10) {
				crystalReward = MissionSelectorManager.currentMissionInfo.rewardCrystalAmounts[2];
				medallionLabel.text = Localization.instance.Get("dailychallenge_goldmedallion");
				medallionLabel.color = new Color32(254,244,142,255);
				medallionSprite.spriteName = "MedallionGold";
				tweet = tweet.Replace("[Medallion]", Localization.instance.Get("dailychallenge_goldmedallion"));
		} else{
				// Platinum reads the same index 2 amount as gold, so depths above 10 earn the gold
				// crystal count with a different medallion.
				crystalReward = MissionSelectorManager.currentMissionInfo.rewardCrystalAmounts[2];
				medallionLabel.text = Localization.instance.Get("dailychallenge_platmedallion");
				medallionLabel.color = new Color32(175,245,254,255);
				medallionSprite.spriteName = "MedallionPlatinum";
				tweet = tweet.Replace("[Medallion]", Localization.instance.Get("dailychallenge_platmedallion"));
		}
		crystalAmountLabel.text = crystalReward.ToString();
		Debug.Log("Hero received " + crystalReward.ToString() + " crystals");
		// The crystals are added as soon as the screen opens in Start, whether or not the player
		// later presses Return.
		heroInstance.Crystal += crystalReward;
		suffix = "/" + MissionSelectorManager.currentMissionInfo.finalLevel + " " + Localization.instance.Get("dailychallenge_distances");
		distanceLabel.text = 0.ToString() + suffix;
		// Depth greater than finalLevel counts as a full clear; with finalLevel 10, depth 11 shows
		// the complete title and tints both banners the platinum colour.
		if (heroInstance.levelDepth > MissionSelectorManager.currentMissionInfo.finalLevel) {
			titleLabel.text = Localization.instance.Get("dailychallenge_complete");
			bannerLeft.color = bannerRight.color = new Color32(175, 245, 254, 255);
		} else {
			titleLabel.text = Localization.instance.Get("dailychallenge_title");
		}
		
		string assassinMsg = Localization.instance.Get("dailychallenge_tweet");
		
		// The TwitterManager must sit on this same GameObject; it receives the filled-in tweet as
		// its subtitle.
		TwitterManager twitter = GetComponent<TwitterManager>();
        twitter.subtitle = tweet;
		Debug.Log(tweet);
        DataLogManager.SaveDataLog();
	}

    private void InstantiateHero()
    {
        HeroAnimationManager animationManager = heroInstance.GetComponent<HeroAnimationManager>();
        // The inspector value of heroPrefab is replaced here by the Resources asset under
        // "Animations/" that has the same name as the hero's current animation prefab.
        heroPrefab = Resources.Load("Animations/" + animationManager.HeroAnimationPrefab.name) as GameObject;
        hero = Instantiate(heroPrefab, transform.position, Quaternion.identity) as GameObject;
        hero.transform.parent = heroParent;
		hero.transform.localPosition = Vector3.zero;
		hero.transform.localScale = heroScale;
        hero.layer = LayerMask.NameToLayer("UI2D");
        // A polymorphed hero keeps its prefab look: no texture swaps are made, and it plays idle
        // through a message that needs no receiver instead of Victory.
        if (heroInstance.GetComponent<HeroAnimationManager>().isPolymorphed)
        {
            hero.SendMessage("PlayIdleAnimation", SendMessageOptions.DontRequireReceiver);
            return;
        }
        SmoothMoves.BoneAnimation boneAnimation = hero.GetComponent<SmoothMoves.BoneAnimation>();
        if (animationManager.useTorso)
        {
            // Each SwapTexture replaces the default-ID sprite of a body part with the current-ID
            // sprite from the same atlas. Torso and front hair are swapped only when their flags
            // are set; both heads and back hair are always swapped.
            boneAnimation.SwapTexture(
            animationManager.atlasName, "F_torso" + animationManager.defaultID,
            animationManager.atlasName, "F_torso" + animationManager.currentID);
        }
        
        boneAnimation.SwapTexture(
            animationManager.atlasName, "F_head" + animationManager.defaultID,
            animationManager.atlasName, "F_head" + animationManager.currentID);
        boneAnimation.SwapTexture(
            animationManager.atlasName, "B_head" + animationManager.defaultID,
            animationManager.atlasName, "B_head" + animationManager.currentID);

        if (animationManager.useFrontHair)
        {
            boneAnimation.SwapTexture(
            animationManager.atlasName, "F_hair" + animationManager.defaultID,
            animationManager.atlasName, "F_hair" + animationManager.currentID);
        }

        boneAnimation.SwapTexture(
            animationManager.atlasName, "B_hair" + animationManager.defaultID,
            animationManager.atlasName, "B_hair" + animationManager.currentID);

        // A positive armor amount means armor is worn; its sprite replaces the "empty" placeholder
        // in both the front and back hat atlases, using one sprite name for both sides.
        if (heroInstance.armor.amount > 0)
        {
            ArmorData armorData = (ArmorData)heroInstance.armor.itemData;
            boneAnimation.SwapTexture(
            "HatF_atlas", "empty",
            armorData.aniAtlasNameFront, armorData.aniSpriteName);
            boneAnimation.SwapTexture(
            "HatB_atlas", "empty",
            armorData.aniAtlasNameBack, armorData.aniSpriteName);
        }

        if (heroInstance.weapon.amount > 0)
        {
            WeaponData weaponData = (WeaponData)heroInstance.weapon.itemData;
            boneAnimation.SwapTexture(
            "Weapon_atlas", "empty",
            weaponData.aniAtlasName, weaponData.aniSpriteName);
        }
		// Victory is played only after all swaps, so it starts with the final look.
		hero.GetComponent<SmoothMoves.BoneAnimation>().Play("Victory");
    }

	private void InstantiateCrab() {	
		crab = Instantiate(crabPrefab, transform.position, Quaternion.identity) as GameObject;
        crab.transform.parent = crabParent;
		crab.transform.localPosition = Vector3.zero;
		crab.transform.localScale = crabScale;
        crab.layer = LayerMask.NameToLayer("UI2D");
		// The crab gets no texture swaps, only the same parent, layer and Victory animation as the
		// hero.
		crab.GetComponent<SmoothMoves.BoneAnimation>().Play("Victory");
	}
	
	private IEnumerator AnimateTiles() {
		distanceLabel.text = 0.ToString() + suffix;
		AssignDailyChallengeTiles();
		animatingTiles = true;
		yield return new WaitForSeconds(0.3f);
		// Tiles stop at the final level even on a clear; for example, depth 5 with finalLevel 8
		// lights 5 tiles and ends on "5/8", after 0.3 s plus 0.1 s per tile.
		int max = Mathf.Min(heroInstance.levelDepth, MissionSelectorManager.currentMissionInfo.finalLevel);
		for (int i = 0; i < max; i++) {
			distanceTiles[i].SetActive(true);
			distanceLabel.text = (i + 1).ToString() + suffix;
			AudioManager.TriggerEvent("Play_UIStatCheckSuccess", null);
			yield return new WaitForSeconds(0.1f);
		}
		animatingTiles = false;
	}
	
	private IEnumerator AnimateRewards() {
		AssignDailyChallengeItems();
		while (animatingTiles) {
			yield return null;
		}
		// Depth above finalLevel (a clear, as in EndLevel) shows the item panel and moves crystal
		// and medal to alternate spots to make room.
		if (heroInstance.levelDepth > MissionSelectorManager.currentMissionInfo.finalLevel) {
			// On a clear, crystal and medallion move to the alternate anchors' local positions to
			// make room for the item panel.
			crystalRewardObject.transform.localPosition = crystalAltPosObject.transform.localPosition;
			medallionObject.transform.localPosition 	= medallionAltPosObject.transform.localPosition;
			BootSaveData savedData = new BootSaveData();
			savedData.Load();
			// The returned list is read as weapon, armor and item at indices 0, 1 and 2, so it
			// must contain all three.
			List<ItemInstance> rewardItems = MissionSelectorManager.AssignDailyChallengeItems(
			savedData.dailyChallengeSeed,
			MissionSelectorManager.currentMissionInfo.weaponTable,
			MissionSelectorManager.currentMissionInfo.armorTable,
			MissionSelectorManager.currentMissionInfo.itemTable);
			weapon.UpdateItem (rewardItems[0], false, false, false);
			armor.UpdateItem (rewardItems[1], false, false, false);
			item.UpdateItem (rewardItems[2], false, false, false);
			itemRewardObject.SetActive(true);
		}
		// Crystal and medallion are revealed in every case; only the item panel depends on a
		// clear.
		crystalRewardObject.SetActive(true);
		medallionObject.SetActive(true);
        AudioManager.TriggerEvent("Play_StingerHooray", null);
	}
	
	private List<ItemInstance> AssignDailyChallengeItems() {
		BootSaveData savedData = new BootSaveData();
		savedData.Load();
		// A saved seed of 0 falls back to a value built from today's date, so every run on the
		// same day uses the same seed.
		int seed = savedData.dailyChallengeSeed;
        if (seed == 0)
        {
            seed = Mathf.Abs((int)System.DateTime.Today.ToFileTime());
        }
		// One Random is passed by ref through the weapon, armor and item tables in that fixed
		// order, and each pick draws from it; reordering the calls changes every result for a
		// given seed.
		System.Random rnd = new System.Random(seed);
		List<ItemInstance> itemInstances;
		ItemInstance chosenItem;
		List<ItemInstance> rewardItems = new List<ItemInstance>();
		itemInstances = MissionSelectorManager.currentMissionInfo.weaponTable.GetItems(ref rnd);
		chosenItem = itemInstances[rnd.Next(0, itemInstances.Count)];
		if (chosenItem != null) {
			rewardItems.Add(chosenItem);
		} else {
			Debug.Log ("Null weapon");
		}
		itemInstances = MissionSelectorManager.currentMissionInfo.armorTable.GetItems(ref rnd);
		chosenItem = itemInstances[rnd.Next(0, itemInstances.Count)];
		if (chosenItem != null) {
			rewardItems.Add(chosenItem);
		}  else {
			Debug.Log ("Null armor");
		}
		itemInstances = MissionSelectorManager.currentMissionInfo.itemTable.GetItems(ref rnd);
		chosenItem = itemInstances[rnd.Next(0, itemInstances.Count)];
		
		// Potions, throwables and pets come as a stack of 3; every other type comes as a single
		// item with full charges and the charge countdown reset to its full value.
		switch(chosenItem.itemData.itemType){
			case ItemType.Potion:
				chosenItem.amount = 3;
				break;
			case ItemType.Throwable:
				chosenItem.amount = 3;
				break;
			case ItemType.Pet:
				chosenItem.amount = 3;
				break;
			default:
				chosenItem.currentCharges = chosenItem.itemData.maxCharges;
				chosenItem.turnsTilCharge = chosenItem.itemData.turnsBetweenCharges;
				chosenItem.amount = 1;
				break;
		}
		if (chosenItem != null) {
			rewardItems.Add(chosenItem);
		} else {
			Debug.Log ("Null item");
		}
		return rewardItems;
	}
	
		private void AssignDailyChallengeTiles() {
		BootSaveData savedData = new BootSaveData();
		savedData.Load();
		int seed = savedData.dailyChallengeSeed;
        if (seed == 0)
        {
            seed = Mathf.Abs((int)System.DateTime.Today.ToFileTime());
        }
		MapThemeSelector themeSelector = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().themeSelector;
		// Runs for levels 1 through finalLevel inclusive, and writes level i to tile i - 1.
		for (int i = 1; i < MissionSelectorManager.currentMissionInfo.finalLevel + 1; i++) {
			// The shared SceneLoader.Rnd is replaced with a Random seeded by seed + i before each
			// GetTheme call, so each level's theme depends only on the seed and the level number;
			// with seed 500, level 3 uses 503.
			SceneLoader.Rnd = new System.Random(seed + i);
			MapTheme mapTheme = themeSelector.GetTheme(i);
			tk2dSprite levelSpot = distanceTiles[i - 1].GetComponent<tk2dSprite>();
			string refID = mapTheme.refID.ToLower();
			// The first match wins, checked in the order grass, desert, interior, winter: a refID
			// such as "winterinterior" gets the interior floor tile. Any theme that matches none
			// of these gets stone.
			if (refID.Contains("grass")) {
				levelSpot.spriteId = levelSpot.GetSpriteIdByName("grass1");
			} else if (refID.Contains("desert")) {
				levelSpot.spriteId = levelSpot.GetSpriteIdByName("dirt1");
			} else if (refID.Contains("interior")) {
				levelSpot.spriteId = levelSpot.GetSpriteIdByName("Tile_IntFloorLight1");
			} else if (refID.Contains("winter")) {
				levelSpot.spriteId = levelSpot.GetSpriteIdByName("Tile_WinterSnow1");
			} else {
				levelSpot.spriteId = levelSpot.GetSpriteIdByName("stone1");
			}
		}
	}

	private void OnButtonAnimFinished()
	{
		// Turns on the UIButtonScale components of the Return and Share buttons; it takes no
		// arguments, so it can be the target of a message callback.
		returnButton.GetComponent<UIButtonScale>().enabled = true;
		shareButton.GetComponent<UIButtonScale>().enabled = true;
	}
	
	/// <summary>
	/// On a clear, the hero's inventory is replaced by the three displayed rewards and saved before
	/// the level resets to 0; until they are displayed, Return does nothing.
	/// </summary>
	public void EndLevel() {
		if (heroInstance.levelDepth > MissionSelectorManager.currentMissionInfo.finalLevel) {
			if (!itemRewardObject.activeSelf) return;
			heroInstance.inventory.Clear();
			heroInstance.weapon = weapon.itemStack;
			heroInstance.armor = armor.itemStack;
			heroInstance.inventory.Add(item.itemStack);
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		}
		heroInstance.levelDepth = 0;
		AudioManager.TriggerEvent("Stop_Death", this.gameObject);
		AudioManager.StopAmbientSound();
		AudioManager.StopExploreMusic();
		// LoadLevel does not end this method, so timeScale is still set back to 1 before the next
		// scene runs.
		Application.LoadLevel("hubloadscreen");
		Time.timeScale = 1;
	}
}
