/*
 * Drives the data log window, a tabbed catalogue of entries held in DataLogManager's eight lists.
 * TabClicked rebuilds the icon grid from the list for the chosen tab, and IconClicked fills the
 * detail panel for the entry a clicked icon names, looked up through the shared currentTab.
 * ShowWindow opens the window over the inventory, refreshes the research labels and starts the
 * progress bar, which Update animates frame by frame. EntryDiscovered is the path by which a first
 * sighting awards crystals, plays the banner and changes the entry's status.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataLogUI : MonoBehaviour {

	public List<GameObject> tabList;
	public GameObject targetGrid;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public tk2dSprite spriteIconLarge;
	public UISprite spriteIconLarge2;
	public GameObject dataLogWindow;
	public GameObject DataLogIconPrefab;
	GameObject iconSpawner;
	/// <summary>
	/// Index of the open tab, from 0 to 7. It is read by IconClicked and ResetIcons, so both must
	/// match the list TabClicked last built the grid from.
	/// </summary>
	int currentTab;
	/// <summary>
	/// Static flag consumed by ShowWindow, which rebuilds tab 0 once and clears the flag.
	/// </summary>
	public static bool languageChanged = false;
	public GameObject newDataDiscoveredAni;
	public GameObject springPanel;
	public GameObject animationPosition;
	public List<GameObject> rarityStars;
	public GameObject inventoryWindow;

	public UILabel researchLevel;
	public UILabel progressTotal;
	public UILabel progressNext;
	public UISlider progressBar;
	public GameObject greyBackground;
	/// <summary>
	/// Base fill rate of the progress bar, in slider units per second, before the time-based ramp
	/// in Update is added.
	/// </summary>
	float progSpeed = 0.2f;
	float timeDataLogOpened;
	bool animatingProgress;
	/// <summary>
	/// Slider value where the bar animation stops, taken from DataLogManager.PercentageToNextLevel.
	/// </summary>
	float progMax;
	float progStartTime;
	
	// Use this for initialization
	void Start ()
	{
		TabClicked(0);
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start, so on the first activation tab 0 is built here and again
	/// in Start. Each later activation rebuilds whichever tab was last open.
	/// </summary>
	void OnEnable()
	{
		TabClicked(currentTab);
	}

	/// <summary>
	/// Maps tab 0 to themes, 1 to enemies, 2 to events, 3 to companions, 4 to weapons, 5 to armor,
	/// 6 to consumables and 7 to guns. Indexes outside 0 to 7 match no case and leave the grid
	/// empty.
	/// </summary>
	void TabClicked(int tabIndex)
	{
		currentTab = tabIndex;
		targetGrid.GetComponent<UIGrid>().Reposition();

		// Children are gathered into a list before any are destroyed, so enumerating the transform
		// finishes before removal starts.
		var childList = new List<GameObject>();
		foreach (Transform child in animationPosition.transform)
		{
			childList.Add(child.gameObject);
		}
		childList.ForEach(child=>Destroy(child));

		// Only the selected tab shows its white variant and a completion label, for example "40%"
		// when PercentComplete returns 40. Every other tab shows only its green variant.
		for (int i = 0; i < tabList.Count; i++) {
			if (i == tabIndex) {
				tabList[i].transform.FindChild("green tab").gameObject.SetActive(false);
				tabList[i].transform.FindChild("white tab").gameObject.SetActive(true);
				var unicode = "%";
				string PercentLabel = DataLogManager.PercentComplete(i).ToString() + unicode;
				tabList[i].transform.FindChild("white tab").gameObject.transform.FindChild("PercentLabel").GetComponent<UILabel>().text = PercentLabel;
			} else {
				tabList[i].transform.FindChild("green tab").gameObject.SetActive(true);
				tabList[i].transform.FindChild("white tab").gameObject.SetActive(false);
			}
		}
		childList = new List<GameObject>();
		foreach (Transform child in targetGrid.transform)
		{
			childList.Add(child.gameObject);
		}
		childList.ForEach(child=>NGUITools.Destroy(child));


		switch (tabIndex)
		{

		case 0:
			
			foreach (DataLogEntry entry in DataLogManager.themesList)
			{
				// Each icon is parented to the grid and its scale is reset to 1, because
				// reparenting alone does not give it the grid's layout scale.
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				// The final true argument is passed for themes, enemies and companions, and for
				// events only when the entry is animated. The item tabs instead pass an ItemType
				// that matches their list: Weapon, Armor, Potion or Gun.
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.None, entry.spriteName, false, entry.refID, true);
			}
			break;

		case 1:
			
			foreach (DataLogEntry entry in DataLogManager.enemyList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.None, entry.spriteName, false, entry.refID, true);
			}
			break;

		case 2:
			foreach (DataLogEntry entry in DataLogManager.eventsList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				if (entry.animated){
					iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.None, entry.spriteName, false, entry.refID, true);
				}else{
					iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.None, entry.spriteName, false, entry.refID);
				}
			}
			break;

		case 3:
			foreach (DataLogEntry entry in DataLogManager.companionsList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.None, entry.spriteName, false, entry.refID, true);
			}
			break;

		case 4:
			foreach (DataLogEntry entry in DataLogManager.weaponsList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.Weapon, entry.spriteName, false, entry.refID);
			}
			break;

		case 5:
			foreach (DataLogEntry entry in DataLogManager.armorList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.Armor, entry.spriteName, false, entry.refID);
			}
			break;

		case 6:
			foreach (DataLogEntry entry in DataLogManager.consumablesList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.Potion, entry.spriteName, false, entry.refID);
			}
			break;

		case 7:
			foreach (DataLogEntry entry in DataLogManager.gunsList)
			{
				iconSpawner = (GameObject)Instantiate(DataLogIconPrefab, targetGrid.transform.position, Quaternion.identity);
				iconSpawner.transform.parent = targetGrid.transform;
				iconSpawner.transform.localScale = new Vector3(1, 1, 1);
				iconSpawner.GetComponent<DataLogIconPrefabManager>().SetIcon(entry.status, ItemType.Gun, entry.spriteName, false, entry.refID);
			}
			break;
		}
		// After the icons are spawned, the scroll view is reset and the grid is laid out at once.
		// The grid is then kept within bounds, and the panel springs toward local y = 299 with
		// strength 200.
		targetGrid.transform.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
		targetGrid.GetComponent<UIGrid>().repositionNow = true;
		targetGrid.GetComponent<UIGrid>().Reposition();
		targetGrid.SendMessage("RestrictWithinBounds", true, SendMessageOptions.DontRequireReceiver);
		
		SpringPanel.Begin(springPanel, new Vector3(0, 299, 0), 200);
		// Selecting the first icon fills the detail panel, so the tab never opens with stale text.
		SelectFirstItem();
	}

	/// <summary>
	/// Clearing CoverUIOpen lets ShowWindow open the log again later, and the inventory window is
	/// shown in its place.
	/// </summary>
	void CloseWindow()
	{
		greyBackground.SetActive(false);

		Debug.Log("Close Datalog");
		UIRootManager.CoverUIOpen = false;
		dataLogWindow.SetActive(false);
		inventoryWindow.SetActive(true);

	}

	void ShowWindow()
	{
		greyBackground.SetActive(true);

		// Does nothing while any cover UI is open, which also stops a second call from reopening
		// the window.
		if (!UIRootManager.CoverUIOpen)
		{
			UIRootManager.CoverUIOpen = true;
			// The tab 0 rebuild runs before the lock check below, so it still happens even when
			// the window then refuses to open.
			if (languageChanged == true)
			{
				TabClicked(0);
				languageChanged = false;
			}

			// While the hero's turn is locked the window stays shut, so CoverUIOpen and the grey
			// background are set back before returning.
			if (GameObject.FindGameObjectWithTag ("Hero").GetComponent<HeroInstance> ().turnHandler.lockTurn) {
				UIRootManager.CoverUIOpen = false;
				greyBackground.SetActive(false);
				return;
			}
			timeDataLogOpened = Time.time;
			GameObject.FindGameObjectWithTag("UIRoot").SendMessage("CloseNonEssentialUI", SendMessageOptions.DontRequireReceiver);
			GameObject.FindGameObjectWithTag("UIRoot").SendMessage("DataViewed", SendMessageOptions.DontRequireReceiver);

			// The "[Entries]" placeholder in each localized string is filled in. The total reads,
			// for example, "12 / 80" for discovered over total entries, and the next-level line
			// gets the count still needed.
			string progUpped = DataLogManager.countDiscoveredEntries().ToString() + " / " + DataLogManager.totalEntries.ToString();
			researchLevel.text = DataLogManager.ResearchLevel().ToString();
			progressTotal.text = Localization.instance.Get(progressTotal.GetComponent<UILocalize>().key).Replace("[Entries]", progUpped);
			progressNext.text = Localization.instance.Get(progressNext.GetComponent<UILocalize>().key).Replace("[Entries]", DataLogManager.EntriesNeededForNextLevel().ToString());
			StartProgressBarAni();

			dataLogWindow.SetActive(true);
			// The grid was built by TabClicked. Here each icon is refreshed from current statuses
			// and deselected, then the first one is shown.
			ResetIcons();
			SelectFirstItem();
		}
	}

	/// <summary>
	/// Needs the grid to hold at least one icon, since GetChild(0) is called unconditionally.
	/// </summary>
	void SelectFirstItem()
	{
		targetGrid.transform.GetChild(0).GetComponent<DataLogIconPrefabManager>().IconClicked();
	}

	public void StartProgressBarAni()
	{
		// The bar always restarts from 0 and climbs to progMax rather than jumping, so each
		// opening replays the fill.
		progressBar.sliderValue = 0;
		progMax = DataLogManager.PercentageToNextLevel();
		progStartTime = Time.time;
		animatingProgress = true;
	}

	public void Update()
	{
		if (animatingProgress)
		{
			// The rate grows with the time since the start: rate = 0.2 + 0.8 × elapsed. At 0.5 s
			// that is 0.6 units per second, or about 0.01 per frame at 60 fps. Any overshoot is
			// clamped to progMax on the frame the bar reaches it.
			progressBar.sliderValue += (progSpeed + (Time.time - progStartTime)*0.8f) * Time.deltaTime;
			if (progressBar.sliderValue >= progMax)
			{
				progressBar.sliderValue = progMax;
				animatingProgress = false;
			}
		}

		// Escape closes the log only while the window is visible and SceneLoader is not blocking
		// keyboard input.
		if (dataLogWindow.activeSelf && !SceneLoader.BlockKeyboardInput && Input.GetKeyDown(KeyCode.Escape))
		{
			CloseWindow();
		}

	}

	/// <summary>
	/// entryType uses the same 0 to 7 list mapping as the tabs, and chosenRefID is matched against
	/// each entry's refID.
	/// </summary>
	public void EntryDiscovered(string chosenRefID, int entryType)
	{
		DataLogEntry chosenEntry = new DataLogEntry(string.Empty, string.Empty, string.Empty, string.Empty, 0);
		
		switch (entryType)
		{
		case 0:
            chosenEntry = DataLogManager.themesList.Find(ent => ent.refID == chosenRefID);
			break;
		case 1:
			chosenEntry = DataLogManager.enemyList.Find(ent => ent.refID == chosenRefID);
			break;
		case 2:
			chosenEntry = DataLogManager.eventsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 3:
			chosenEntry = DataLogManager.companionsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 4:
			chosenEntry = DataLogManager.weaponsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 5:
			chosenEntry = DataLogManager.armorList.Find(ent => ent.refID == chosenRefID);
			break;
		case 6:
			chosenEntry = DataLogManager.consumablesList.Find(ent => ent.refID == chosenRefID);
			break;
		case 7:
			chosenEntry = DataLogManager.gunsList.Find(ent => ent.refID == chosenRefID);
			break;
		}

		// Only an undiscovered entry earns a reward and the banner. A call for an entry in any
		// other status does nothing.
		if (chosenEntry.status == DataLogEntry.DataEntryStatus.undiscovered)
		{
			var dataEntryInfo = new NewDataEntryBannerAnimation.DataEntryInfo();

			dataEntryInfo.spriteName = chosenEntry.spriteName;
			dataEntryInfo.refID = chosenEntry.refID;
			dataEntryInfo.animated = chosenEntry.animated;
			if (chosenEntry.animated)
			{
				dataEntryInfo.aniPrefab = chosenEntry.entryPrefab;
			}
			else
			{
				dataEntryInfo.aniPrefab = null;
			}
			
			// The 5 shown in the banner and the 5 added to the hero's crystals are separate
			// literals, so changing the reward means changing both.
			dataEntryInfo.crystalAmount = 5;
			GameObject hero = GameObject.FindGameObjectWithTag("Hero");
			HeroInstance heroInstance = hero.GetComponent<HeroInstance>();
			heroInstance.Crystal = heroInstance.Crystal + 5;
			heroInstance.OnHeroChanged();

			SceneLoader s = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
			// Crystals and meta inventory are written to disk only on the hub map. On other maps
			// the change stays in memory here.
			if (s.HUBMap)
			{
				s.SaveGlobalData();
				s.SaveMetaInventory(MetaGameData.metaGameDataFileName);
			}
			
			dataEntryInfo.itemName = chosenEntry.name;
			dataEntryInfo.type = entryType;
			dataEntryInfo.rarity = chosenEntry.rating;
			dataEntryInfo.description = chosenEntry.description;

			// The banner object is activated before it receives its messages. DontRequireReceiver
			// keeps a missing handler from raising an error.
			newDataDiscoveredAni.SetActive(true);
			newDataDiscoveredAni.SendMessage ("SetupDataEntry", dataEntryInfo, SendMessageOptions.DontRequireReceiver);
			newDataDiscoveredAni.SendMessage("StartAnimation", SendMessageOptions.DontRequireReceiver);

			// newlyDiscovered marks the entry as still unseen. It becomes discovered, and the data
			// log is saved, when the player clicks the entry in IconClicked; on the hub map the log
			// is also saved here, beside the crystals saved above.
			chosenEntry.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
			if (s.HUBMap)
			{
				DataLogManager.SaveDataLog();
			}
		}


		
	}

	/// <summary>
	/// Looks up the entry in the list for currentTab, so a refID only resolves within the open tab.
	/// </summary>
	void IconClicked (string chosenRefID)
	{

		DataLogEntry chosenEntry = new DataLogEntry(string.Empty, string.Empty, string.Empty, string.Empty, 0);
		
		switch (currentTab) {
		case 0:
			chosenEntry = DataLogManager.themesList.Find(ent => ent.refID == chosenRefID);
			break;
		case 1:
			chosenEntry = DataLogManager.enemyList.Find(ent => ent.refID == chosenRefID);
			break;
		case 2:
			chosenEntry = DataLogManager.eventsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 3:
			chosenEntry = DataLogManager.companionsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 4:
			chosenEntry = DataLogManager.weaponsList.Find(ent => ent.refID == chosenRefID);
			break;
		case 5:
			chosenEntry = DataLogManager.armorList.Find(ent => ent.refID == chosenRefID);
			break;
		case 6:
			chosenEntry = DataLogManager.consumablesList.Find(ent => ent.refID == chosenRefID);
			break;
		case 7:
			chosenEntry = DataLogManager.gunsList.Find(ent => ent.refID == chosenRefID);
			break;
		}

		// Animated entries use the UISprite, sized pixel-perfect and then halved. Others use the
		// tk2dSprite, and only one of the two stays active.
		if (chosenEntry.animated){
			spriteIconLarge.transform.gameObject.SetActive(false);
			spriteIconLarge2.transform.gameObject.SetActive(true);
			spriteIconLarge2.spriteName = chosenEntry.spriteName;
			spriteIconLarge2.MakePixelPerfect();
			spriteIconLarge2.transform.localScale *= 0.5f;
		}else{
			spriteIconLarge2.transform.gameObject.SetActive(false);
			spriteIconLarge.transform.gameObject.SetActive(true);
			spriteIconLarge.SetSprite(chosenEntry.spriteName);
		}
		titleLabel.text = chosenEntry.name;
		descriptionLabel.text = chosenEntry.description;

		// Shows the first rating stars out of five. A rating of 3, for example, turns on stars 0
		// to 2 and turns off stars 3 and 4. rarityStars needs at least five elements.
		for (int i = 0; i < 5; i++) 
		{
			if (i < chosenEntry.rating){
				rarityStars[i].SetActive(true);
			}else{
				rarityStars[i].SetActive(false);
			}
		}

		// The first click on a newly discovered entry promotes it to discovered and saves the log
		// at once.
		if (chosenEntry.status == DataLogEntry.DataEntryStatus.newlyDiscovered)
		{
			chosenEntry.status = DataLogEntry.DataEntryStatus.discovered;
			DataLogManager.SaveDataLog();
		}

		// Undiscovered entries are masked by UnknownDataLogEntry, which overwrites the title,
		// description and stars set above. Known entries get their icon tint reset to white,
		// undoing an earlier black mask.
		if (chosenEntry.status == DataLogEntry.DataEntryStatus.undiscovered)
		{
            UnknownDataLogEntry();
		}
		else
		{
			spriteIconLarge.color = Color.white;
			spriteIconLarge2.color = Color.white;
		}
	}

	/// <summary>
	/// Hides the entry's identity: question-mark text, no stars, and both large icons tinted black
	/// as silhouettes.
	/// </summary>
	void UnknownDataLogEntry()
	{
		titleLabel.text = "?????";
		descriptionLabel.text = "?????";
		for (int i = 0; i < 5; i++) 
		{
			rarityStars[i].SetActive(false);
		}
		spriteIconLarge.color = Color.black;
		spriteIconLarge2.color = Color.black;
	}

	/// <summary>
	/// Pairs grid children with list entries by position, so the grid's child order must match the
	/// list. The grid must also hold no more children than the list has entries.
	/// </summary>
	void ResetIcons ()
	{
		switch (currentTab) {
		case 0:
			int a = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.themesList[a].status, ItemType.None, DataLogManager.themesList[a].spriteName, false, DataLogManager.themesList[a].refID, true);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				a++;
			}
			break;
		case 1:
			int b = 0;
			foreach (Transform child in targetGrid.transform)
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.enemyList[b].status, ItemType.None, DataLogManager.enemyList[b].spriteName, false, DataLogManager.enemyList[b].refID, true);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				b++;
			}
			break;
		case 2:
			int c = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				if (DataLogManager.eventsList[c].animated)
				{
					child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.eventsList[c].status, ItemType.None, DataLogManager.eventsList[c].spriteName, false, DataLogManager.eventsList[c].refID, true);
				}
				else
				{
					child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.eventsList[c].status, ItemType.None, DataLogManager.eventsList[c].spriteName, false, DataLogManager.eventsList[c].refID);
				}
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				c++;
			}
			break;
		case 3:
			int d = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.companionsList[d].status, ItemType.None, DataLogManager.companionsList[d].spriteName, false, DataLogManager.companionsList[d].refID, true);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				d++;
			}
			break;
		case 4:
			int e = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.weaponsList[e].status, ItemType.Weapon, DataLogManager.weaponsList[e].spriteName, false, DataLogManager.weaponsList[e].refID);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				e++;
			}
			break;
		case 5:
			int f = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.armorList[f].status, ItemType.Armor, DataLogManager.armorList[f].spriteName, false, DataLogManager.armorList[f].refID);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				f++;
			}
			break;
		case 6:
			int g = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.consumablesList[g].status, ItemType.Potion, DataLogManager.consumablesList[g].spriteName, false, DataLogManager.consumablesList[g].refID);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				g++;
			}
			break;
		case 7:
			int h = 0;
			foreach (Transform child in targetGrid.transform) 
			{
				child.GetComponent<DataLogIconPrefabManager>().SetIcon(DataLogManager.gunsList[h].status, ItemType.Gun, DataLogManager.gunsList[h].spriteName, false, DataLogManager.gunsList[h].refID);
				child.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
				h++;
			}
			break;
		}
	}


}
