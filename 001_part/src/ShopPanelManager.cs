/*
 * Runs an in-game shop panel with a normal slot, a mystery slot and an optional fixed item, priced
 * in scrap, crystals or GekkoCredits depending on the isCrystalShop and isGekkoEventShop flags.
 * SetupShop(bool) rolls any empty slot, then the parameterless SetupShop pushes the items into
 * their widgets and calls RefreshValues to compute prices and event collectable state. ShowShop
 * then greys out whatever the hero cannot afford. The normal and mystery buy methods deduct
 * currency, place the item in the hero inventory or the meta inventory, clear the slot, re-run
 * SetupShop and save hero and global data. A crystal purchase hides the window with isOpen left
 * true, and when the meta-inventory collect effect runs, showingAnimation stays set until
 * OnFXFinished clears it and calls ShowShop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopPanelManager : MonoBehaviour {

    public GameObject shopWindow;
    /// <summary>
    /// Replaced in Awake by a fresh instance of itemInfoWindowPrefab, so any value assigned in the
    /// inspector is overwritten before use.
    /// </summary>
    public ItemInfoWindowHandler itemInfoWindow;
    public GameObject itemInfoWindowPrefab;
    /// <summary>
    /// Local position, relative to this panel, at which Awake places the spawned info window.
    /// </summary>
    public Vector3 itemInfoWindowPosition = new Vector3(850, 8, 0);
    /// <summary>
    /// Item widget whose info window is showing; set by SelectItem and checked by Update, which
    /// hides the window once neither this widget nor the window is hovered.
    /// </summary>
    UIInventoryItem currentItem;
    public UIInventoryItem normalItemUI;
    [HideInInspector]
    public ItemInstance normalItem = new ItemInstance();
    public UIInventoryItem mysteryItemUI;
    [HideInInspector]
    public ItemInstance mysteryItem = new ItemInstance();
    public UIInventoryItem fixedItemUI;
    /// <summary>
    /// Shown only when its itemData is set. Its price is the constant assigned in RefreshValues,
    /// and unlockFixedItem decides which layout is active and whether ShowShop lets it be bought.
    /// </summary>
    public ItemInstance fixedItem = new ItemInstance();
    public bool unlockFixedItem = false;
    public UILabel normalItemValue;
    public UILabel mysteryItemValue;
    public UILabel fixedItemValue;
    public GameObject normalItemButton;
    public GameObject mysteryItemButton;
    public GameObject fixedItemButton;
    public GameObject restockButton;
    public GameObject claimButton;
    public GameObject rewardClaimedLabel;
    /// <summary>
    /// Sprites indexed in step with the active event's collectablList: SetupShop2 sets their sprite
    /// names and RefreshValues tints them by discovery state.
    /// </summary>
    public List<tk2dSprite> gekkoEventItems = new List<tk2dSprite>();
    /// <summary>
    /// Recomputed in RefreshValues; gates the claim button in ShowShop and the whole of
    /// ClaimReward.
    /// </summary>
    bool allGekkoCollectablesFound = false;
    HeroInstance hero;
    /// <summary>
    /// Prices cached by RefreshValues and read by ShowShop and the buy methods, so RefreshValues
    /// has to run after a slot changes before these values match the items.
    /// </summary>
    int normalItemCost;
    int mysteryItemCost;
    int fixedItemCost;
    public GameObject soldOut;
    [HideInInspector]
    public bool isCrystalShop = false;
    [HideInInspector]
    public bool isGekkoEventShop = false;
    public LootTable randomCrystalLootTable;
    public LootTable valentineLootTable;
    public UISprite currencyIconNormal;
    public UISprite currencyIconMystery;
    public UISprite currencyIconFixed;
    public GameObject ShopTitleScrap;
    public GameObject ShopTitleCrystal;
    public GameObject saleLabel;
    /// <summary>
    /// Assigned in Start only when hero.HUBMap is set; the full-inventory branches of the buy and
    /// claim methods dereference it.
    /// </summary>
    MetaGameData metaGameData;
    public List<GameObject> layouts = new List<GameObject>();
    public UILabel subtitleLabel;
    /// <summary>
    /// Matched against SceneLoader.gekkoEventOn by refID. The first match supplies the event loot
    /// table, the collectables and the reward item.
    /// </summary>
    public List<EventInformation> eventInformation;

    /// <summary>
    /// Set in Awake so the static OnFXFinished can reach the live panel.
    /// </summary>
    public static ShopPanelManager instance;
    public bool isOpen = false;
	
	/// <summary>
	/// Registers the static instance, loads the valentine loot table from Resources and spawns the
	/// info window as a child of this panel at unit scale. hero is still unset here; Start and
	/// RefreshValues look it up.
	/// </summary>
	void Awake () {
		instance = this;
        valentineLootTable = (LootTable)Resources.Load("Items/Loot Tables/VDAY Item Table", typeof(ScriptableObject));
        itemInfoWindow = ((GameObject)Instantiate(itemInfoWindowPrefab)).GetComponent<ItemInfoWindowHandler>();
        itemInfoWindow.transform.parent = transform;
        itemInfoWindow.transform.localPosition = itemInfoWindowPosition;
        itemInfoWindow.transform.localScale = Vector3.one;
	}

    /// <summary>
    /// Draws from the loot table of the first eventInformation entry whose refID equals
    /// SceneLoader.gekkoEventOn. With no match, the ItemInstance created below is returned
    /// unchanged.
    /// </summary>
    public ItemInstance GetGekkoEventShopItem(){
        ItemInstance gekkoEventItem = new ItemInstance();
        for (int i = 0; i < eventInformation.Count; i++) {
            if(eventInformation[i].refID == SceneLoader.gekkoEventOn){
                gekkoEventItem = GetRandomItemFromList(eventInformation[i].lootTable);
                break;
            }
        }

        return (gekkoEventItem);
    }

    /// <summary>
    /// Rerolls the normal and mystery slots for a fee. It needs a balance of at least 2 in the
    /// shop's currency, GekkoCredits for the event shop and Crystal otherwise. It then nulls both
    /// slots, runs SetupShop(bool), takes one unit of that currency, notifies the hero and saves
    /// global data. With a lower balance nothing changes.
    /// </summary>
    void RestockItems() {
        
        bool canAfforditems = false;

        if (isGekkoEventShop) {
                if(hero.GekkoCredits >= 2)
                    canAfforditems = true;
        } else {
                if(hero.Crystal >= 2)
                    canAfforditems = true;
        }

        if(canAfforditems){
            // With both slots cleared, mysteryItem is null while the normal slot rolls, so only
            // the mystery roll is checked against the new normal item.
            normalItem = null;
            mysteryItem = null;

            SetupShop(isCrystalShop);
            if (isGekkoEventShop)
                hero.GekkoCredits--;
            else
                hero.Crystal--;

            hero.OnHeroChanged();
            GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Collects candidates from DataLogManager.consumablesList: entries whose status is anything
    /// but APPEARED and whose consumable data is not flagged excludeFromShops. One candidate is
    /// picked at random and wrapped as a single item with full charges and turnsTilCharge 0.
    /// </summary>
    public ItemInstance GetNewRandomCrystalShopItem() {
        List<ItemData> items = new List<ItemData>();
        ItemInstance randomItem = new ItemInstance();

        foreach (DataLogEntry item in DataLogManager.consumablesList) {
            if (item.status != DataLogStatus.APPEARED && !DataLogManager.allConsumables[item.refID].excludeFromShops)
                items.Add(DataLogManager.allConsumables[item.refID]);
        }
        // When fewer than three candidates remain, the data log is set up again; it is saved first,
        // so the reload keeps the crystals already spent. The pick below still draws from the list
        // gathered before that call.
        if (items.Count < 3) {
            DataLogManager.SaveDataLog();
            DataLogManager.SetupDataLog();
        }

        // The int overload of Random.Range excludes its upper bound: with 5 candidates it yields
        // an index from 0 to 4.
        randomItem.itemData = items[UnityEngine.Random.Range(0, items.Count)];
        randomItem.amount = 1;
        randomItem.currentCharges = randomItem.itemData.maxCharges;
        randomItem.turnsTilCharge = 0;

        return randomItem;
    }

    /// <summary>
    /// Returns element 0 of the list that lootTable.GetItems() produces, so the item offered is
    /// whatever GetItems places first.
    /// </summary>
    ItemInstance GetRandomItemFromList(LootTable lootTable) {
        List<ItemInstance> items = lootTable.GetItems();

        return items[0];
    }

    /// <summary>
    /// Sets the event-shop flag and writes each of the active event's collectable sprite names onto
    /// gekkoEventItems at the same index, then runs the normal setup. gekkoEventItems needs at
    /// least as many entries as that event's collectablList, or the index goes out of range.
    /// </summary>
    public void SetupShop2(bool _isCrystalShop, bool _isGekkoEventShop){
        isGekkoEventShop = _isGekkoEventShop;
        for (int i = 0; i < eventInformation.Count; i++) {
            if(eventInformation[i].refID == SceneLoader.gekkoEventOn){
                for (int j = 0; j < eventInformation[i].collectablList.Count;j++){
                    gekkoEventItems[j].SetSprite(eventInformation[i].collectablList[j].itemData.spriteName);
                }

                break;
            }
        }

        SetupShop(_isCrystalShop);
    }

    /// <summary>
    /// Fills empty slots only for the crystal and event shops; the scrap shop does no rolling here.
    /// It then updates the claim state for the active event and ends with the parameterless
    /// SetupShop, which refreshes the UI.
    /// </summary>
    public void SetupShop(bool iscrystalshop) {
        isCrystalShop = iscrystalshop;
        if (iscrystalshop) {

            if(normalItem == null || normalItem.amount == 0){
                if(isGekkoEventShop)
                    normalItem = GetGekkoEventShopItem();
                else
                    normalItem = GetNewRandomCrystalShopItem();

                // Rerolls while the normal item matches the mystery item's refID, but only while
                // more than two consumables are discovered. With two or fewer, a duplicate pair is
                // accepted and the loop ends.
                if(mysteryItem != null && mysteryItem.amount > 0){
                    while(normalItem.itemData.refID == mysteryItem.itemData.refID && DataLogManager.countDiscoveredConsumables() > 2 ) {
                        if(isGekkoEventShop)
                            normalItem = GetGekkoEventShopItem();
                        else
                            normalItem = GetNewRandomCrystalShopItem();
                    }
                }
            }

            // The inner loop repeats until a non-null item comes back. The outer loop rerolls
            // while the mystery item shares the normal item's refID, with the same more-than-two
            // guard. During the valentine event the mystery slot draws from valentineLootTable,
            // and that check comes before the event-shop check.
            if(mysteryItem == null || mysteryItem.amount == 0){
                do {
                    do {
                        if (SceneLoader.currentSpecialEvent == "vday")
                            mysteryItem = GetRandomItemFromList(valentineLootTable);
                        else if(isGekkoEventShop)
                            mysteryItem = GetGekkoEventShopItem();
                        else
                            mysteryItem = GetNewRandomCrystalShopItem();
                    } while (mysteryItem == null);
                } while (mysteryItem.itemData.refID == normalItem.itemData.refID && DataLogManager.countDiscoveredConsumables() > 2);
            }
        }

        // For the event shop, a PlayerPrefs value of 1 under the event refID plus "_claimed" swaps
        // the claim button for the claimed label; this method never turns the button back on.
        if(isGekkoEventShop){
            for (int i = 0; i < eventInformation.Count; i++) {
                Debug.Log(SceneLoader.gekkoEventOn);
                if(eventInformation[i].refID == SceneLoader.gekkoEventOn){
                    string refID = eventInformation[i].refID;
                    if(PlayerPrefs.GetInt(refID + "_claimed") == 1){
                        claimButton.SetActive(false);
                        rewardClaimedLabel.SetActive(true);
                    }
                    break;
                }
            }
        }

            
        SetupShop();
    }
    /// <summary>
    /// Pushes the current slot contents into the UI. It shows or hides each item widget and
    /// switches the fixed-item layout. It then prices everything through RefreshValues, toggles the
    /// sold-out marker and sets the localized subtitle. The sale label appears only in the crystal
    /// shop that is not the event shop.
    /// </summary>
    public void SetupShop() {

        if (isCrystalShop && !isGekkoEventShop) {
            saleLabel.SetActive(true);
        }else{
            saleLabel.SetActive(false);
        }        

        if (normalItem != null) {
            normalItemUI.gameObject.SetActive(true);
            normalItemUI.UpdateItem(normalItem, false, false, false);
        } else {
            // An empty slot's widget is hidden. In the crystal shop a replacement is drawn here,
            // but its widget stays hidden for this call. RefreshValues below still prices it and
            // re-enables its buy button, and the widget itself appears on the next SetupShop.
            normalItemUI.gameObject.SetActive(false);
            if (isCrystalShop) {
                if (isGekkoEventShop)
                    normalItem = GetGekkoEventShopItem();
                else
                    normalItem = GetNewRandomCrystalShopItem();
            }
        }

        if (mysteryItem != null) {
            mysteryItemUI.gameObject.SetActive(true);
            mysteryItemUI.UpdateItem(mysteryItem, false, false, false);

            // During the valentine event in the crystal shop, the mystery slot background gets a
            // fixed tint.
            if(SceneLoader.currentSpecialEvent == "vday" && isCrystalShop)
                mysteryItemUI.background.color = new Color32(255, 94, 172, 255);
        }else {
            mysteryItemUI.gameObject.SetActive(false);
            if (isCrystalShop) {
                if (isGekkoEventShop)
                    mysteryItem = GetGekkoEventShopItem();
                else
                    mysteryItem = GetNewRandomCrystalShopItem();
            }        
        }

        if (fixedItem.itemData != null) {
            fixedItemUI.gameObject.SetActive(true);
            fixedItemUI.UpdateItem(fixedItem, false, false, false);

            // layouts[0] is shown while the fixed item is locked and layouts[1] once it is
            // unlocked; switching needs at least two entries.
            if (!unlockFixedItem) {
                if (layouts.Count > 1) {

                    layouts[0].SetActive(true);
                    layouts[1].SetActive(false);
                }
            } else {
                 if (layouts.Count > 1) {

                    layouts[1].SetActive(true);
                    layouts[0].SetActive(false);
                }
                // Unlocking also resets the sprite color to white, shows the charge text and
                // enables the collider so the widget can be selected.
                fixedItemUI.sprite.color = Color.white;
                fixedItemUI.chargeText.renderer.enabled = true;
                fixedItemUI.collider.enabled = true;
            }
        }

        RefreshValues();

        // The fixed item does not count toward sold out. The crystal shop refills null slots
        // above, so both slots can be null here only in the scrap shop.
        if(normalItem == null && mysteryItem == null){
            soldOut.SetActive(true);
        } else {
            soldOut.SetActive(false);
        }

        if (SceneLoader.currentSpecialEvent == "vday" && isCrystalShop) {
            subtitleLabel.text = Localization.Localize("shop_subtitle_vday");
        } else if (subtitleLabel != null) {
            subtitleLabel.text = Localization.Localize("shop_subtitle");
        }
    }

    /// <summary>
    /// Set while a purchase or claim collect effect plays. It stays true only on the meta-inventory
    /// path, because the inventory path clears it right away. ShowShop refuses to open the crystal
    /// shop while it is set, and OnFXFinished clears it.
    /// </summary>
    bool showingAnimation = false;
    /// <summary>
    /// Opens the window and disables what cannot be bought. The guard parses as activeSelf ||
    /// (isCrystalShop &amp;&amp; showingAnimation): an open window always returns early, and a
    /// hidden crystal shop waits for its effect to finish. Affordability compares the costs cached
    /// by RefreshValues with GekkoCredits, Crystal or scrap.
    /// </summary>
    public void ShowShop() {
        
        if (shopWindow.activeSelf || isCrystalShop && showingAnimation)
            return;

        // Opening clears lockTurn, as CloseShopWindow does; HideShopWindow sets it instead.
        hero.turnHandler.lockTurn = false;

        shopWindow.SetActive(true);
        isOpen = true;

        bool normalItemNotAffordable = false;
        bool mysteryItemNotAffordable = false;
        bool fixedItemNotAffordable = false;
        // One color is shared by every button: its RGB marks the currency and its alpha is
        // rewritten for each button, 0.3 when disabled and 1 when enabled. Each button's block
        // therefore has to set the alpha before applying the color.
        Color notAffordableColor = new Color();

        if (isCrystalShop) {

            ShopTitleScrap.SetActive(false);
            ShopTitleCrystal.SetActive(true);

            if(isGekkoEventShop){
                notAffordableColor = new Color32(142, 177, 254, 255);
                currencyIconNormal.spriteName = "CurrencyGekkos";
                currencyIconNormal.MakePixelPerfect();
                currencyIconNormal.transform.localScale = new Vector3(22, 25, 1);
                currencyIconMystery.spriteName = "CurrencyGekkos";
                currencyIconMystery.MakePixelPerfect();
                currencyIconMystery.transform.localScale = new Vector3(22, 25, 1);

                normalItemNotAffordable = normalItem != null && normalItemCost > hero.GekkoCredits;
                mysteryItemNotAffordable = mysteryItem != null && mysteryItemCost > hero.GekkoCredits;
            } else {
                notAffordableColor = new Color(0.7098039f, 1f, 0.7725490f, 1f);
                currencyIconNormal.spriteName = "resources_crystal_icon";
                currencyIconMystery.spriteName = "resources_crystal_icon";
                if (currencyIconFixed != null) currencyIconFixed.spriteName = "resources_crystal_icon";

                normalItemNotAffordable = normalItem != null && normalItemCost > hero.Crystal;
                mysteryItemNotAffordable = mysteryItem != null && mysteryItemCost > hero.Crystal;
                // While locked, the fixed item counts as unaffordable whatever the balance. This
                // is evaluated only in the crystal shop that is not the event shop; in the other
                // shops it stays false and the button is enabled.
                fixedItemNotAffordable = fixedItem.itemData != null && (fixedItemCost > hero.Crystal || !unlockFixedItem);
            }
        } else {
            ShopTitleScrap.SetActive(true);
            ShopTitleCrystal.SetActive(false);
            notAffordableColor = new Color(1, 0.7372549f, 0.4392157f, 1f);
            currencyIconNormal.spriteName = "resources_scrap_icon";
            currencyIconMystery.spriteName = "resources_scrap_icon";
            normalItemNotAffordable = normalItem != null && normalItemCost > hero.scrap;
            mysteryItemNotAffordable = mysteryItem != null && mysteryItemCost > hero.scrap;
        }

        if (normalItemNotAffordable) {
            notAffordableColor.a = 0.3f;
            normalItemButton.GetComponent<UIButton>().isEnabled = false;
        } else {
            notAffordableColor.a = 1f;
            normalItemButton.GetComponent<UIButton>().isEnabled = true;
        }
        // The icon stays white and takes only the alpha; the amount label takes the full currency
        // color.
        normalItemButton.transform.FindChild("icon").GetComponent<UISprite>().color = new Color(1, 1, 1, notAffordableColor.a);
        normalItemButton.transform.FindChild("amount_label").GetComponent<UILabel>().color = notAffordableColor;

        if (mysteryItemNotAffordable) {
            notAffordableColor.a = 0.3f;
            mysteryItemButton.GetComponent<UIButton>().isEnabled = false;
        } else {
            notAffordableColor.a = 1f;
            mysteryItemButton.GetComponent<UIButton>().isEnabled = true;
        }
        mysteryItemButton.transform.FindChild("icon").GetComponent<UISprite>().color = new Color(1, 1, 1, notAffordableColor.a);
        mysteryItemButton.transform.FindChild("amount_label").GetComponent<UILabel>().color = notAffordableColor;

        // fixedItemButton is optional. The Unity object test skips this block when it is
        // unassigned.
        if (fixedItemButton) {
            if (fixedItemNotAffordable) {
                notAffordableColor.a = 0.3f;
                fixedItemButton.GetComponent<UIButton>().isEnabled = false;
            } else {
                notAffordableColor.a = 1f;
                fixedItemButton.GetComponent<UIButton>().isEnabled = true;
            }
            fixedItemButton.transform.FindChild("icon").GetComponent<UISprite>().color = new Color(1, 1, 1, notAffordableColor.a);
            fixedItemButton.transform.FindChild("amount_label").GetComponent<UILabel>().color = notAffordableColor;
        }

        if(isGekkoEventShop){
            // The restock button is enabled from 2 GekkoCredits upward, the same threshold
            // RestockItems checks.
            if(hero.GekkoCredits < 2) {
                    restockButton.GetComponent<UIButton>().isEnabled = false;
                    notAffordableColor.a = 0.3f;
            } else {
                notAffordableColor.a = 1;
                restockButton.GetComponent<UIButton>().isEnabled = true;
            }
                    

            restockButton.transform.FindChild("icon").GetComponent<UISprite>().color = new Color(1, 1, 1, notAffordableColor.a);
            restockButton.transform.FindChild("amount_label").GetComponent<UILabel>().color = notAffordableColor;

            // The claim button follows allGekkoCollectablesFound as computed by the last
            // RefreshValues.
            if(allGekkoCollectablesFound){
                claimButton.GetComponent<UIButton>().isEnabled = true;
                notAffordableColor.a = 1;
            } else {
                claimButton.GetComponent<UIButton>().isEnabled = false;
                notAffordableColor.a = 0.3f;
            }

            claimButton.transform.FindChild("amount_label").GetComponent<UILabel>().color = notAffordableColor;
        }
    }

    /// <summary>
    /// Finds the hero by tag. The meta-game data is looked up only when hero.HUBMap is set.
    /// </summary>
    public void Start(){
        hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

        if(hero.HUBMap)
            metaGameData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
    }

	/// <summary>
	/// Each frame, if an item is selected and the pointer is over neither that item nor the info
	/// window, this hides the window and unselects the item.
	/// </summary>
	void Update () {
        if (currentItem != null && !currentItem.IsOver && !itemInfoWindow.isOver) {
                itemInfoWindow.gameObject.SetActive(false);
                currentItem.UnselectItem();
            }
	}

    /// <summary>
    /// Re-finds the hero, computes each slot's price and label, and shows or hides the buy buttons.
    /// It then retints the active event's collectables and recomputes allGekkoCollectablesFound.
    /// </summary>
    public void RefreshValues() {

        hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

        if (normalItem != null) {
            
            normalItemButton.SetActive(true);
            if (isCrystalShop) {
                // The crystal price grows with the rarity that DataLogManager.FindRarity derives
                // from baseItemValue: (rarity + 1) * 2, so rarity 2 gives 6.
                normalItemCost = (DataLogManager.FindRarity(normalItem.itemData.baseItemValue) + 1) * 2;
            } else {
                // The scrap price is half the base value with integer division, so 45 gives 22.
                // The hacker ability subtracts 75 percent rounded up: 22 - ceil(16.5) = 22 - 17 =
                // 5.
                normalItemCost = normalItem.itemData.baseItemValue / 2;
                if (hero.classData.hackerAbility) {
                    normalItemCost -= Mathf.CeilToInt(normalItemCost * 0.75f);
                }
            }
            normalItemValue.text = normalItemCost.ToString();
        } else {
            normalItemButton.SetActive(false);
        }

        if (mysteryItem != null) {
            mysteryItemButton.SetActive(true);
            if (isCrystalShop) {
                // Mystery pricing is (rarity + 1) * 2 in the event shop, rarity * 10 during the
                // valentine event and rarity * 2 otherwise. For rarity 3 that gives 8, 30 and 6.
                if(SceneLoader.gekkoEventOn != "no" && isGekkoEventShop){
                    mysteryItemCost = (DataLogManager.FindRarity(mysteryItem.itemData.baseItemValue) + 1) * 2;
                } else if (SceneLoader.currentSpecialEvent == "vday") {
                    mysteryItemCost = DataLogManager.FindRarity(mysteryItem.itemData.baseItemValue) * 10;
                } else {
                    mysteryItemCost = DataLogManager.FindRarity(mysteryItem.itemData.baseItemValue) * 2;
                }
            } else {
                mysteryItemCost = mysteryItem.itemData.baseItemValue / 2;
                if (hero.classData.hackerAbility) {
                    mysteryItemCost -= Mathf.CeilToInt(mysteryItemCost * 0.75f);
                }
            }
            mysteryItemValue.text = mysteryItemCost.ToString();
        } else {
            mysteryItemButton.SetActive(false);
        }

        if (fixedItemButton) {
            if (fixedItem.itemData != null) {
                fixedItemButton.SetActive(true);
                // The fixed item costs a constant 20 in the shop's currency.
                fixedItemCost = 20;
                fixedItemValue.text = fixedItemCost.ToString();
            } else {
                fixedItemButton.SetActive(false);
            }
        }

        // For the active event, each collectable is tinted black while undiscovered and white once
        // discovered.
        for (int i = 0; i < eventInformation.Count; i++) {
            if(eventInformation[i].refID == SceneLoader.gekkoEventOn){
                for (int j = 0; j < eventInformation[i].collectablList.Count;j++){
                    if(!DataLogManager.ItemDiscovered(eventInformation[i].collectablList[j].itemData.refID)){
                        gekkoEventItems[j].color = Color.black;
                    } else {
                        gekkoEventItems[j].color = Color.white;
                    }
                }
                    
                // The flag ends false at the first undiscovered collectable and true when every
                // one is discovered. With no matching event or an empty list it keeps its previous
                // value.
                for (int j = 0; j < eventInformation[i].collectablList.Count;j++){
                    if(!DataLogManager.ItemDiscovered(eventInformation[i].collectablList[j].itemData.refID)){
                        allGekkoCollectablesFound = false;
                        break;
                    } else {
                        allGekkoCollectablesFound = true;
                    }
                }

            }
        }

    }

    /// <summary>
    /// Closes fully: hides the shop and info windows, clears isOpen and unlocks turns when the hero
    /// exists and is alive.
    /// </summary>
    public void CloseShopWindow() {
        shopWindow.SetActive(false);
        itemInfoWindow.gameObject.SetActive(false);
        isOpen = false;
        if (hero != null && !hero.isDead) {
            hero.turnHandler.lockTurn = false;
        }
    }

    /// <summary>
    /// Hides both windows but leaves isOpen true and locks turns, so the shop still counts as open
    /// while a purchase effect plays and ShowShop can reopen it later.
    /// </summary>
    public void HideShopWindow() {
        shopWindow.SetActive(false);
        itemInfoWindow.gameObject.SetActive(false);
        isOpen = true;
        if (hero != null && !hero.isDead) {
            hero.turnHandler.lockTurn = true;
        }
    }

    /// <summary>
    /// Keeps a single selection: the previous item is unselected, then the info window is shown and
    /// sent the new item's stack by message. The message is ignored when nothing on the window
    /// receives it.
    /// </summary>
    public void SelectItem(UIInventoryItem item) {
        if (currentItem != null) {
            currentItem.UnselectItem();
        }
        currentItem = item;
        itemInfoWindow.transform.gameObject.SetActive(true);
        itemInfoWindow.SendMessage("SetSelectedItem", item.itemStack, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Grants the active event's reward once all its collectables are found. It returns early when
    /// the claim flag is already 1 or no matching event supplies a reward. It then places the item
    /// as a purchase would, updates and hides the shop, saves, and only then writes the claim flag.
    /// </summary>
    public void ClaimReward() {
        string currentRefID = string.Empty;

        ItemInstance rewardItem = null;

        if(isGekkoEventShop && allGekkoCollectablesFound){
            for (int i = 0; i < eventInformation.Count; i++) {
                if(eventInformation[i].refID == SceneLoader.gekkoEventOn){
                    currentRefID = eventInformation[i].refID;
                    if(PlayerPrefs.GetInt(currentRefID + "_claimed") == 1){
                        return;
                    }
                    rewardItem = eventInformation[i].rewardItem;
                    break;
                }
            }

            if(rewardItem == null){
                return;
            }

            bool goingToMetaGameData = false;
            int itemGraphicID = 0;
            // An existing inventory stack does not count as room here, so a full inventory always
            // sends the reward to the meta inventory.
            if (hero.inventory.Count < hero.maximumInventoryCapacity) {  
                itemGraphicID = hero.AddToInventory(rewardItem);
            } else {
                goingToMetaGameData = true;
                // A stackable item already in the meta inventory is merged by adding the amount.
                // Otherwise a new ItemInstance with the same data, amount and charge fields is
                // inserted at the front.
                if (metaGameData.metaInventory.Find(it => it.itemData.refID == rewardItem.itemData.refID) != null && rewardItem.itemData.canBeStacked) {
                    metaGameData.metaInventory.Find(it => rewardItem.itemData.refID == it.itemData.refID).amount += rewardItem.amount;
                } else {
                    ItemInstance newItem = new ItemInstance();
                    newItem.itemData = rewardItem.itemData;
                    newItem.amount = rewardItem.amount;
                    newItem.currentCharges = rewardItem.currentCharges;
                    newItem.turnsTilCharge = rewardItem.turnsTilCharge;
                    metaGameData.metaInventory.Insert(0, newItem);
                }
            }

            // A known item plays a collect effect; an unknown one is only recorded in the data
            // log, with no effect. On the meta-inventory path showingAnimation stays true until
            // OnFXFinished; the inventory path clears it at once.
            if (DataLogManager.ItemDiscovered(rewardItem.itemData.refID)) {
                
                GameObject tileMapObject = GameObject.Find("Map(Clone)/Tile(Clone)/Survival Kit Access(Clone)");

                showingAnimation = true;
                if (goingToMetaGameData) {
                    GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectMetaItemFromScreenPos(gameObject, true, rewardItem.itemData.spriteName, gameObject, tileMapObject, rewardItem.itemData.refID);
                } else {
                    GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, normalItemUI.gameObject);
                    showingAnimation = false;
                }
            } else {
                // Pets are recorded through the consumable log, like potions and throwables. Item
                // types not listed are not recorded.
                switch (rewardItem.itemData.itemType) {
                    case ItemType.Potion:
                    case ItemType.Throwable:
                        DataLogManager.DiscoverConsumable(rewardItem.itemData.refID);
                        break;
                    case ItemType.Armor:
                        DataLogManager.DiscoverArmor(rewardItem.itemData.refID);
                        break;
                    case ItemType.Weapon:
                        DataLogManager.DiscoverWeapon(rewardItem.itemData.refID);
                        break;
                    case ItemType.Gun:
                        DataLogManager.DiscoverGun(rewardItem.itemData.refID);
                        break;
                    case ItemType.Pet:
                        DataLogManager.DiscoverConsumable(rewardItem.itemData.refID);
                        break;
                }
            }

            SetupShop(isCrystalShop);
            
            HideShopWindow();
            
            GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnHeroChanged();
            GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
            GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
            
            // The claim flag is written after the hero and global data are saved, and
            // PlayerPrefs.Save writes it out at once.
            PlayerPrefs.SetInt(currentRefID + "_claimed",1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Buys the normal slot. The crystal branch pays in GekkoCredits or Crystal, sends the item to
    /// the inventory or the meta inventory, hides the window and locks turns. The scrap branch adds
    /// straight to the inventory, drops the item when that fails, and closes the window fully. Both
    /// branches then notify the hero and save hero and global data, including when the balance was
    /// too low.
    /// </summary>
    public void BuyNormalItem() {
        if (isCrystalShop) {
            
            int currentCreditBalance = 0;
            if(isGekkoEventShop)
                currentCreditBalance = hero.GekkoCredits;
            else
                currentCreditBalance = hero.Crystal;
            
            if (normalItem != null && currentCreditBalance >= normalItemCost) {
                if(isGekkoEventShop)
                    hero.GekkoCredits -= normalItemCost;
                else
                    hero.Crystal -= normalItemCost;

                bool hasStackableItem = false;
                if (normalItem.itemData.canBeStacked) {
                    foreach (ItemInstance item in hero.inventory) {
                        // A same-item inventory stack holding fewer than 5 counts as room, so a
                        // stackable item can still go to a full inventory.
                        if (item.itemData.refID == normalItem.itemData.refID && item.amount < 5) {
                            hasStackableItem = true;
                            break;
                        }
                    }
                }

                bool goingToMetaGameData = false;

                int itemGraphicID = 0;
                if (hero.inventory.Count < hero.maximumInventoryCapacity || hasStackableItem) {
                    itemGraphicID = hero.AddToInventory(normalItem);
                } else {
                    goingToMetaGameData = true;
                    // The lookup runs twice, first to test for an existing meta stack and then to
                    // add to it. Both use the same refID match, so they find the same entry.
                    if (metaGameData.metaInventory.Find(it => it.itemData.refID == normalItem.itemData.refID) != null && normalItem.itemData.canBeStacked) {
                        metaGameData.metaInventory.Find(it => normalItem.itemData.refID == it.itemData.refID).amount += normalItem.amount;
                    } else {
                        ItemInstance newItem = new ItemInstance();
                        newItem.itemData = normalItem.itemData;
                        newItem.amount = normalItem.amount;
                        newItem.currentCharges = normalItem.currentCharges;
                        newItem.turnsTilCharge = normalItem.turnsTilCharge;
                        metaGameData.metaInventory.Insert(0, newItem);
                    }
                }

                // A known item plays a collect effect; an unknown one is only recorded in the data
                // log. The meta-inventory effect leaves showingAnimation set for OnFXFinished to
                // clear.
                if (DataLogManager.ItemDiscovered(normalItem.itemData.refID)) {
                    GameObject tileMapObject = GameObject.Find("Map(Clone)/Tile(Clone)/Survival Kit Access(Clone)");

                    showingAnimation = true;
                    if (goingToMetaGameData) {
                       GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectMetaItemFromScreenPos(gameObject, true, normalItem.itemData.spriteName, gameObject, tileMapObject, normalItem.itemData.refID);
                    } else {
                       GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, normalItemUI.gameObject);
                       showingAnimation = false;
                    }
                } else {
                    switch (normalItem.itemData.itemType) {
                        case ItemType.Potion:
                        case ItemType.Throwable:
                            DataLogManager.DiscoverConsumable(normalItem.itemData.refID);
                            break;
                        case ItemType.Armor:
                            DataLogManager.DiscoverArmor(normalItem.itemData.refID);
                            break;
                        case ItemType.Weapon:
                            DataLogManager.DiscoverWeapon(normalItem.itemData.refID);
                            break;
                        case ItemType.Gun:
                            DataLogManager.DiscoverGun(normalItem.itemData.refID);
                            break;
                        case ItemType.Pet:
                            DataLogManager.DiscoverConsumable(normalItem.itemData.refID);
                            break;
                    }
                }
                // Clearing the slot makes SetupShop(bool) roll a replacement at once in the
                // crystal shop.
                normalItem = null;
                SetupShop(isCrystalShop);
                HideShopWindow();
            } else if (!isGekkoEventShop) {
                ShowIAPShop();
            }
            // Runs whether or not the purchase went through, and again at the end of the method.
            hero.turnHandler.lockTurn = true;
        } else {
            if (normalItem != null && hero.Scrap >= normalItemCost) {
                hero.Scrap -= normalItemCost;
                // Read before AddToInventory and the discovery calls, so the branches below act on
                // the state from before the purchase.
                bool discovered = DataLogManager.ItemDiscovered(normalItem.itemData.refID);
                int itemGraphicID;
                if (discovered) {
                    itemGraphicID = hero.AddToInventory(normalItem);
                } else {
                    // An undiscovered item is added with the extra flag set and is then recorded
                    // in the data log by type.
                    itemGraphicID = hero.AddToInventory(normalItem, true);
                    switch (normalItem.itemData.itemType) {
                        case ItemType.Potion:
                        case ItemType.Throwable:
                            DataLogManager.DiscoverConsumable(normalItem.itemData.refID);
                            break;
                        case ItemType.Armor:
                            DataLogManager.DiscoverArmor(normalItem.itemData.refID);
                            break;
                        case ItemType.Weapon:
                            DataLogManager.DiscoverWeapon(normalItem.itemData.refID);
                            break;
                        case ItemType.Gun:
                            DataLogManager.DiscoverGun(normalItem.itemData.refID);
                            break;
                        case ItemType.Pet:
                            DataLogManager.DiscoverConsumable(normalItem.itemData.refID);
                            break;
                    }
                }
                // AddToInventory returning -1 means the item was not placed, so it is dropped
                // instead. Otherwise only a known item gets the collect effect, and a new one just
                // refreshes the hero.
                if (itemGraphicID == -1) {
                    hero.DropItem(normalItem);
                } else if (discovered) {
                    GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, normalItemUI.gameObject);
                } else {
                    hero.OnHeroChanged();
                }
                // SetupShop(bool) does not refill in the scrap shop, so this slot stays empty and
                // RefreshValues hides its button.
                normalItem = null;
                SetupShop(isCrystalShop);
                mysteryItemButton.transform.parent.GetComponent<TweenPosition>().enabled = true;
                CloseShopWindow();
            } else if (!isGekkoEventShop) {
                ShowIAPShop();
            }
        }
        hero.turnHandler.lockTurn = true;
        GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnHeroChanged();
        GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
        GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
    	
    }

    void ShowIAPShop() {
    }

    /// <summary>
    /// Runs when a collect effect ends. It clears showingAnimation so ShowShop's guard passes,
    /// reopens the shop and refreshes the hero.
    /// </summary>
    public void OnFXFinished() {
        showingAnimation = false;
        ShowShop();
        hero.OnHeroChanged();
    }

    /// <summary>
    /// Static route to the live panel for effect callbacks. The argument is ignored, and nothing
    /// happens when no panel has run Awake.
    /// </summary>
    public static void OnFXFinished(bool finished) {
        if (instance != null) {
            instance.OnFXFinished();
        }
    }

    /// <summary>
    /// Follows the same flow as BuyNormalItem for the mystery slot, with two differences. This
    /// method never sets lockTurn itself; HideShopWindow or CloseShopWindow sets it on a successful
    /// purchase. In the scrap branch, the tween is enabled on the normal button's parent.
    /// </summary>
    public void BuyMysteryItem() {
        if (isCrystalShop) {

            int currentCreditBalance = 0;
            if(isGekkoEventShop)
                currentCreditBalance = hero.GekkoCredits;
            else
                currentCreditBalance = hero.Crystal;

            if (mysteryItem != null && currentCreditBalance >= mysteryItemCost) {
                if(isGekkoEventShop)
                    hero.GekkoCredits -= mysteryItemCost;
                else
                    hero.Crystal -= mysteryItemCost;

                // A same-item inventory stack holding fewer than 5 counts as room, so a stackable
                // item can still go to a full inventory.
                bool hasStackableItem = false;
                if (mysteryItem.itemData.canBeStacked) {
                    foreach (ItemInstance item in hero.inventory) {
                        if (item.itemData.refID == mysteryItem.itemData.refID && item.amount < 5) {
                            hasStackableItem = true;
                            break;
                        }
                    }
                }

                bool goingToMetaGameData = false;
                int itemGraphicID = 0;
                if (hero.inventory.Count < hero.maximumInventoryCapacity || hasStackableItem) {
                    itemGraphicID = hero.AddToInventory(mysteryItem);
                } else {
                    goingToMetaGameData = true;
                    if (metaGameData.metaInventory.Find(it => it.itemData.refID == mysteryItem.itemData.refID) != null && mysteryItem.itemData.canBeStacked) {
                        metaGameData.metaInventory.Find(it => mysteryItem.itemData.refID == it.itemData.refID).amount += mysteryItem.amount;
                    } else {
                        ItemInstance newItem = new ItemInstance();
                        newItem.itemData = mysteryItem.itemData;
                        newItem.amount = mysteryItem.amount;
                        newItem.currentCharges = mysteryItem.currentCharges;
                        newItem.turnsTilCharge = mysteryItem.turnsTilCharge;
                        metaGameData.metaInventory.Insert(0, newItem);
                    }
                }

                // A known item plays a collect effect; an unknown one is only recorded in the data
                // log. On the meta-inventory path showingAnimation stays set for OnFXFinished to
                // clear.
                if (DataLogManager.ItemDiscovered(mysteryItem.itemData.refID)) {
                    GameObject tilemapObject = GameObject.Find("Map(Clone)/Tile(Clone)/Survival Kit Access(Clone)");
                    showingAnimation = true;
                    if (goingToMetaGameData) {
                        GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectMetaItemFromScreenPos(gameObject, true, mysteryItem.itemData.spriteName, gameObject, tilemapObject, mysteryItem.itemData.refID);
                    } else {
                        GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, mysteryItemUI.gameObject);
                       showingAnimation = false;
                    }
                } else {
                    switch (mysteryItem.itemData.itemType) {
                        case ItemType.Potion:
                        case ItemType.Throwable:
                            DataLogManager.DiscoverConsumable(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Armor:
                            DataLogManager.DiscoverArmor(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Weapon:
                            DataLogManager.DiscoverWeapon(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Gun:
                            DataLogManager.DiscoverGun(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Pet:
                            DataLogManager.DiscoverConsumable(mysteryItem.itemData.refID);
                            break;
                    }
                }
                mysteryItem = null;
                SetupShop(isCrystalShop);
                HideShopWindow();
            } else if (!isGekkoEventShop) {
                ShowIAPShop();
            }
        } else {
            if (mysteryItem != null && hero.Scrap >= mysteryItemCost) {
                hero.Scrap -= mysteryItemCost;
                // Read before AddToInventory and the discovery calls, so the branches below act on
                // the state from before the purchase.
                bool discovered = DataLogManager.ItemDiscovered(mysteryItem.itemData.refID);
                int itemGraphicID;
                if (discovered) {
                    itemGraphicID = hero.AddToInventory(mysteryItem);
                } else {
                    itemGraphicID = hero.AddToInventory(mysteryItem, true);
                    switch (mysteryItem.itemData.itemType) {
                        case ItemType.Potion:
                        case ItemType.Throwable:
                            DataLogManager.DiscoverConsumable(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Armor:
                            DataLogManager.DiscoverArmor(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Weapon:
                            DataLogManager.DiscoverWeapon(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Gun:
                            DataLogManager.DiscoverGun(mysteryItem.itemData.refID);
                            break;
                        case ItemType.Pet:
                            DataLogManager.DiscoverConsumable(mysteryItem.itemData.refID);
                            break;
                    }
                }
                // AddToInventory returning -1 means the item was not placed, so it is dropped
                // instead. Otherwise only a known item gets the collect effect.
                if (itemGraphicID == -1) {
                    hero.DropItem(mysteryItem);
                } else if (discovered) {
                    GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, mysteryItemUI.gameObject);
                } else {
                    hero.OnHeroChanged();
                }

                mysteryItem = null;
                SetupShop(isCrystalShop);
                normalItemButton.transform.parent.GetComponent<TweenPosition>().enabled = true;
                CloseShopWindow();
            } else if (!isGekkoEventShop) {
                ShowIAPShop();
            }
        }
        GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnHeroChanged();
        GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
        GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Buys the fixed item at fixedItemCost, in GekkoCredits for the event shop and Crystal
    /// otherwise. The slot is not cleared afterwards, the collect effect plays whatever the
    /// discovery state and no discovery is recorded. The window state is left unchanged, and saving
    /// happens only when the purchase goes through.
    /// </summary>
    void BuyFixedItem() {
        
        int currentCreditBalance = 0;
        if(isGekkoEventShop)
            currentCreditBalance = hero.GekkoCredits;
        else
            currentCreditBalance = hero.Crystal;
        
        if (fixedItem.itemData != null && currentCreditBalance >= fixedItemCost) {
            
            if (isGekkoEventShop)
                hero.GekkoCredits -= fixedItemCost;
            else
                hero.Crystal -= fixedItemCost;
            bool goingToMetaGameData = false;
            int itemGraphicID = 0;
            // An existing stack does not count as room here, so a full inventory always sends the
            // item to the meta inventory, where stackable items merge and others are inserted at
            // the front.
            if (hero.inventory.Count < hero.maximumInventoryCapacity) {
                itemGraphicID = hero.AddToInventory(fixedItem);
            } else {
                goingToMetaGameData = true;
                if (metaGameData.metaInventory.Find(it => it.itemData.refID == fixedItem.itemData.refID) != null && fixedItem.itemData.canBeStacked) {
                    metaGameData.metaInventory.Find(it => fixedItem.itemData.refID == it.itemData.refID).amount += fixedItem.amount;
                } else {
                    ItemInstance newItem = new ItemInstance();
                    newItem.itemData = fixedItem.itemData;
                    newItem.amount = fixedItem.amount;
                    newItem.currentCharges = fixedItem.currentCharges;
                    newItem.turnsTilCharge = fixedItem.turnsTilCharge;
                    metaGameData.metaInventory.Insert(0, newItem);
                }
            }

            GameObject tilemapObject = GameObject.Find("Map(Clone)/Tile(Clone)/Survival Kit Access(Clone)");
            showingAnimation = true;
            if (goingToMetaGameData) {
                GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectMetaItemFromScreenPos(gameObject, true, fixedItem.itemData.spriteName, gameObject, tilemapObject, fixedItem.itemData.refID);
            } else {
                GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromScreenPos(gameObject, itemGraphicID, true, fixedItemUI.gameObject);
               showingAnimation = false;
            }
            GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnHeroChanged();
            GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
            GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
        }
    }
}
