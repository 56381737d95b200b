/*
 * Keeps a grid of inventory slot widgets in step with the hero's inventory, weapon and armor, and
 * turns slot clicks and number keys into hero actions such as use, throw, drop and returning items
 * to the meta inventory. Start registers this object in hero.uiListeners, creates one slot per
 * unit of capacity plus a shared info window, then draws the slots. The On… handlers and the
 * action methods redraw through UpdateInventory. Slots for newly added items can stay hidden until
 * OnFXFinished reports their animation done. The parameterless action methods act on currentItem,
 * so a slot must have been selected first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItemHandler : MonoBehaviour
{
	public GameObject targetGrid;
	public HeroInstance hero;
	public TurnHandler turnHandler;
	public GameObject itemPrefab;
	/// <summary>
	/// Scratch reference to the most recently instantiated slot, reused by Start and AddItem; it
	/// carries nothing between calls.
	/// </summary>
	private GameObject spawner;
	/// <summary>
	/// One widget per inventory index: slot i shows hero.inventory[i]. An empty list means Start
	/// has not built the pool yet.
	/// </summary>
	public List<UIInventoryItem> itemList;
	/// <summary>
	/// Slot indices whose new-item animation is still running; UpdateInventory hides such a slot
	/// while it is the last filled one.
	/// </summary>
	public List<int> itemsStillAnimating;
	public UIInventoryItem armorSlot;
	public UIInventoryItem weaponSlot;
	public UIScrollBar scrollBar;
	public GameObject itemInfoWindowPrefab;
	public ItemInfoWindowHandler itemInfoWindow;
	public GameObject armorSlotHighlight;
	public GameObject weaponSlotHighlight;
	public List<UIButtonMessage> buttonsToCheck = new List<UIButtonMessage>();
	public bool playingNewItemAnim;
	/// <summary>
	/// Widget last passed to SelectItem(UIInventoryItem); the parameterless Use, Throw, UnEquip,
	/// Drop, Return and Remove methods all act on it.
	/// </summary>
	UIInventoryItem currentItem;
	
	void Start()
	{
		// Fallback lookups for when the references are not assigned in the inspector: the hero by
		// tag, the turn handler by its instantiated name.
		if (hero == null)
		{
			hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();   
		}
		if (turnHandler == null)
		{
			turnHandler = GameObject.Find("Turn Handler(Clone)").GetComponent<TurnHandler>();
		}
		
		hero.uiListeners.Add(gameObject);
		// The info window is created as a sibling of this handler, so it is not clipped by or laid
		// out in the slot grid.
		GameObject doodad = Instantiate(itemInfoWindowPrefab) as GameObject;
		doodad.transform.parent = this.transform.parent;
		doodad.transform.localPosition = new Vector3(0,240,-20);
		doodad.transform.localScale = Vector3.one;
		itemInfoWindow = doodad.GetComponent<ItemInfoWindowHandler>();
		itemInfoWindow.defaultParent = transform.parent;
		itemInfoWindow.adjustX = true;
		
		itemList = new List<UIInventoryItem>();
		itemsStillAnimating = new List<int>();
		// Builds the fixed pool: one inactive, numbered slot per unit of maximumInventoryCapacity.
		// Reposition runs after each parenting so the grid lays out the new child. UpdateInventory
		// then activates every slot.
		for (int i = 0; i < hero.maximumInventoryCapacity; i++)
		{
			spawner = (GameObject)Instantiate(itemPrefab, targetGrid.transform.position, Quaternion.identity);
			spawner.transform.parent = targetGrid.transform;
			targetGrid.GetComponent<UIGrid>().Reposition();
			spawner.transform.localScale = new Vector3(1, 1, 1);
			UIInventoryItem p = spawner.GetComponent<UIInventoryItem>();
			// Points the slot back at this handler so it can report clicks and selection here.
			p.target = this.transform.gameObject;
			spawner.SetActive(false);
			spawner.name = "Inventory Item "+i;
			itemList.Add(p);
		}
		UpdateInventory();
	}
	
	public void OnHeroInventoryChargeUpdated()
	{
		// Guards against a call that arrives before Start has built the pool.
		if (itemList.Count == 0)
		{
			return;
		}
		
		// Only refreshes the contents (equipped flag true) and does not toggle visibility. The
		// loop indexes itemList by inventory position, so the inventory must never hold more
		// stacks than the pool has slots.
		if (hero.weapon.itemData != null)
		{
			weaponSlot.UpdateItem(hero.weapon, true, hero.HUBMap, false);
		}
		if (hero.armor.itemData != null)
		{
			armorSlot.UpdateItem(hero.armor, true, hero.HUBMap, false);
		}
		for (int i = 0; i < hero.inventory.Count; i++)
		{
			itemList[i].UpdateItem(hero.inventory[i], false, hero.HUBMap, false);
		}
	}
	
	public void OnHeroInventoryChanged(int newItemIndex)
	{
		Debug.Log("Hero inventory changed at index "+newItemIndex);
		// A negative index, such as the -1 passed after unequipping or returning, means there is
		// no new item to animate, so only a redraw happens.
		if (newItemIndex >= 0)
		{
			itemsStillAnimating.Add(newItemIndex);
		}
		UpdateInventory();
	}
	
	/// <summary>
	/// Shows each equipment slot only when something is equipped, then activates every pooled slot,
	/// filling it or clearing it to empty. For example, with capacity 10, three stacks and index 2
	/// animating, slots 0 and 1 are filled, slot 2 is hidden and slots 3–9 are empty. An animating
	/// index that is no longer the last filled one is shown.
	/// </summary>
	public void UpdateInventory()
	{
		// Rearrange slots
		targetGrid.GetComponent<UIGrid>().Reposition();
		
		if (hero.weapon.itemData != null)
		{
			weaponSlot.transform.gameObject.SetActive(true);
			weaponSlot.UpdateItem(hero.weapon, true, hero.HUBMap, false);
		}
		else
		{
			weaponSlot.transform.gameObject.SetActive(false);
		}
		if (hero.armor.itemData != null)
		{
			armorSlot.transform.gameObject.SetActive(true);
			armorSlot.UpdateItem(hero.armor, true, hero.HUBMap, false);
		}
		else
		{
			armorSlot.transform.gameObject.SetActive(false);
		}
		
		for (int i = 0; i < itemList.Count; i++)
		{
			if ((i >= hero.inventory.Count))
			{
				itemList[i].gameObject.SetActive(true);
				itemList[i].SetEmptySlot();
				itemList[i].UnselectItem();
			}
			else
			{
				itemList[i].gameObject.SetActive(true);
				itemList[i].UpdateItem(hero.inventory[i], false, hero.HUBMap, false);
				if ((itemsStillAnimating.Contains(i) && (i == hero.inventory.Count - 1)))
				{
					itemList[i].gameObject.SetActive(false);
				}
			}
		}
		RemoveHighlights();
	}
	
	/// <summary>
	/// Receives the index of the slot whose new-item effect finished. It reveals the slot, drops it
	/// from the animating list and redraws. In the hub map it also tells an open shop panel.
	/// </summary>
	public void OnFXFinished(int index)
	{
		itemList[index].gameObject.SetActive(true);
		itemsStillAnimating.Remove(index);
		playingNewItemAnim = false;
		UpdateInventory();
		
		if (hero.HUBMap)
		{
			if (ShopPanelManager.instance.isOpen)
			{
				ShopPanelManager.OnFXFinished(true);
			}
		}
	}
	
	public void ScrollToBottom()
	{
	}
	
	public void ScrollToTop()
	{
	}
	
	/// <summary>
	/// Appends a widget beyond the pooled ones. Unlike the slots made in Start, it stays active and
	/// is filled right away.
	/// </summary>
	private GameObject AddItem(ItemInstance itemStack)
	{
		spawner = (GameObject)Instantiate(itemPrefab, targetGrid.transform.position, Quaternion.identity);
		spawner.transform.parent = targetGrid.transform;
		targetGrid.GetComponent<UIGrid>().Reposition();
		spawner.transform.localScale = new Vector3(1, 1, 1);
		
		UIInventoryItem p = spawner.GetComponent<UIInventoryItem>();
		p.target = this.transform.gameObject;
		
		itemList.Add(p);
		p.UpdateItem(itemStack, false, hero.HUBMap, false);
		return spawner;
	}
	
	/// <summary>
	/// When the turn is free and not processing, number keys pick a slot: Alpha1 maps to 0, Alpha3
	/// to 2, and Alpha0 to 9. Any other key does nothing. When the turn is locked, the selection is
	/// dropped once the pointer has left both the item and the info window.
	/// </summary>
	void Update()
	{
		if (!turnHandler.lockTurn)
		{
			if (!turnHandler.turnStillProcessing)
			{
				if (Input.anyKeyDown)
				{
					// Alpha1 leaves slot at 0, which is why its branch is empty.
					int slot = 0;
					if (Input.GetKeyDown((KeyCode.Alpha1)))
					{
					}
					else if (Input.GetKeyDown((KeyCode.Alpha2)))
					{
						slot = 1;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha3)))
					{
						slot = 2;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha4)))
					{
						slot = 3;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha5)))
					{
						slot = 4;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha6)))
					{
						slot = 5;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha7)))
					{
						slot = 6;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha8)))
					{
						slot = 7;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha9)))
					{
						slot = 8;
					}
					else if (Input.GetKeyDown((KeyCode.Alpha0)))
					{
						slot = 9;
					}
					else
					{
						return;
					}
					GameObject.Find("TargetSystem").SendMessage("RemoveTargetOverlay", SendMessageOptions.DontRequireReceiver);
					
					// The slot indexes itemList directly, so keys up to 0 assume the pool holds at
					// least ten slots.
					if (itemList[slot].itemStack != null)
					{
						if (itemList[slot].itemStack.itemData != null)
						{
							// The slot's first hover-menu button decides the action. Use, Wield
							// and Wear go through UseItem only when the stack reports itself
							// usable, Throw goes to ThrowItem, and anything else plays a cancel
							// sound.
							switch(itemList[slot].hoverMenu.buttons[0].actionType)
							{
							case ButtonActionType.Use:
							case ButtonActionType.Wield:
							case ButtonActionType.Wear:
								if (itemList[slot].itemStack.CheckIfItemUsable() == true)
								{
									UseItem(itemList[slot].itemStack);
								}
								break;
							case ButtonActionType.Throw:
								ThrowItem(itemList[slot].itemStack);
								break;
								
							default:
								AudioManager.TriggerEvent("Play_UICancelLight", null);
								break;
							}
						}
					}
				}
			}
		}
		else
		{
            if (currentItem != null)
            {
                // A filled slot is released once neither it nor the info window is hovered. An
                // empty slot is released as soon as the window is showing.
                if (currentItem.itemStack != null && !currentItem.IsOver && !itemInfoWindow.isOver)
                {
                    UnselectCurrentItem();
                }
                else if (currentItem.itemStack == null && itemInfoWindow.gameObject.activeSelf)
                {
                    UnselectCurrentItem();
                }
            }
		}
	}
	
	/// <summary>
	/// Hides the window and clears highlights, but currentItem keeps pointing at the widget.
	/// </summary>
	void UnselectCurrentItem()
	{
		itemInfoWindow.gameObject.SetActive(false);
		RemoveHighlights();
		if (currentItem)
		{
			currentItem.UnselectItem();
		}
	}

	/// <summary>
	/// Shows the window for a bare stack without moving it or changing currentItem.
	/// </summary>
	public void SelectItem(ItemInstance itemStack)
	{
		itemInfoWindow.transform.gameObject.SetActive(true);
		itemInfoWindow.SendMessage("SetSelectedItem", itemStack, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Setting transform.parent keeps world position. Briefly parenting the window to the slot and
	/// zeroing local x therefore aligns it horizontally with the slot, keeping its y and z, before
	/// it goes back under defaultParent.
	/// </summary>
	public void SelectItem(UIInventoryItem item)
	{
		if (currentItem != null)
		{
			currentItem.UnselectItem();
		}
		currentItem = item;
		itemInfoWindow.transform.gameObject.SetActive(true);
		itemInfoWindow.transform.parent = item.transform;
		itemInfoWindow.transform.localPosition = new Vector3(0, itemInfoWindow.transform.localPosition.y, itemInfoWindow.transform.localPosition.z);
		itemInfoWindow.transform.parent = itemInfoWindow.defaultParent;
		itemInfoWindow.SendMessage("SetSelectedItem", item.itemStack, SendMessageOptions.DontRequireReceiver);
	}
	
	public void SelectEquipItem(ItemInstance itemStack)
	{
		itemInfoWindow.transform.gameObject.SetActive(true);
		itemInfoWindow.SendMessage("SetEquippedItem", itemStack, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Turns off every slot highlight and resets filled slots' background alpha to 0.6, keeping
	/// their colour.
	/// </summary>
	public void RemoveHighlights()
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			itemList[i].highlight.SetActive(false);
			if (itemList[i].itemStack != null)
			{
				itemList[i].background.color = new Color(itemList[i].background.color.r, itemList[i].background.color.g, itemList[i].background.color.b, 0.6f);
			}
		}
		armorSlotHighlight.SetActive(false);
		weaponSlotHighlight.SetActive(false);
	}
	
	/// <summary>
	/// Only when the turn is unlocked, the hero is not mid-turn and not in Move mode does it set
	/// hero.SelectedItem. For weapons and armor it also closes the window and re-sends OnHover to
	/// the slot. In the hub map it then saves the meta inventory, global data and the hero.
	/// </summary>
	public void UseItem()
	{
		Debug.Log("Using item");
		if (turnHandler.lockTurn)
		{
			return;
		}
		if ((!hero.isTakingTurn) && hero.actionType != HeroActionType.Move)
		{
			hero.SelectedItem = currentItem.itemStack;
			
			if (currentItem.itemStack != null)
			{
				if ((currentItem.itemStack.itemData.itemType == ItemType.Weapon) || (currentItem.itemStack.itemData.itemType == ItemType.Armor))
				{
					itemInfoWindow.CloseWindow();
					currentItem.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			if (hero.HUBMap)
			{
				MetaGameData MG = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
				MG.SaveMetaInventory();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
            }
		}
	}
	
	/// <summary>
	/// Same as UseItem(), for a stack given directly (as from number keys), without touching the
	/// window or the slot.
	/// </summary>
	public void UseItem(ItemInstance item)
	{
		Debug.Log("Using item");
		if (turnHandler.lockTurn)
		{
			return;
		}
		if ((!hero.isTakingTurn) && hero.actionType != HeroActionType.Move)
		{
			hero.SelectedItem = item;
			if (hero.HUBMap)
			{
				MetaGameData MG = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
				MG.SaveMetaInventory();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
				GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
            }
		}
	}
	
	/// <summary>
	/// Hands the selected stack to the hero, then closes the info window and hides the slot's hover
	/// menu.
	/// </summary>
	public void ThrowItem()
	{
		if ((!hero.isTakingTurn) && hero.actionType != HeroActionType.Move)
		{
				hero.ThrowItem(currentItem.itemStack);
			itemInfoWindow.CloseWindow();
			currentItem.hoverMenu.gameObject.SetActive(false);
		}
	}
	
	public void ThrowItem(ItemInstance item)
	{
		if ((!hero.isTakingTurn) && hero.actionType != HeroActionType.Move)
		{
            hero.ThrowItem(item);
		}
	}
	
	/// <summary>
	/// Replaces the equipped item of the selected stack's type with an empty stack (amount 0) after
	/// calling its OnUnEquip. It then removes the stack from hero.inventory, moves it to the meta
	/// inventory, saves, and redraws without animation.
	/// </summary>
	public void UnEquipItem()
	{
		if (turnHandler.lockTurn)
		{
			return;
		}
		ItemInstance itemStack = currentItem.itemStack;
		MetaGameData MG = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		ItemInstance emptyStack = new ItemInstance();
		emptyStack.amount = 0;
		if (itemStack.itemData.itemType == ItemType.Armor)
		{
			((ArmorData)hero.armor.itemData).OnUnEquip(hero.gameObject);
			hero.armor = emptyStack;
		}
		else if (itemStack.itemData.itemType == ItemType.Weapon)
		{
			((WeaponData)hero.weapon.itemData).OnUnEquip(hero.gameObject);
			hero.weapon = emptyStack;
		}
		hero.inventory.Remove(itemStack);
		// Stackable items merge into an existing meta stack with the same refID, for example 2 + 3
		// giving 5. Otherwise the stack is inserted at the front of the meta inventory.
		if (MG.metaInventory.Find(it => it.itemData.refID == itemStack.itemData.refID) != null && itemStack.itemData.canBeStacked)
		{
			MG.metaInventory.Find(it => itemStack.itemData.refID == it.itemData.refID).amount += itemStack.amount;
		}
		else
		{
			MG.metaInventory.Insert(0, itemStack);
		}
		MG.SaveMetaInventory();
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		hero.OnInventoryChanged(-1);
		itemInfoWindow.CloseWindow();
	}
	
	public void DropItem()
	{
		// Acts on currentItem, so a slot must have been selected.
		DropItem(currentItem);
	}
	
	public void DropItem(UIInventoryItem item)
	{
		if (turnHandler.lockTurn)
		{
			return;
		}
		hero.DropItem(item.itemStack);
		itemInfoWindow.CloseWindow();
	}
	
	public void ReturnItem()
	{
		ReturnItem(currentItem);
	}
	
	public void ReturnItem(UIInventoryItem item)
	{
		if (turnHandler.lockTurn)
		{
			return;
		}
		// Equipped stacks are routed to UnEquipItem, which acts on currentItem rather than on
		// item.
		if ((item.itemStack == hero.weapon) || (item.itemStack == hero.armor))
		{
			UnEquipItem();
			return;
		}
		MetaGameData MG = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		// Same meta-inventory merge as UnEquipItem, applied to an inventory stack.
		hero.inventory.Remove(item.itemStack);
		if (MG.metaInventory.Find(it => it.itemData.refID == item.itemStack.itemData.refID) != null && item.itemStack.itemData.canBeStacked)
		{
			MG.metaInventory.Find(it => item.itemStack.itemData.refID == it.itemData.refID).amount += item.itemStack.amount;
		}
		else
		{
			MG.metaInventory.Insert(0, item.itemStack);
		}
		MG.SaveMetaInventory();
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveHero(HeroInstance.heroSaveFileName);
		hero.OnInventoryChanged(-1);
		itemInfoWindow.CloseWindow();
	}
	
	/// <summary>
	/// Moves the selected equipped stack back into the inventory when there is room. For example,
	/// with capacity 10 and 10 stacks it refuses, plays a failure sound and shows the localized
	/// full-inventory text 170 units above the hero.
	/// </summary>
	void RemoveItem()
	{
		if (turnHandler.lockTurn)
		{
			return;
		}
		if (hero.inventory.Count < hero.maximumInventoryCapacity)
		{
			ItemInstance emptyStack = new ItemInstance();
			emptyStack.amount = 0;
			if (currentItem.itemStack.itemData.itemType == ItemType.Armor)
			{
				((ArmorData)hero.armor.itemData).OnUnEquip(hero.gameObject);
				hero.armor = emptyStack;
			}
			else if (currentItem.itemStack.itemData.itemType == ItemType.Weapon)
			{
				((WeaponData)hero.weapon.itemData).OnUnEquip(hero.gameObject);
				hero.weapon = emptyStack;
			}
			hero.SelectedItem = null;
			
			hero.inventory.Add(currentItem.itemStack);
			hero.OnInventoryChanged(-1);
			itemInfoWindow.CloseWindow();
			currentItem.UnselectItem();
		}
		else
		{
			AudioManager.TriggerEvent("Play_UIFailure", null);
			UIRootManager inventoryManager = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>();
			inventoryManager.ShowMessage(Localization.instance.Get("worldText_inventoryFull"), hero.transform.position + new Vector3(0, 170, 0), false);
		}
	}
}
