/*
 * Shows the hub's stored meta inventory as a paged grid of 15 slots, filtered by the selected tab.
 * From there, an item can be moved to the hero or recycled for scrap. ShowTab and ShowWindow reset
 * to the first page and call UpdateWindow. UpdateWindow destroys the grid's children, filters
 * metaGameData.metaInventory by tab, and spawns one slot per entry on the page, padding with empty
 * slots. The public SelectItem records currentItem and places the info window; TakeItem,
 * RecycleItemYes and DestroyItemFromMetaInventory act on that item and then save. Update hides the
 * window once the pointer is over neither the item nor the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUBSurvivalKitUIManager : MonoBehaviour {

	public GameObject HubSurvivalKitWindow;
	public GameObject itemInfoWindowPrefab;
	public ItemInfoWindowHandler itemInfoWindow;
	public UILabel survivalKitWindowTitle;
	private HeroInstance hero;
		
	public List<GameObject> topTabs;
	public List<GameObject> bottomTabs;

	/// <summary>
	/// Every page shows exactly this many slots, filled with empty slots where items run out.
	/// </summary>
	private int itemsPerPage = 15;

	/// <summary>
	/// Tab index 0 to 5, where 0 shows all items and 1 to 5 filter by type in UpdateWindow.
	/// </summary>
	private int currentTab;

	public GameObject targetGrid;
	public GameObject itemPrefab;
	private GameObject spawner;
	/// <summary>
	/// Holds only the slots made for real items, since AddItem returns before adding empty slots.
	/// UpdateWindow clears it on every redraw.
	/// </summary>
	public List<UIInventoryItem> itemList;
	
	private int currentPage;
	public UILabel pagesLabel;
	public UIButton nextPageButton;
	public UIButton prevPageButton;
	
	private MetaGameData metaGameData;

	/// <summary>
	/// Set only by the public SelectItem. TakeItem, RecycleItemButtonPressed, RecycleItemYes and
	/// DestroyItemFromMetaInventory all read it, so an item must be selected first.
	/// </summary>
	private UIInventoryItem currentItem;
	
	// Use this for initialization
	void Start () {
		// The info window is created before ShowTab, because ShowTab hides it.
		GameObject spawn = GameObject.Instantiate(itemInfoWindowPrefab) as GameObject;
		spawn.transform.parent = this.transform;
		itemInfoWindow = spawn.GetComponent<ItemInfoWindowHandler>();
		itemInfoWindow.transform.localPosition = new Vector3(580.0f, 62.0f, 0.0f);
		
		ShowTab(0);
		
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

		// Checked for null before GetComponent, so a scene without meta data does not throw here.
		if(GameObject.FindGameObjectWithTag("MetaGameData") != null){
			metaGameData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		}
		hero.uiListeners.Add(this.gameObject);
		
	}

	private void Update(){
		// Closes the info window and unselects the item once the pointer has left both of them.
		if(currentItem != null && (!currentItem.IsOver && !itemInfoWindow.isOver)){
			itemInfoWindow.gameObject.SetActive(false);
			currentItem.UnselectItem();
		}
	}
	
	private void ShowTab(int tabNumber){
		currentPage = 0;		
		itemInfoWindow.gameObject.SetActive(false);		
		// The loop runs over bottomTabs.Count, so topTabs needs at least as many entries. The
		// chosen tab shows its top variant and hides its bottom one, and every other tab does the
		// reverse.
		for(int i=0;i<bottomTabs.Count;i++){
			if(i == tabNumber){
				topTabs[i].SetActive(true);
				bottomTabs[i].SetActive(false);
			} else {
				bottomTabs[i].SetActive(true);
				topTabs[i].SetActive(false);
			}
		}
		GetComponent<UIPanel>().Refresh();
		currentTab = tabNumber;
		// Any tab number outside 0–5 keeps the previous title.
		switch(currentTab){
		case 0:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_allitems");
			break;
		case 1:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_weapons");
			break;
		case 2:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_armors");
			break;
		case 3:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_throwables");
			break;
		case 4:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_guns");
			break;
		case 5:
			survivalKitWindowTitle.text =  Localization.instance.Get("survival_companions");
			break;
		}	  
		UpdateWindow();
	}
	
	private void ShowWindow(){
		currentPage = 0;
		HubSurvivalKitWindow.SetActive(true);
		UpdateWindow();
	}
	
	private void NextPage(){
		// Out-of-range pages are wrapped in UpdateWindow: stepping past the last page returns to
		// page 0.
		currentPage++;
		UpdateWindow();
	}
	
	private void PrevPage(){
		// Going back from page 0 gives -1, which UpdateWindow turns into the last page.
		currentPage--;
		UpdateWindow();
	}
	
	private void UpdateWindow(){
		
		// Without meta data, nothing is redrawn and the old grid stays.
		if(GameObject.FindGameObjectWithTag("MetaGameData") == null){
			return;	
		}
		metaGameData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		
		targetGrid.GetComponent<UIGrid>().Reposition();
		// The children are copied to a list first, so destroying them does not change the
		// transform collection while it is being walked.
		List<GameObject> gridChildren = new List<GameObject>();
		foreach(Transform child in targetGrid.transform){
			gridChildren.Add(child.gameObject);
		}
		gridChildren.ForEach(child => NGUITools.Destroy(child)); 
		
		itemList.Clear();
		
		List<ItemInstance> filteredHeroInv = new List<ItemInstance>();
		for(int i=0;i<metaGameData.metaInventory.Count;i++){
			// Tab 0 leaves reqType as None, so the type check below does not add the entry a
			// second time.
			ItemType reqType = ItemType.None;
			switch(currentTab){
			case 0:
				filteredHeroInv.Add(metaGameData.metaInventory[i]);
				break;
			case 1:
				reqType = ItemType.Weapon;
				break;
			case 2:
				reqType = ItemType.Armor;
				break;
			case 3:
				reqType = ItemType.Potion;
				break;
			case 4:
				reqType = ItemType.Gun;
				// This runs for every entry on the gun tab, gun or not, because it comes before
				// the type check.
				metaGameData.metaInventory[i].currentCharges = metaGameData.metaInventory[i].itemData.maxCharges;
				metaGameData.metaInventory[i].turnsTilCharge = metaGameData.metaInventory[i].itemData.turnsBetweenCharges;
				break;
			case 5:
				reqType = ItemType.Pet;
				break;
			}
			if(reqType != ItemType.None && metaGameData.metaInventory[i].itemData.itemType == reqType){
				filteredHeroInv.Add(metaGameData.metaInventory[i]);
			}
		}
		
		// 31 items gives ceil(2.07) = 3 pages. An empty list gives 0, which is raised to 1 so the
		// label reads 1/1.
		int pagesCount = Mathf.CeilToInt((float)filteredHeroInv.Count / itemsPerPage);
		if(pagesCount == 0){ pagesCount = 1; }
		// Wraps both ways: -1 becomes the last page, and pagesCount becomes 0.
		if(currentPage < 0){
			currentPage = pagesCount - 1;
		}
		if(currentPage >= pagesCount){
			currentPage = 0;
		}
		
		// On page 2 with 31 items, start is 30: slot 30 holds the last item and slots 31 to 44 are
		// empty.
		int startItem = currentPage * itemsPerPage;
		
		for(int i=startItem;i<startItem + itemsPerPage;i++){
			if(i >= filteredHeroInv.Count){
				AddItem(null);
			} else {
				AddItem(filteredHeroInv[i]);
			}
		}
		
		pagesLabel.text = (currentPage + 1) + "/" + pagesCount;
		
		// A single page leaves both page buttons disabled.
		if(pagesCount == 1){
			nextPageButton.isEnabled = true;
			prevPageButton.isEnabled = true;
			nextPageButton.isEnabled = false;
			prevPageButton.isEnabled = false;
		} else {
			nextPageButton.isEnabled = true;
			prevPageButton.isEnabled = true;
		}
		
		targetGrid.GetComponent<UIGrid>().repositionNow = true;
		targetGrid.GetComponent<UIGrid>().Reposition();
		// Springs the grid's parent panel back to the origin, so each redraw starts scrolled to
		// the top.
		SpringPanel.Begin(targetGrid.transform.parent.gameObject, new Vector3(0,0,0), 100.0f);
		
	}
	
	private void CloseWindow(){
		itemInfoWindow.gameObject.SetActive(false);
		HubSurvivalKitWindow.SetActive(false);
		if(TutorialManagerLogic.instance != null && TutorialManagerLogic.CheckForHUBFinished()){
			// Enable teleporter
			GameObject.FindGameObjectWithTag("Teleporter").GetComponent<TeleportLogic>().SetActive(true);
			TutorialManagerLogic.ShowTutorialMessage("HUBLevel_TeleporterOn");
		}
	}
	
	/// <summary>
	/// Shows the window without moving it or changing currentItem.
	/// </summary>
	private void SelectItem(ItemInstance item){
		itemInfoWindow.transform.gameObject.SetActive(true);
		itemInfoWindow.SendMessage("SetSelectedMetaItem", item, SendMessageOptions.DontRequireReceiver);
	}
	
	
	/// <summary>
	/// The previous item is unselected before the new one is stored, so at most one stays selected.
	/// </summary>
	public void SelectItem(UIInventoryItem item){
		if(currentItem != null){
			currentItem.UnselectItem();
		}
		currentItem = item;
		
		itemInfoWindow.transform.gameObject.SetActive(true);
		
		// Parenting to the item and zeroing local y moves the window to the item's height while
		// keeping its x. Reparenting then keeps that world position, and z is set to -100 in the
		// item's space.
		itemInfoWindow.transform.parent = item.transform;
		itemInfoWindow.transform.localPosition = new Vector3(itemInfoWindow.transform.localPosition.x, 0, -100);
		itemInfoWindow.transform.parent = itemInfoWindow.defaultParent;
		itemInfoWindow.SendMessage("SetSelectedMetaItem", item.itemStack, SendMessageOptions.DontRequireReceiver);
		
	}
	
	/// <summary>
	/// Hides every listed slot's highlight and sets its background alpha to 0.6, keeping its
	/// colour.
	/// </summary>
	private void RemoveHighlights(){
		foreach(UIInventoryItem go in itemList){
			go.highlight.gameObject.SetActive(false);
			go.background.color = new Color(go.background.color.r, go.background.color.g, go.background.color.b, 0.6f);
		}
	}
	
	private void AddItem(ItemInstance itemStack){
		// Each call adds one new slot under the grid. The spawner field only ever holds the latest
		// one.
		spawner = (GameObject)Instantiate(itemPrefab, targetGrid.transform.position, Quaternion.identity);
		spawner.transform.parent = targetGrid.transform;
		targetGrid.GetComponent<UIGrid>().Reposition();
		spawner.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		UIInventoryItem uiInventoryItem = spawner.GetComponent<UIInventoryItem>();
		
		// A null stack becomes an empty slot and is not added to itemList.
		if(itemStack == null){
			uiInventoryItem.SetEmptySlot();	
			return;
		}
		// Guns in the kit are shown charged with no wait, and mysterious guns are shown revealed.
		if(itemStack.itemData.itemType == ItemType.Gun)
		{
			itemStack.turnsTilCharge = 0;
			itemStack.currentCharges = itemStack.itemData.maxCharges;
			
			if(itemStack.itemData.isMysterious)
				itemStack.itemData.IsRevealed = true;
		}
		uiInventoryItem.UpdateItem(itemStack, false, false, false);
		uiInventoryItem.hoverMenu.transform.localPosition = new Vector3(uiInventoryItem.hoverMenu.transform.localPosition.x, uiInventoryItem.hoverMenu.transform.localPosition.y, -100);
		uiInventoryItem.target = this.transform.gameObject;
		itemList.Add(uiInventoryItem);
		uiInventoryItem.UpdateItem(uiInventoryItem.itemStack, false, true, true);
	}
	
	private void OnHeroInventoryChanged(int itemIndex){
		UpdateWindow();	
	}
	
	private void TakeItem(){
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		ItemInstance item = currentItem.itemStack;
		// A weapon is equipped when the slot is empty, or moved to the hero's inventory when there
		// is room. If the inventory is full, only a message is shown and the item stays in the
		// kit.
		if(item.itemData.itemType == ItemType.Weapon){
			Debug.Log ("Weapon");
			if(hero.weapon.amount == 0){
				hero.SelectedItem = item;
				metaData.metaInventory.Remove(item);
				itemInfoWindow.CloseWindow();
			} else {
				if(hero.inventory.Count < hero.maximumInventoryCapacity){
					metaData.metaInventory.Remove(item);
					hero.inventory.Add(item);
					DataLogManager.DiscoverWeapon(item.itemData.refID);
					itemInfoWindow.CloseWindow();
				} else {
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0, 170.0f, 0));
				}
			}
		}
		else if(item.itemData.itemType == ItemType.Armor){	// Item selected IS armor
			// Armor follows the same rules as weapons, with the armor slot checked instead.
			if(hero.armor.amount == 0){ // Hero has no armor equiped, item can be equiped
				hero.SelectedItem = item;
				metaData.metaInventory.Remove(item);
				itemInfoWindow.CloseWindow();
			} else { // Try to put item in inventory
				if(hero.inventory.Count < hero.maximumInventoryCapacity){
					metaData.metaInventory.Remove(item);
					hero.inventory.Add(item);
					DataLogManager.DiscoverArmor(item.itemData.refID);
					itemInfoWindow.CloseWindow();
					
				} else {
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0, 170.0f, 0));
				}
				itemInfoWindow.CloseWindow();
			}
		}
		else {
			bool heroHasItem = false;
			if(item.itemData.canBeStacked){
				foreach(ItemInstance heroItemInstance in hero.inventory){
					if(heroItemInstance.itemData.refID == item.itemData.refID){
						heroHasItem = true;
						break;
					}
				}
			}
			
			// An item goes in if there is free space, or if it is stackable and the hero already
			// holds the same refID.
			if(hero.inventory.Count < hero.maximumInventoryCapacity || (item.itemData.canBeStacked && heroHasItem)){
				// For a stack of more than one, only one unit moves. It tops up a hero stack below
				// 5 or goes in as a new single item with full charges. The meta entry stays with
				// its amount reduced by one: meta 3 and a hero stack of 4 end as hero 5 and meta
				// 2.
				if(item.amount > 1){
					bool foundItem = false;
					if(item.itemData.canBeStacked && heroHasItem){
						
						foreach(ItemInstance heroItemInstance in hero.inventory){
							if(heroItemInstance.itemData.refID == item.itemData.refID && heroItemInstance.amount < 5){
								heroItemInstance.amount++;
								item.amount--;
								foundItem = true;
								break;
							}
						}
					}
					ItemInstance newItem = new ItemInstance();
					newItem.itemData = item.itemData;
					newItem.amount = 1;
					newItem.currentCharges = newItem.itemData.maxCharges;
					newItem.turnsTilCharge = 0;
					if(!foundItem){
						if(hero.inventory.Count < hero.maximumInventoryCapacity){
							hero.inventory.Add(newItem);
							item.amount--;
						} else {
							GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0, 170.0f, 0));
							itemInfoWindow.CloseWindow();
						}
					}
						
				} else {
					// A single item either joins a hero stack below 5 or is added whole. Either
					// way, its meta entry is removed.
					bool foundItem = false;
					if(item.itemData.canBeStacked){
						foreach(ItemInstance heroItemInstance in hero.inventory){
							if(heroItemInstance.itemData.refID == item.itemData.refID && heroItemInstance.amount < 5){
								heroItemInstance.amount++;
								foundItem = true;
								metaData.metaInventory.Remove(item);
								break;
							}
						}
					}
					if(!foundItem){
						if(hero.inventory.Count < hero.maximumInventoryCapacity){
							hero.inventory.Add(item);
							metaData.metaInventory.Remove(item);
						} else {
							GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position +new Vector3(0, 170.0f, 0));
							itemInfoWindow.CloseWindow();
						}
					}
				}
				switch(item.itemData.itemType){
				case ItemType.Potion:
					DataLogManager.DiscoverConsumable(item.itemData.refID);
					break;
				case ItemType.Gun:
					DataLogManager.DiscoverGun(item.itemData.refID);
					break;
				case ItemType.Pet:
					DataLogManager.DiscoverConsumable(item.itemData.refID);
					break;
				}
				itemInfoWindow.CloseWindow();
			} else {
				GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0, 170.0f, 0));
				itemInfoWindow.CloseWindow();
			}
		}
		
		// Both saves and the inventory notice run whatever the outcome above.
		metaData.SaveMetaInventory();
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		hero.OnInventoryChanged(-1);
	}
	
	public void RecycleItemButtonPressed(){
		string text = Localization.instance.Get("question_recycleitem");
		text = text.Replace("[item]", Localization.instance.Get(currentItem.itemStack.itemData.refID + "_name"));
		// The scrap value is baseItemValue × 0.1 floored, for example 95 gives 9. RecycleItemYes
		// pays the same formula.
		text = text.Replace("[amount]", Mathf.FloorToInt(currentItem.itemStack.itemData.baseItemValue * 0.1f).ToString());
		
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(this.gameObject, "RecycleItemYes", text);			
	}
	
	public void RecycleItemYes(bool clickedYes){
		if(clickedYes == true){
			hero.Scrap += Mathf.FloorToInt(currentItem.itemStack.itemData.baseItemValue * 0.1f);
			// The item is removed before saving, so the saved meta inventory no longer has it.
			DestroyItemFromMetaInventory();		
			GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>().SaveMetaInventory();
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
			GameObject uiFXHandler = GameObject.Find("UIFXHandler");
			if(uiFXHandler != null)
				uiFXHandler.SendMessage("CollectScrap", SendMessageOptions.DontRequireReceiver);

			hero.OnInventoryChanged(-1);
		}
		// Runs whatever the answer, so the window redraws on page 0.
		ShowWindow();
	}
	
	public void DestroyItemFromMetaInventory(){	
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		// For a stackable item, only one unit is recycled: amount 3 becomes 2, and an amount of 1
		// removes the entry. A non-stackable item is removed whole.
		if(currentItem.itemStack.itemData.canBeStacked){
			if(currentItem.itemStack.amount > 1){
				currentItem.itemStack.amount--;
			} else {
				metaData.metaInventory.Remove(currentItem.itemStack);
			}
		} else {
			metaData.metaInventory.Remove(currentItem.itemStack);
		}
	}

}
