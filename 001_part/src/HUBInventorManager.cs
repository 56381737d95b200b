/*
 * Runs the hub machine that turns crystals into a random weapon or armor item. Start caches the
 * scene loader, the hero and, on the hub map, the meta data; it also spawns a hidden fusion effect
 * and greys out the tiers the hero cannot afford. SetupInventor sorts shippable weapons and armor
 * into five rarity lists. The Bronze, Silver and Gold handlers take the price and pass rarity
 * tiers 1–2, 3–4 or 5 to Invent, which picks and clones a stack, plays the effect and hides the
 * window. StartBurstAnimation then equips or stores that item and saves, and OnFXFinished or
 * enableInventorWindow unlock turns and reopen the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HUBInventorManager : MonoBehaviour {

	private SceneLoader sceneLoader;
	public GameObject inventorWindow;
	public UILabel chanceLabel;
	public GameObject iapWindow;
	public UILabel bronzeCrystalAmountText;
	public UILabel silverCrystalAmountText;
	public UILabel goldCrystalAmountText;
	public GameObject[] inventButtons;
	public GameObject iapButton;
	public UILabel iapLabel;
	public UISprite iapSprite;
	private HeroInstance hero;
	private int _crystalAmount;
	/// <summary>
	/// Floor for crystalAmount: the setter raises any smaller value to this, so crystalAmount never
	/// drops below 10.
	/// </summary>
	private int minCrystals = 10;
	public GameObject lowCrystalObject;
	public GameObject target;
	private MetaGameData metaGameData;
	/// <summary>
	/// Crystal cost of each tier. ToggleButtons compares hero.Crystal against these, the click
	/// handlers deduct them, and Start writes them into the three price labels.
	/// </summary>
	private int bronzePrice = 5;
	private int silverPrice = 20;
	private int goldPrice = 50;

	/// <summary>
	/// Static, so every instance shares one object. ShowInventorWindow and CloseWindow message it,
	/// so it must be assigned before either runs.
	/// </summary>
	[HideInInspector]
	public static GameObject machineGlow;
	
	// loot tables
	public LootTable lootTable;
	/// <summary>
	/// Five lists indexed by rarity minus one and rebuilt by SetupInventor. The tier handlers read
	/// indexes 0 to 4, so SetupInventor must have run before any click.
	/// </summary>
	public List<List<InventionTableElement>> itemLists = new List<List<InventionTableElement>>();
	/// <summary>
	/// Pools for GetItem: an entry drawn from notFoundItemsList moves into foundItemsList, and
	/// GetNewItemChance weighs the sizes of both.
	/// </summary>
	public List<InventionTableElement> foundItemsList = new List<InventionTableElement>();
	public List<InventionTableElement> notFoundItemsList = new List<InventionTableElement>();
	// crystal fusion animation
	public GameObject crystalFusionAnimationPrefab;
	private GameObject crystalFusionFX;
	public GameObject fusionTarget;

	/// <summary>
	/// The setter clamps to minCrystals: assigning 3 stores 10, and assigning 25 stores 25. The
	/// self-assignments in OnHeroChanged and Invent only reapply this floor.
	/// </summary>
	private int crystalAmount {
		get {
			return _crystalAmount;
		}
		set {
			_crystalAmount = value > minCrystals ? value : minCrystals;
		}
	}

	public bool isAnimating = false;
	
	// Use this for initialization
	void Start () {		
		// If no object carries the tag, the lookup returns null and GetComponent throws, so the
		// scene needs objects tagged SceneLoader and Hero.
		sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(this.gameObject);

		// Meta data is looked up only on the hub map. StartBurstAnimation's storage path reads
		// metaGameData, so off the hub map that path meets a null field.
		if(hero.HUBMap){
			metaGameData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		}

		crystalAmount = minCrystals;

		// crystal fusion animation init
		crystalFusionFX = (GameObject)Instantiate(crystalFusionAnimationPrefab, new Vector3(1330.0f, 1360.0f, 10.0f), Quaternion.identity);

		// Kept hidden until Invent activates it for a fusion.
		crystalFusionFX.gameObject.SetActive(false);
		
		ToggleButtons();

		bronzeCrystalAmountText.text = bronzePrice.ToString();
		silverCrystalAmountText.text = silverPrice.ToString();
		goldCrystalAmountText.text = goldPrice.ToString();

	}
	
	private void OnHeroChanged(){
		crystalAmount = crystalAmount;
		ToggleButtons();
	}
	
	private void ToggleButtons(){
		for(int i=0;i<inventButtons.Length;i++){
			// && binds tighter than ||, so each button is tested only against its own price. With
			// 20 crystals, buttons 0 and 1 are enabled and button 2 is dimmed. Any button past
			// index 2 is always disabled.
			if(i == 0 && hero.Crystal >= bronzePrice || i == 1 && hero.Crystal >= silverPrice || i == 2 && hero.Crystal >= goldPrice){
				inventButtons[i].collider.enabled = true;
				// Each button needs children named Background, crystalIcon and textLabel, or Find
				// returns null and the alpha write throws.
				inventButtons[i].transform.Find("Background").GetComponent<UISprite>().alpha = 1.0f;
				inventButtons[i].transform.Find("crystalIcon").GetComponent<UISprite>().alpha = 1.0f;
				inventButtons[i].transform.Find("textLabel").GetComponent<UILabel>().alpha = 1.0f;
			} else {
				inventButtons[i].collider.enabled = false;
				inventButtons[i].transform.Find("Background").GetComponent<UISprite>().alpha = 0.7f;
				inventButtons[i].transform.Find("crystalIcon").GetComponent<UISprite>().alpha = 0.7f;
				inventButtons[i].transform.Find("textLabel").GetComponent<UILabel>().alpha = 0.7f;
			}
		}
	}

	private void SetupInventor(){
		// Clearing and recreating the five lists means a second call rebuilds the lists instead of
		// adding to them.
		itemLists.Clear();
		for(int i=0;i<5;i++){
			itemLists.Add(new List<InventionTableElement>());
		}

		Object[] items = Resources.LoadAll("Items", typeof(ItemData));
		foreach(Object ob in items){
			ItemData itemData = (ItemData)ob;
			if(itemData.ShippableItem){
				switch(itemData.itemType){
					case ItemType.Weapon:
					case ItemType.Armor:
						// The result is used as rarity - 1, so it must be 1 to 5 for a list to
						// exist at that index.
						int rarity = DataLogManager.FindRarity(itemData.baseItemValue);
						// Skips an item whose refID is already in that rarity list, so each item
						// appears at most once.
						if(itemLists[rarity - 1].Find(x => x.item.itemData.refID == itemData.refID) == null){
							itemLists[rarity - 1].Add(new InventionTableElement(itemData, 1));
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Set by the tier handler just before Invent and used to pick the effect clip. A value
	/// matching no case plays no clip.
	/// </summary>
	private string inventLevel = string.Empty;

	private void Invent (List<InventionTableElement> itemList) {
		// Blocks a second invention until OnFXFinished or StartBurstAnimation clears the flag.
		if(isAnimating){
			return;
		}

		AudioManager.TriggerEvent("Play_UICrystalUse", AudioManager.instance.gameObject);
		// Turns stay locked until OnFXFinished or enableInventorWindow release them.
		hero.turnHandler.lockTurn = true;		
		isAnimating = true;

		// The integer Random.Range excludes its max, so every index can be drawn. The list must
		// not be empty, and the reroll loop below ends only if at least one entry has
		// excludeFromShops false.
		int index = Random.Range(0, itemList.Count);
		ItemInstance itemStack = itemList[index].item;
		while (itemStack.itemData.excludeFromShops) { 
			index = Random.Range(0, itemList.Count); 
			itemStack = itemList[index].item; 
		}
		// The chosen stack is copied, so the table's own instance is never handed out, and reset to
		// one with full charges.
		itemStack = itemStack.Clone();
		itemStack.amount = 1;
		itemStack.currentCharges = itemStack.itemData.maxCharges;
		itemStack.turnsTilCharge = itemStack.itemData.turnsBetweenCharges;
		// Kept so StartBurstAnimation can act on the item after the effect.
		itemInfo = itemStack;
		if (DataLogManager.ItemDiscovered(itemStack.itemData.refID))
			showStarAni = 	true;

		crystalFusionFX.gameObject.SetActive(true);
		switch(inventLevel){
		case "Bronze":
			crystalFusionFX.GetComponent<SmoothMoves.BoneAnimation>().Play("Bronze");
			break;
		case "Silver":
			crystalFusionFX.GetComponent<SmoothMoves.BoneAnimation>().Play("Silver");
			break;
		case "Gold":
			crystalFusionFX.GetComponent<SmoothMoves.BoneAnimation>().Play("Gold");
			break;
		}
		switch(itemStack.itemData.itemType){
		case ItemType.Potion:
			AudioManager.TriggerEvent("Play_ItemCreatePotion", AudioManager.instance.gameObject);
			break;
		case ItemType.Gun:
			AudioManager.TriggerEvent("Play_ItemCreateGun", AudioManager.instance.gameObject);
			break;
		default:
			AudioManager.TriggerEvent("Play_ItemCreateElectronic", AudioManager.instance.gameObject);
			break;
		}

		// The window is hidden for the animation and shown again by enableInventorWindow.
		inventorWindow.gameObject.SetActive(false);

		hero.OnInventoryChanged(-1);
		hero.OnHeroChanged();
		crystalAmount = crystalAmount;
		sceneLoader.SocialPlatformManager.ReportAchievement(100, "achv_inventor");
	}
	
	private void GoldClicked(){
		inventLevel = "Gold";
		// Records the balance before the price is taken.
		crystalsBeforeSpend = hero.Crystal;
		// Gold draws only from rarity 5.
		if(hero.Crystal >= goldPrice){
			hero.Crystal -= goldPrice;
			Invent(itemLists[4]);
		} else {
			// Not enough crystals: nothing is deducted and no item is made.
			IAPClicked();
		}
	}

	private void SilverClicked(){
		inventLevel = "Silver";
		crystalsBeforeSpend = hero.Crystal;
		// Rarities 3 and 4 are merged into a fresh list, so itemLists is left untouched. Each
		// entry is equally likely, so the larger tier wins more often: with 6 entries at rarity 3
		// and 2 at rarity 4, a rarity 3 item comes out 75% of the time.
		List<InventionTableElement> middleList = new List<InventionTableElement>();
		foreach(InventionTableElement tableElement in itemLists[2]){ middleList.Add(tableElement); }
		foreach(InventionTableElement tableElement in itemLists[3]){ middleList.Add(tableElement); }
		if(hero.Crystal >= silverPrice){
			hero.Crystal -= silverPrice;
			Invent(middleList);
		} else {
			IAPClicked();
		}
	}
	
	/// <summary>
	/// Bronze draws from rarities 1 and 2 merged the same way.
	/// </summary>
	private void BronzeClicked(){
		inventLevel = "Bronze";
		crystalsBeforeSpend = hero.Crystal;
		List<InventionTableElement> middleList = new List<InventionTableElement>();
		foreach(InventionTableElement tableElement in itemLists[0]){ middleList.Add(tableElement); }
		foreach(InventionTableElement tableElement in itemLists[1]){ middleList.Add(tableElement); }
		if(hero.Crystal >= bronzePrice){
			hero.Crystal -= bronzePrice;
			Invent(middleList);
		} else {
			IAPClicked();
		}
	}
	
	private int crystalsBeforeSpend;	
	private ItemInstance itemInfo;
	private bool showStarAni;
	private void StartBurstAnimation(){
		// Discovered items fly toward the survival kit through UIFXHandler. Otherwise the window
		// reopens after one second. This check runs before the Discover calls at the end of the
		// method.
		if(DataLogManager.ItemDiscovered(itemInfo.itemData.refID)){
			// The survival kit object is looked up by scene path once and then cached in target.
			if(target == null)
				target = GameObject.Find("Map(Clone)/Tile(Clone)/Survival Kit Access(Clone)");
			
			GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectMetaItemFromScreenPos(this.gameObject, true, itemInfo.itemData.spriteName, fusionTarget, target, itemInfo.itemData.refID);			
		} else {
			isAnimating = false;
			StartCoroutine("enableInventorWindow", 1.0f);			
		}
		
		// A weapon or armor goes into the matching slot when that slot is empty (amount 0) and
		// into the meta inventory otherwise. Other item types are neither equipped nor stored
		// here, so only the hero save runs for them.
		bool needMetaAdd = false;
		switch(itemInfo.itemData.itemType){
		case ItemType.Weapon:
			if(hero.weapon.amount == 0){
				hero.SelectedItem = itemInfo;
			} else {
				needMetaAdd = true;				
			}
			break;
		case ItemType.Armor:
			if(hero.armor.amount == 0){
				hero.SelectedItem = itemInfo;
			} else {
				needMetaAdd = true;
			}
			break;
		}
		
		if(needMetaAdd){
			// A stackable item already in the meta inventory raises that entry's amount, for
			// example from 2 to 3. Anything else is inserted at the front of the list.
			if(metaGameData.metaInventory.Find(it => it.itemData.refID == itemInfo.itemData.refID) != null && itemInfo.itemData.canBeStacked){
				metaGameData.metaInventory.Find(it => itemInfo.itemData.refID == it.itemData.refID).amount += itemInfo.amount;
			} else {
				metaGameData.metaInventory.Insert(0, itemInfo);
			}
			metaGameData.SaveMetaInventory();
		} else {
			sceneLoader.SaveHero(HeroInstance.heroSaveFileName);
		}
		
		sceneLoader.SaveDataLog(DataLogManager.SaveFileName);

		switch(itemInfo.itemData.itemType){
		case ItemType.Weapon:
			DataLogManager.DiscoverWeapon(itemInfo.itemData.refID);
			break;
		case ItemType.Armor:
			DataLogManager.DiscoverArmor(itemInfo.itemData.refID);
			break;
		// Potions and pets are both logged as consumables.
		case ItemType.Potion:
			DataLogManager.DiscoverConsumable(itemInfo.itemData.refID);
			break;
		case ItemType.Gun:
			DataLogManager.DiscoverGun(itemInfo.itemData.refID);
			break;
		case ItemType.Pet:
			DataLogManager.DiscoverConsumable(itemInfo.itemData.refID);
			break;
		}
	}
	
	private void OnFXFinished(int itemIndex){
		hero.turnHandler.lockTurn = false;	
		isAnimating = false;
		// The window reopens after a quarter second, and turns are unlocked at once.
		StartCoroutine("enableInventorWindow", 0.25f);		
	}

	private IEnumerator enableInventorWindow (float duration){
		yield return new WaitForSeconds(duration);
		inventorWindow.gameObject.SetActive(true);
		hero.turnHandler.lockTurn = false;
	}

	/// <summary>
	/// With 20 found and 1 not found: foundCrystalsForOneItem = clamp(40, 1, 19) = 19, and
	/// basicChance = 1/21 ≈ 0.048. The chance is then 0.048 × 10 / 19 × 100 ≈ 2.5%. Results are
	/// capped to the range 0.1–99.9.
	/// </summary>
	private float GetNewItemChance(){
		int foundItems = foundItemsList.Count;
		int totalItems = foundItems + notFoundItemsList.Count;
		int foundCrystalsForOneItem = Mathf.Clamp(Mathf.RoundToInt(foundItems * 2), 1, foundItemsList.Count - 1);
		float basicChance = (float)(totalItems - foundItems) / (float)totalItems;
		float chance = Mathf.Clamp(basicChance * crystalAmount / (float)foundCrystalsForOneItem * 100, 0.1f, 99.9f);
		return chance;
	}
	
	private ItemInstance GetItem(){
		ItemInstance item;
		float chanceForNew = GetNewItemChance();
		// Int Random.Range excludes its max, so Count reaches every entry.
		if(chanceForNew != 0 && Random.Range(0.0f, 100.0f) >= chanceForNew){
			item = foundItemsList[Random.Range(0, foundItemsList.Count)].item;
		} else {
			InventionTableElement tableElement = notFoundItemsList[Random.Range(0, notFoundItemsList.Count)];
			item = tableElement.item;
			notFoundItemsList.Remove(tableElement);
			foundItemsList.Add(tableElement);
		}
		return item;
	}
	
	private void IAPClicked(){
		return;
	}

	/// <summary>
	/// Stops the machine glow, hides the window and resets the camera. Once the tutorial reports
	/// the hub as finished, it also turns the teleporter on.
	/// </summary>
	private void CloseWindow(){
		machineGlow.SendMessage("DeactivateMachine", SendMessageOptions.DontRequireReceiver);
		inventorWindow.SetActive(false);
		GameObject.FindGameObjectWithTag("CameraSetup").SendMessage("ResetCamera", new Vector3(0.0f, 0.0f, 0.0f), SendMessageOptions.DontRequireReceiver);
		if(TutorialManagerLogic.instance != null && TutorialManagerLogic.CheckForHUBFinished()){
			// Enable teleporter
			GameObject.FindGameObjectWithTag("Teleporter").GetComponent<TeleportLogic>().SetActive(true);
			TutorialManagerLogic.ShowTutorialMessage("HUBLevel_TeleporterOn");
		}
	}
	
	private void ShowInventorWindow(){
		// The camera is retargeted only when the window was hidden, so reopening an open window
		// does not move it again.
		if(!inventorWindow.activeSelf){
			Vector3 position = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>().ConvertToRealPosition(hero.destination);
			GameObject.FindGameObjectWithTag("CameraSetup").SendMessage("SetNewTarget", new Vector4(15, 280, 0, 0.5f), SendMessageOptions.DontRequireReceiver);
		}
		machineGlow.SendMessage("ActivateMachine");
		inventorWindow.SetActive(true);
	}
}
