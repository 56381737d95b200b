using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An item lying on a tile. The hero picks it up by walking onto it or interacting with it; the
/// item's data decides what picking up does (ItemData.OnPickedUp), and the object is removed once
/// the item is taken. Drops arrive with a small hop: from a dying enemy (loot) or from the hero's
/// inventory.
/// </summary>
[RequireComponent(typeof(PlaceableObjectInstance))]
public class ItemPlaceable : MonoBehaviour
{
	public ItemInstance item;
	/// <summary>
	/// The enemy that spawned this object, if any; enemies spawned from it are listed on that enemy.
	/// </summary>
	public GameObject spawnParent;
	public bool isMissionObjective;

	public float lootDropHeight = 120f;
	public float lootDropTime = 0.5f;
	public float inventoryDropHeight = 60f;
	public float inventoryDropTime = 0.3f;

	private bool pickedUp = false;

	private void Start()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if(sprite != null && item != null && item.itemData != null)
		{
			sprite.SetSprite(item.itemData.spriteName);
		}
	}

	public void StartLootDropAnimation(Vector3 destination)
	{
		StartCoroutine(MovingObject.MoveInArc(transform, destination, lootDropHeight, lootDropTime));
	}

	public void StartInventoryDropAnimation(Vector3 destination)
	{
		StartCoroutine(MovingObject.MoveInArc(transform, destination, inventoryDropHeight, inventoryDropTime));
	}

	public void OnInteract(GameObject interactor)
	{
		PickUp(interactor);
	}

	public void OnEnter(GameObject visitor)
	{
		PickUp(visitor);
	}

	private void PickUp(GameObject picker)
	{
		if(pickedUp || picker.tag != "Hero" || item == null || item.itemData == null)
		{
			return;
		}

		if(item.itemData.OnPickedUp(picker, item))
		{
			pickedUp = true;
			if(isMissionObjective && MissionSelectorManager.currentMissionInfo != null)
			{
				MissionSelectorManager.currentMissionInfo.SetObjectiveComplete(ObjectiveType.HoldItem, item.itemData.refID);
			}
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Adds the item to the placeable's save text, so a saved map keeps what lies on it.
	/// </summary>
	private void SerializeComponentToString(PlaceableObjectInstance placeable)
	{
		if(item != null && item.itemData != null)
		{
			placeable.serializationStrings.Add("{placedItem : " + item.SerializeToString() + "}");
		}
	}

	private void DeserializeComponent(Dictionary<string, string> componentDict)
	{
		if(componentDict.ContainsKey("placedItem"))
		{
			item = ItemInstance.DeserializeFromString(componentDict["placedItem"]);
		}
	}
}
