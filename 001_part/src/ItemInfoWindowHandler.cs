/*
 * Drives an item detail popup. SetSelectedItem clamps the window's local position and fills the
 * name, description, stats, rarity stars, amount and type icons from an ItemInstance. The
 * SetSelectedMetaItem overloads also set hubInventory and rewire the two buttons to TakeItem and
 * RecycleItemButtonPressed. The button handlers then move the shown item between the hero's
 * inventory and MetaGameData.metaInventory, equip it, drop it or recycle it for scrap, and most of
 * them save and call hero.OnInventoryChanged afterwards. Recycling goes through a yes/no question
 * whose answer comes back to RecycleItemYes, and most actions end in CloseWindow.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemInfoWindowHandler : MonoBehaviour {
	public Transform defaultParent;
	public bool adjustX;
	public bool adjustY;
	
	[HideInInspector]
	public ItemInstance item;
	public UILabel itemName, itemDescription, itemAmount;
	public UILabel button1, button2;
	public UILabel tooltipLabel;
	public UISprite itemTypeIcon;
	public UIItemHandler uiItemHandler;
	public GameObject starsPrefab;
	public GameObject DropButton;
	public GameObject UseButton;
	public HeroInstance hero;
	public UISprite damageTypeIcon;
	/// <summary>
	/// Both SetSelectedMetaItem overloads set this to true. TakeItem does nothing unless it is set,
	/// and UseItem skips its hub save when it is set.
	/// </summary>
	bool hubInventory; // Set when window opens, to support toggling back to previous window
	
	/// <summary>
	/// Holds the last hover state passed to OnHover, and CloseWindow resets it to false.
	/// </summary>
	public bool isOver;

	/// <summary>
	/// Bounds for the window's localPosition. SetSelectedItem applies them only on an axis whose
	/// adjustX or adjustY flag is set.
	/// </summary>
	public float minX = -800, maxX = 800, minY = -200, maxY = 200;
	
	// Use this for initialization
	void Start(){
		// SetSelectedItem repeats this lookup on every call, so the button handlers use the hero
		// found at selection time.
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	/// <summary>
	/// SetSelectedItem must run first. It resets the use button to UseItem and may relabel button1,
	/// so the button targets and labels are overwritten only after it returns.
	/// </summary>
	public void SetSelectedMetaItem(UIInventoryItem item){
		hubInventory = true;
		SetSelectedItem(item.itemStack);		
		UseButton.GetComponent<UIButtonMessage>().functionName = "TakeItem";
		DropButton.GetComponent<UIButtonMessage>().functionName = "RecycleItemButtonPressed";
		button2.text = Localization.instance.Get("survival_recycle");
		button1.text = Localization.instance.Get("survival_take");
	}

	/// <summary>
	/// Same as the UIInventoryItem overload, but it takes the ItemInstance directly.
	/// </summary>
	public void SetSelectedMetaItem(ItemInstance itemInstance){
		hubInventory = true;
		SetSelectedItem(itemInstance);		
		UseButton.GetComponent<UIButtonMessage>().functionName = "TakeItem";
		DropButton.GetComponent<UIButtonMessage>().functionName = "RecycleItemButtonPressed";
		button2.text = Localization.instance.Get("survival_recycle");
		button1.text = Localization.instance.Get("survival_take");
	}	

	/// <summary>
	/// Builds the confirmation text by replacing the [item] and [amount] tokens. The amount is 10%
	/// of baseItemValue rounded down, so a value of 255 gives 25 scrap. ShowQuestion is given this
	/// object and the name RecycleItemYes, which receives the answer.
	/// </summary>
	public void RecycleItemButtonPressed(){
		string msg = Localization.instance.Get("question_recycleitem");
		msg = msg.Replace("[item]",Localization.instance.Get(item.itemData.refID + "_name"));
		msg = msg.Replace("[amount]",Mathf.FloorToInt(item.itemData.baseItemValue * 0.1f).ToString());

		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(gameObject, "RecycleItemYes",msg);
	}

	/// <summary>
	/// Receives the answer to the recycle question. On yes it grants the same floored 10% scrap
	/// shown in the prompt and removes one unit. It then saves the meta inventory, the hero and the
	/// global data before notifying the UI. Either way the parent is sent ShowWindow and this
	/// window is deactivated directly, without going through CloseWindow.
	/// </summary>
	public void RecycleItemYes(bool clickedYes){
		if (clickedYes){
			hero.Scrap += Mathf.FloorToInt(item.itemData.baseItemValue * 0.1f);
			// Remove the item
			DestroyItemFromMetaInventory();
			GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>().SaveMetaInventory();
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
			GameObject spr = GameObject.Find("UIFXHandler");
			if (spr != null){
				// DontRequireReceiver means nothing fails if no component on UIFXHandler handles
				// CollectScrap.
				spr.SendMessage("CollectScrap", SendMessageOptions.DontRequireReceiver);
			}
			hero.OnInventoryChanged();
		}
		// Close prompt window
		this.transform.parent.transform.gameObject.SendMessage("ShowWindow", SendMessageOptions.DontRequireReceiver);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes one unit of the selected item from the meta inventory. A stackable item with amount
	/// above 1 is decremented in place, for example from 3 to 2. A single stackable item, or any
	/// non-stackable item, is removed from the list. Nothing is saved here, so the caller saves
	/// afterwards.
	/// </summary>
	public void DestroyItemFromMetaInventory(){
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		if (item.itemData.canBeStacked){
			if (item.amount > 1) {
				item.amount--;
			} else {
				metaData.metaInventory.Remove(item);
			}
		} else {
			metaData.metaInventory.Remove(item);
		}
	}
	
	/// <summary>
	/// Clamps the position, then fills the labels. An item with a non-empty refID gets localization
	/// keys. Otherwise the raw name and description fields are shown, or placeholder text where
	/// they are empty.
	/// </summary>
	public void SetSelectedItem(ItemInstance itemInstance){
		// adjust position
		if (adjustX){
		  // At most one bound applies per axis. With minX -800, an x of -950 becomes -800 and y
		  // and z are kept.
		  if (transform.localPosition.x < minX){
		  	transform.localPosition = new Vector3(minX,transform.localPosition.y,transform.localPosition.z);
		  } else {
		  if (transform.localPosition.x > maxX){
		  	transform.localPosition = new Vector3(maxX,transform.localPosition.y,transform.localPosition.z);
		  }}
		}
		if (adjustY){
		  if (transform.localPosition.y < minY){
		  	transform.localPosition = new Vector3(transform.localPosition.x,minY,transform.localPosition.z);		  	
		  } else {
		  if (transform.localPosition.y > maxY){
		  	transform.localPosition = new Vector3(transform.localPosition.x,maxY,transform.localPosition.z);		  	
		  }}
		}
		// Set up the window itself		
		item = itemInstance;
		if (item.itemData.refID != string.Empty) { 	
			// Unrevealed mysterious items use other keys. When unrevealedName is empty, the name
			// key comes from unrevealedNameKey; otherwise it is refID plus _unrevealedName.
			if (itemInstance.itemData.isMysterious && !itemInstance.itemData.IsRevealed){
				if (item.itemData.unrevealedName == string.Empty){
					itemName.GetComponent<UILocalize>().key = item.itemData.unrevealedNameKey + "_name";
				} else {
					itemName.GetComponent<UILocalize>().key = item.itemData.refID + "_unrevealedName";
				}
				// Localize is sent right after the key changes so the label text matches the new
				// key.
				itemName.SendMessage("Localize");
				itemDescription.GetComponent<UILocalize>().key = item.itemData.refID + "_unrevealedDesc";
			} else {
				itemName.GetComponent<UILocalize>().key = item.itemData.refID + "_name";
				itemName.SendMessage("Localize");
				itemDescription.GetComponent<UILocalize>().key = item.itemData.refID + "_desc";
			}
			itemDescription.SendMessage("Localize");
			// For weapons, armor and pets, a stats line plus a newline is inserted in front of the
			// already localized description. This is why Localize runs before the insert. An empty
			// weapon or armor stats line leaves the description unchanged.
			string statString = string.Empty;
			if (item.itemData.itemType == ItemType.Weapon){
				WeaponData weaponData = item.itemData as WeaponData;
				statString = weaponData.GetStatsLine();
				if (statString != string.Empty){
					statString += "\n";
					itemDescription.text = itemDescription.text.Insert(0,statString);
				}
			} else if (item.itemData.itemType == ItemType.Armor){
				ArmorData armorData = item.itemData as ArmorData;
				statString = armorData.GetStatsLine();
				if (statString != string.Empty){
					statString += "\n";
					itemDescription.text = itemDescription.text.Insert(0,statString);
				}
			} else if (item.itemData.itemType == ItemType.Pet){
				// Pet stats come from the enemy of the first effect, cast to SpawnEnemyEffect, so
				// a pet item needs that effect at index 0. Colons are stripped from the health
				// word, and the whole line is wrapped in a colour tag.
				string damageWord = ", " + Localization.instance.Get("petclonevat_damage") + " ";
				string healthWord = Localization.instance.Get("levelUp_healthWord") + " ";
				healthWord = healthWord.Replace(":",string.Empty);
				statString = "[8FB2FF]" 
					+ healthWord +
					((SpawnEnemyEffect)item.itemData.effects[0]).enemy.maxHealth.ToString()
					+ damageWord
					+ ((SpawnEnemyEffect)item.itemData.effects[0]).enemy.GetDamageRangeString() 
					+ "[-]";
				if (statString != string.Empty){
					statString += "\n";
					itemDescription.text = itemDescription.text.Insert(0,statString);
				}
			}
		} else {
			// Used when the item data has no refID.
			if (item.itemData.itemName == string.Empty) {
				itemName.text = "<Item name here>";
			} else {
				itemName.text = item.itemData.ItemName;
			}
			if (item.itemData.itemDescription == string.Empty){
				itemDescription.text = "<Item description here>";
			} else {
				itemDescription.text = item.itemData.Description;
			}
		}
		
		// Rarity is derived from baseItemValue by DataLogManager.FindRarity. Nothing fails if the
		// stars object lacks a SetRarityLevel handler.
		starsPrefab.SendMessage("SetRarityLevel", DataLogManager.FindRarity(item.itemData.baseItemValue),SendMessageOptions.DontRequireReceiver);
		itemAmount.text = "x" + item.amount.ToString();
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		

		// Reset on every selection, so callers that want other actions, such as the meta
		// overloads, must overwrite it after this call.
		UseButton.GetComponent<UIButtonMessage>().functionName = "UseItem";
		// Weapons show their damage type and armor shows its defense icon type. Other items hide
		// the icon and get the use label on button1.
		if (itemInstance.itemData.itemType == ItemType.Weapon){
			damageTypeIcon.gameObject.SetActive(true);
			SetDamageType(((WeaponData)(itemInstance.itemData)).damageType);
		} else if (itemInstance.itemData.itemType == ItemType.Armor){
			damageTypeIcon.gameObject.SetActive(true);
			SetDamageType(((ArmorData)(itemInstance.itemData)).defenseIconType);
		} else {
			damageTypeIcon.gameObject.SetActive(false);
			button1.text = Localization.instance.Get("itemwindow_use");
		}
		
		// Unknown item types fall to the default case, which shows the consumable icon with the
		// throwable tooltip text.
		if (itemTypeIcon != null){
			switch (item.itemData.itemType){
				case ItemType.Weapon:
					itemTypeIcon.spriteName = "SkillWeaponIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_weapon");
					break;
				case ItemType.Armor:
					itemTypeIcon.spriteName = "SkillHelmetIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_armor");
					break;
				case ItemType.Throwable:
					itemTypeIcon.spriteName = "ItemThrowableIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_throwable");
					break;
					
				case ItemType.Gun:
					itemTypeIcon.spriteName = "ItemGunIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_gun");
					break;
					
				case ItemType.Pet:
					itemTypeIcon.spriteName = "ItemCompanionIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_companion");
					break;
					
				default:
					itemTypeIcon.spriteName = "ItemConsumableIcon";
					tooltipLabel.text = Localization.instance.Get("inventory_throwable");
					break;
			}
		}
	}

	private void SetEquippedItem(ItemInstance itemInstance){
	}

	/// <summary>
	/// Maps a damage type to its sprite name. An unmapped type hides the icon and leaves the sprite
	/// name empty.
	/// </summary>
	private void SetDamageType(DamageType _damageType){
		string sprName = string.Empty;
		switch(_damageType){
			case DamageType.Blight:
				sprName = "DamageType_Blight";
				break;
			case DamageType.Blunt:
			    sprName = "DamageType_Blunt";
				break;
			case DamageType.Chemical:
			    sprName = "DamageType_Chemical";
				break;
			case DamageType.Cold:
			    sprName = "DamageType_Cold";
				break;
			case DamageType.Electric:
			    sprName = "DamageType_Electrical";
				break;
			case DamageType.Heat:
			    sprName = "DamageType_Heat";
				break;
			case DamageType.Sharp:
			    sprName = "DamageType_Sharp";
				break;
			default:
				damageTypeIcon.gameObject.SetActive(false);
				break;
		}
		damageTypeIcon.spriteName = sprName;
	}

	/// <summary>
	/// Moves the selected item from the meta inventory to the hero, and only when hubInventory is
	/// set. A weapon or armor is equipped via SelectedItem when the hero's slot amount is 0;
	/// otherwise it is added to the inventory if there is room. For other items with amount above
	/// 1, only one unit moves and the meta entry keeps the rest.
	/// </summary>
	private void TakeItem(){
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		if (hubInventory){
			if (item.itemData.itemType == ItemType.Weapon){
				Debug.Log("Weapon");
				// An amount of 0 marks an empty slot; UnEquipItem installs an ItemInstance with
				// amount 0.
				if (hero.weapon.amount == 0){
					hero.SelectedItem = item; // Automatically equips the selected weapon;
					metaData.metaInventory.Remove(item);
					CloseWindow();
				} else {
					if (hero.inventory.Count < hero.maximumInventoryCapacity){
						metaData.metaInventory.Remove(item);
						hero.inventory.Add(item);
						DataLogManager.DiscoverWeapon(item.itemData.refID);
						CloseWindow();				
					} else {
						GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0,170,0),false);
					}					
				}
			} else if (item.itemData.itemType == ItemType.Armor){
				if (hero.armor.amount == 0){
					hero.SelectedItem = item; // Automatically equips the selected armor;
					metaData.metaInventory.Remove(item);
					CloseWindow();
				} else {
					if (hero.inventory.Count < hero.maximumInventoryCapacity){
						metaData.metaInventory.Remove(item);
						hero.inventory.Add(item);
						DataLogManager.DiscoverArmor(item.itemData.refID);
						CloseWindow();				
					} else {
						GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0,170,0),false);
					}
					
					CloseWindow();
				}
			} else {
				// See if item is stackable/already carried before we check against inventory capacity
				bool alreadyCarried = false;
				// A stackable item the hero already carries gets past the capacity check below
				// even when the inventory is full.
				if (item.itemData.canBeStacked) {
					foreach (ItemInstance ins in hero.inventory){
						if (ins.itemData.refID == item.itemData.refID){
							alreadyCarried = true;
							break;
						}
					}
				}	
				
				// Test to see if space is available for item
				if (hero.inventory.Count < hero.maximumInventoryCapacity || (item.itemData.canBeStacked && alreadyCarried) ){
					// If more than one item, reduce herd by one unit
					if (item.amount > 1){
						// try to stack with similar, if it can do such...
						bool wasStacked = false;
						// A stack grows only while it holds fewer than 5. The first matching stack
						// gains one unit and the meta item loses one, so a meta stack of 3 and a
						// hero stack of 4 become 2 and 5.
						if (item.itemData.canBeStacked && alreadyCarried) {
							foreach (ItemInstance ins in hero.inventory){
								if (ins.itemData.refID == item.itemData.refID && ins.amount < 5){
									ins.amount++;
									item.amount--;
									wasStacked = true;			
									break;
								}
							}
						}	
						// Add one of the item to hero's inventory, but don't remove from meta inv
						ItemInstance creation = new ItemInstance();
						creation.itemData = item.itemData;
						creation.amount = 1;
						creation.currentCharges = creation.itemData.maxCharges;
						creation.turnsTilCharge = 0;
						if (!wasStacked){
							// Make sure there is room in players inventory
							if (hero.inventory.Count < hero.maximumInventoryCapacity){
								hero.inventory.Add(creation);
								item.amount--;							
							} else {
							// Send message infroming the hero is full
								GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0,170,0),false);
								CloseWindow();
							}	
						}
					} else {
						// Test to see if item can be stacked with something in hero inventory
						bool wasStacked = false;
						// With a single unit left, joining a stack removes the meta entry.
						// Otherwise the same ItemInstance object is moved into the hero's
						// inventory.
						if (item.itemData.canBeStacked) {
							foreach (ItemInstance ins in hero.inventory){
								if (ins.itemData.refID == item.itemData.refID && ins.amount < 5){
									ins.amount++;
									wasStacked = true;			
									metaData.metaInventory.Remove(item);			
									break;
								}
							}
						}							
						// Add the item to the current instance
						if (!wasStacked){
							// Make sure there is room in players inventory
							if (hero.inventory.Count < hero.maximumInventoryCapacity){
								hero.inventory.Add(item);
								metaData.metaInventory.Remove(item);
							} else {
							// Send message infroming the hero is full
								GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0,170,0),false);
								CloseWindow();
							}						
						}
					}
					// Thrown AND bomb item is the same type of consumable, anything else with values other than these two variables will need to be added to the type switch below
					switch (item.itemData.itemType){ 
						case ItemType.Potion: // also is default catch for throwables				
							DataLogManager.DiscoverConsumable(item.itemData.refID);
							break;
						case ItemType.Gun:							
							DataLogManager.DiscoverGun(item.itemData.refID);
							break;
						case ItemType.Pet:
							DataLogManager.DiscoverConsumable(item.itemData.refID);
							break;
						default:
							//Do nothing
							break;
					}
					CloseWindow();	
				} else { 
					// Send message infroming the hero is full
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0,170,0),false);
					CloseWindow();
				}
			}
			// The meta inventory is saved before the hero, and listeners are told of the change
			// last.
			metaData.SaveMetaInventory();
			GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
			hero.OnInventoryChanged();
			return;
		}
	}
	
	public void UseItem(){
		// Ignored while the hero is taking a turn or is in move mode.
		if (!hero.isTakingTurn && hero.actionType != HeroActionType.Move){
			hero.SelectedItem = item;
			CloseWindow();
			// Hero is in HUB/lobby, so save which items is in use, but not in inventory
			if (hero.HUBMap && !hubInventory){
				MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
				metaData.SaveMetaInventory();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);				
			}
		}
	}
	
	/// <summary>
	/// Moves the item from the hero's inventory back to the meta inventory. A stackable item adds
	/// its whole amount to the first meta entry with the same refID; anything else is inserted at
	/// the front. Returning 2 potions to a meta entry of 3 leaves one entry of 5.
	/// </summary>
	public void ReturnItem(){
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		hero.inventory.Remove(item);
		if (metaData.metaInventory.Find(it => it.itemData.refID == item.itemData.refID) != null && item.itemData.canBeStacked){
			metaData.metaInventory.Find(it => item.itemData.refID == it.itemData.refID).amount += item.amount;
		} else {
			metaData.metaInventory.Insert(0,item);	
		}
		metaData.SaveMetaInventory();
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		hero.OnInventoryChanged();
		CloseWindow();
	}	
	
	/// <summary>
	/// Dropping is handled entirely by HeroInstance.DropItem, and nothing is saved here.
	/// </summary>
	public void DropItem(){
		Debug.Log(item.itemData.itemName);
		hero.DropItem(item);
		CloseWindow();
	}
	
	private void UnEquipItem(){
		UnEquipItem(item);
	}
	
	/// <summary>
	/// Calls OnUnEquip on the currently equipped armor or weapon, then fills that slot with an
	/// empty ItemInstance of amount 0. The item goes back to the meta inventory by the same
	/// merge-or-insert rule as ReturnItem, then everything is saved.
	/// </summary>
	private void UnEquipItem(ItemInstance _item){
		MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		ItemInstance temp = new ItemInstance();
		temp.amount = 0;
		if (_item.itemData.itemType == ItemType.Armor){
			((ArmorData)hero.armor.itemData).OnUnEquip(hero.gameObject);
			hero.armor = temp;
		} else if (_item.itemData.itemType == ItemType.Weapon){
			((WeaponData)hero.weapon.itemData).OnUnEquip(hero.gameObject);
			hero.weapon = temp;
		}
		hero.inventory.Remove(_item);

		if (metaData.metaInventory.Find(it => it.itemData.refID == _item.itemData.refID) != null && _item.itemData.canBeStacked){
			metaData.metaInventory.Find(it => _item.itemData.refID == it.itemData.refID).amount += _item.amount;
		} else {
			metaData.metaInventory.Insert(0,_item);	
		}
		
		metaData.SaveMetaInventory();
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		hero.OnInventoryChanged();
		CloseWindow();
	}
	
	void OnHover(bool isOver){
		this.isOver = isOver;
	}

	/// <summary>
	/// Clears item highlights if a uiItemHandler is assigned, hides the window and resets isOver.
	/// </summary>
	public void CloseWindow(){
		if (uiItemHandler){
			uiItemHandler.SendMessage("RemoveHighlights",SendMessageOptions.DontRequireReceiver);
		}
		this.transform.gameObject.SetActive(false);
		isOver = false;
	}

}
