/*
 * Draws one inventory slot and handles pointer and key input for it. UpdateItem or SetEmptySlot
 * fills the slot with a sprite, a background chosen by item type, a count, charge or cooldown
 * label, and the action list handed to the hover menu. That list depends on whether the slot is in
 * the hub, an equipment slot or the meta inventory. OnHover, OnClick and OnKeyboardInput highlight
 * the slot, notify target through SendMessage and pass clicks on to the hover menu's first button.
 * ignoreClicks, which the fill methods set, and SceneLoader.BlockHoverUI decide whether hovering
 * selects anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryItem : MonoBehaviour
{
	public UISprite background;
    public tk2dSprite sprite;
    public ItemInstance itemStack;
	public tk2dTextMesh chargeText;
	public GameObject highlight;
	public GameObject target;
	public TooltipHandler tooltip;
	public ItemHoverMenu hoverMenu;
	public bool ignoreClicks = false;
	
	bool isSelected;
	bool isOver;
	
	/// <summary>
	/// Leaves the outline visible at alpha 65/255 and sets ignoreClicks, so hovering an empty slot
	/// never selects it.
	/// </summary>
	public void SetEmptySlot()
	{
		itemStack = null;
		sprite.transform.gameObject.SetActive(false);
		background.spriteName = "ItemOutlineWhite";
		background.color = new Color32(255, 255, 255, 65);
		if (!background.gameObject.activeSelf)
			background.gameObject.SetActive(true);
		chargeText.gameObject.SetActive(false);
		ignoreClicks = true;
	}
	
	/// <summary>
	/// The flags only affect which buttons the hover menu gets: isHUB chooses hub actions, and
	/// within that isEquipmentSlot is checked before isMetaInventory.
	/// </summary>
	public void UpdateItem(ItemInstance itemInstance, bool isEquipmentSlot = false, bool isHUB = false, bool isMetaInventory = false)
	{
		ignoreClicks = false;
		
		itemStack = itemInstance;
		// On a null item this returns with ignoreClicks already cleared, and the sprite,
		// background and label keep whatever the slot showed before.
		if(itemStack == null || itemStack.itemData == null) {
			Debug.LogWarning(this.name + ": itemdata is null!");
			return;
		}
		
		sprite.transform.gameObject.SetActive(true);
		
		sprite.SetSprite(itemStack.itemData.spriteCollection, itemStack.itemData.spriteName);
		background.color = new Color(background.color.r, background.color.g, background.color.b, 0.6f);
		
 		if (!background.gameObject.activeSelf)
			background.gameObject.SetActive(true);
		
		switch (itemInstance.itemData.itemType)
		{
			case ItemType.Weapon:
			case ItemType.Armor:
				background.spriteName = "ItemBlueBG";
				// Weapons and armour in an equipment slot always get Remove with usability forced
				// to true; elsewhere CheckIfItemUsable decides whether the buttons are enabled.
				if (hoverMenu)
				{	
					if (isHUB)
					{
						if (isEquipmentSlot)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Remove, ButtonActionType.PutBack }, true);
						else if (isMetaInventory)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Take, ButtonActionType.Recycle }, true);
						else if (itemInstance.itemData.itemType == ItemType.Weapon)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Wield, ButtonActionType.PutBack }, itemInstance.CheckIfItemUsable());
						else
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Wear, ButtonActionType.PutBack }, itemInstance.CheckIfItemUsable());
					}
					else
					{
						if (isEquipmentSlot) //they already have something in this slot
						{
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Remove }, true);
						}
						else if (itemInstance.itemData.itemType == ItemType.Weapon)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Wield, ButtonActionType.Drop }, itemInstance.CheckIfItemUsable());
						else
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Wear, ButtonActionType.Drop }, itemInstance.CheckIfItemUsable());
					}
				}

				break;
			
			default:
				// An unrevealed mysterious item stays grey so that its colour gives nothing away.
				if(itemInstance.itemData.isMysterious && !itemInstance.itemData.IsRevealed)
					background.spriteName = "ItemGrayBG";
				else
				{
					// Colours other than Yellow and Purple leave spriteName as the last slot
					// contents set it.
					switch(itemInstance.itemData.consumableBGColor)
					{
						case ConsumableBGColor.Yellow:
							background.spriteName = "ItemYellowBG";
							break;
						case ConsumableBGColor.Purple:
							background.spriteName = "ItemPurpleBG";
							break;
					}
				}
				
				if (hoverMenu)
				{
					if (isHUB)
					{
						if (isMetaInventory)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Take, ButtonActionType.Recycle }, itemInstance.CheckIfItemUsable());
						else if (itemInstance.itemData.isUsableInHub)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Use, ButtonActionType.PutBack }, itemInstance.CheckIfItemUsable());
						else
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.PutBack }, itemInstance.CheckIfItemUsable());
					}
					else if (itemInstance.itemData.buttonActions.Count > 0) //Other buttons set in the item: potion, scroll, etc.
					{
						// Unrevealed mysterious items get a fixed Throw/Use/Drop set instead of
						// their own buttonActions, which could reveal what they are.
						if(itemInstance.itemData.isMysterious && !itemInstance.itemData.IsRevealed)
							hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Throw, ButtonActionType.Use, ButtonActionType.Drop }, itemInstance.CheckIfItemUsable());
						else
							hoverMenu.InitializeButtons(target, itemInstance.itemData.buttonActions, itemInstance.CheckIfItemUsable());
					}
					else
						hoverMenu.InitializeButtons(target, new List<ButtonActionType> { ButtonActionType.Use, ButtonActionType.Drop }, itemInstance.CheckIfItemUsable());
				}
				
				break;
		}
		
		if (chargeText != null)
		{
			// Stackable consumables show their amount only above 1, so a single potion shows no
			// label.
			if (itemStack.itemData.isConsumable && itemStack.itemData.canBeStacked)
			{
				if (itemStack.amount > 1)
				{
					chargeText.text = itemStack.amount.ToString();
	                chargeText.Commit();
	                chargeText.gameObject.SetActive(true);
				}
				else
					chargeText.gameObject.SetActive(false);
			}
			else if (itemStack.currentCharges > 0)
			{
				// For example, a wand with currentCharges 2 and maxCharges 3 shows "2/3", while a
				// weapon with charges left shows "Ready".
				if (itemStack.itemData.maxCharges > 0 && itemStack.itemData.itemType != ItemType.Weapon && itemStack.itemData.itemType != ItemType.Armor)
					chargeText.text = itemStack.currentCharges + "/" + itemStack.itemData.maxCharges;
				else
					chargeText.text = "Ready";
				
                chargeText.color = new Color32(210, 255, 255, 255);
                chargeText.Commit();
                chargeText.gameObject.SetActive(true);
			}
			else if (itemStack.itemData.turnsBetweenCharges > 0)
			{
				chargeText.text = itemStack.turnsTilCharge.ToString();
				chargeText.color = new Color32(210, 210, 210, 255);
				chargeText.Commit();
				chargeText.gameObject.SetActive(true);
			}
			else
				chargeText.gameObject.SetActive(false);
		}


	}
	
	void OnHover(bool isOver)
	{
		// A slot with no item clears any highlight and menu and does nothing else.
		if (itemStack == null || itemStack.itemData == null) {
			UnselectItem();
			return;
		}
	
		if (SceneLoader.BlockHoverUI)
			return;
		
		this.isOver = isOver;
		// The existing highlight guards against reselecting. target is told to RemoveHighlights
		// before SelectItem, so any other slot's highlight is cleared before this one is chosen.
		if (!ignoreClicks && target != null && isOver && !(highlight && highlight.activeSelf))
		{
			if (hoverMenu)
				hoverMenu.gameObject.SetActive(true);
			target.SendMessage("RemoveHighlights", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("SelectItem", this, SendMessageOptions.DontRequireReceiver);
			if (highlight)
				highlight.SetActive(true);
			background.color = new Color(background.color.r, background.color.g, background.color.b, 1f);
			isSelected = true;
		}
		
		if (hoverMenu)
		{
			// The collider is made taller only when the menu was still inactive at this point, so
			// the pointer can move onto the menu without leaving the slot.
			if (isOver && !hoverMenu.gameObject.activeSelf)
			{
				hoverMenu.gameObject.SetActive(true);
				(collider as BoxCollider).size = new Vector3(100, 200, 1);
			}
			// buttons[0] is the primary action, and its hover state follows the slot's.
			hoverMenu.buttons[0].SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	void OnClick()
	{
		if (SceneLoader.BlockHoverUI)
			return;
		
		// A click on the slot acts as a click on the first menu button, but only while that
		// button's collider is enabled.
		if (hoverMenu && hoverMenu.buttons[0].collider.enabled)
			hoverMenu.buttons[0].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnKeyboardInput()
	{
		// This assumes itemStack and hoverMenu are set, and it skips the collider and BlockHoverUI
		// checks that OnClick makes.
		if(itemStack.CheckIfItemUsable())
			hoverMenu.buttons[0].OnClick();
	}
	
	/// <summary>
	/// The collider goes back to its normal size after the hover enlargement; isSelected and the
	/// background alpha are left as they are.
	/// </summary>
	public void UnselectItem()
	{
		if (highlight)
			highlight.SetActive(false);
		
		if (hoverMenu)
			hoverMenu.gameObject.SetActive(false);
		
		(collider as BoxCollider).size = new Vector3(100, 100, 100);
	}
	
	public bool IsOver
	{
		// This stays true while the pointer is over the hover menu, so callers can keep the menu
		// open as the pointer moves from slot to menu.
		get { return isOver || (hoverMenu != null && hoverMenu.IsOver); }
	}
}
