/*
 * A serializable reward unlocked after enough data-log entries, with display text, a type,
 * optional payload references and a display scale and position.
 */
using UnityEngine;
using System;
using Object = System.Object;

[Serializable]
public class DataLogReward {
	public string label;
	public DataLogRewardType rewardType;
	public bool updateCrystalShop;
	
	public string refID;
	public string name;
	public string desc;
	
	public int entriesRequired;
	
	public GameObject prefab;
	public Clone clone;
	public PetData pet;
	public ItemInstance item;
	
	public Vector3 scale = Vector3.one;
	public Vector3 position = Vector3.zero;
}
