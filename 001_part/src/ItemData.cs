/*
 * Base asset for every item. It holds the shared fields, tracks whether a mysterious item is
 * revealed, and implements pickup, use and sprite assignment. Init must run first, because it
 * caches the Hero-tagged HeroInstance that OnGenerate, bonusRange, OnPickedUp and UseItem read.
 * Using a hidden item reveals it and records its refID in the hero's discovered list, which
 * OnGenerate reads to reveal later copies. AssignSprite gives Guns, Potions, Throwables and
 * KeyItems a random sprite from a shared pool and records the pick so the item keeps it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ItemData : ScriptableObject
{
	public bool ShippableItem = false;
	public string refID;
	public string itemName;
	public int baseItemValue;
	public string unrevealedName;
	public string unrevealedNameKey;
	
	[Multiline]
	public string itemDescription;
	[Multiline]
	public string unrevealedDescription;
	public ItemType itemType;
	public ConsumableBGColor consumableBGColor;
	public int maxCharges = 1;
	public int turnsBetweenCharges = 40;
	
	public List<ButtonActionType> buttonActions = new List<ButtonActionType>(3);
	
	public tk2dSpriteCollectionData spriteCollection;
	public string spriteName;
	public string sfxName;
	
	public ItemTargetOption targetMask;
	public ItemTargetOption abilityTargetMask;

	public int maxRange;
	public int radius = 0;
	
	public bool isMysterious;
	public bool excludeFromMysteryPool;
	protected bool isRevealed;
	public bool isUsableInHub;
	public bool isConsumable;
	public bool excludeFromShops;
	public bool canBeStacked;
	public bool discardInHub;		//ItemData will be destroyed whenever entering a hub
	public bool useAutomaticallyOnCharged;  //item will use this immediately when charged

	// Values that can be modified by the hero
	public List<Effect> effects;
	public List<BuffData> buffs;

	public List<EventOptionEffect> pickupEventEffects;

	protected HeroInstance hero;

	#region Properties -- Bonuses
	
	public string ItemName
	{
		get
		{
			return (IsRevealed ? itemName : unrevealedName);
		}
	}

	public string Description
	{
		get
		{
			return (IsRevealed ? itemDescription : unrevealedDescription);
		}
	}
	//Bonuses
	public int bonusRange
	{
		get
		{
			// A Gun gains 2 range only when the hero's class has gunsBonus; every other case adds
			// 0.
			return (hero.classData.gunsBonus && itemType == ItemType.Gun ? 2 : 0);
		}
	}

	public bool IsRevealed
	{
		// Non-mysterious items always read as revealed. The setter writes the backing field
		// regardless, so the flag only matters for mysterious items.
		get{ return (!isMysterious | (isMysterious & isRevealed)); }
		set{ isRevealed = value; }
	}

	#endregion
	
	public void Init()
	{
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		OnGenerate();
	}
	
	/// <summary>
	/// Resets a mysterious item's reveal flag from the hero's discovered list: an item discovered
	/// earlier comes out revealed, and any other comes out hidden.
	/// </summary>
	public void OnGenerate ()
	{
		if (isMysterious)
		{
			if (hero.discoveredItems.Contains(refID))
			{
				isRevealed = true;
			}
			else
			{
				isRevealed = false;
			}
		}
	}

	public virtual bool OnPickedUp(GameObject picker, ItemInstance instance)
	{
		if (picker.tag == "Hero")
		{
			HeroInstance heroInstance = picker.GetComponent<HeroInstance>();

			// Add the item to your item list
			int invIndex = heroInstance.AddToInventory(instance, false);

			if (invIndex != -1)
			{
				GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromWorldPos(invIndex, false, picker.transform.position);

				foreach(EventOptionEffect e in pickupEventEffects)
				{
					// Pickup effects go to the hero cached by Init, not to picker.
					e.OnEffectApplied(hero.gameObject, null);
				}
				return true;
			}
				
		}

		return false;
	}

	/// <summary>
	/// Basic use item.
	/// </summary>
	public virtual void UseItem(ItemInstance item, GameObject target, GameObject src = null)
	{
		if (!IsValidTarget(target,false))
			return;

		// Decrement the amout
		item.currentCharges--;

		// A Throwable with buffs gives them to a Hero and its effects to any other target; one
		// without buffs applies its effects below.
		if (itemType == ItemType.Throwable && buffs.Count > 0)
		{
			if (target.tag == "Hero")
			{
				foreach (BuffData buff in buffs)
				{
					if (buff != null)
						target.SendMessage("AddBuff", new BuffInstance(buff, target, src), SendMessageOptions.DontRequireReceiver);
				}
			}
			else 
			{
				foreach (Effect effect in effects)
				{
					if (effect != null) 
						effect.OnEffectApplied(target, src);
				}
			}
		}
		else
		{
			// With the class gun bonus, each gun use first deals a separate attack of 10 base
			// damage from the hero, computed through CombatManager, before the normal effects run.
			if (itemType == ItemType.Gun && hero.classData.gunsBonus)
			{
				Debug.Log("BONUS GUN DAMAGE");
				BaseCharacterInstance curCharacter = target.GetComponent<BaseCharacterInstance>();
				if (curCharacter != null)
				{
					AttackEvent attackEvent = CombatManager.CalculateDamage(new AttackEvent(GameObject.FindGameObjectWithTag("Hero"),10,DamageType.None,true,false,false), curCharacter, true);
					target.SendMessage("TakeDamage", attackEvent, SendMessageOptions.DontRequireReceiver);
				}

			}
			foreach (Effect effect in effects)
			{
				effect.OnEffectApplied(target, src);

				// Only an exact SpawnEnemyEffect with addAsCompanion opens the companion panel; a
				// subclass fails the GetType comparison.
				if (effect.GetType() == typeof(SpawnEnemyEffect) && (effect as SpawnEnemyEffect).addAsCompanion)
				{
					GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel.GetComponent<CompanionPanelHandler>().ShowWindow();
				}
			}

			foreach (BuffData buff in buffs)
			{
				target.SendMessage("AddBuff", new BuffInstance(buff, target, src), SendMessageOptions.DontRequireReceiver);
				buff.InstantiateParticleEffect(target);
			}
		}
		
		if (!IsRevealed)
		{
			IsRevealed = true;
			if(!hero.discoveredItems.Contains(refID))
				hero.discoveredItems.Add(refID);
		}
	}
	
	public bool IsValidTarget(GameObject target, bool useAbilityTargetMask = false)
	{
		return true;
	}

	/// <summary>
	/// Assigns the sprite, based off the item type.
	/// </summary>
	/// <returns>The sprite.</returns>
	public virtual string AssignSprite()
	{
		var spriteNamePair = new KeyValuePair<string, string>();
		Dictionary<string,string> safeSpritePool;
		Dictionary<string,string> usedSpritePool;
		
		var spriteTable = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().ItemSpriteTable;
		bool foundUnusedSprite = false;
		switch (itemType)
		{
			case ItemType.Gun:
				safeSpritePool = spriteTable.Guns;
				usedSpritePool = spriteTable.UsedGuns;
				break;
			case ItemType.Potion:
			case ItemType.Throwable:
				safeSpritePool = spriteTable.Bottles;
				usedSpritePool = spriteTable.UsedBottles;
				break;
			case ItemType.KeyItem:
				safeSpritePool = spriteTable.Glyphs;
				usedSpritePool = spriteTable.UsedGlyphs;
				break;
			default:
				return string.Empty;
		}
		
		// Check if the itemName already has an assigned sprite from the usedSprites dictionary
		if (usedSpritePool.ContainsKey(itemName))
		{
			spriteName = safeSpritePool[usedSpritePool[itemName]];
			unrevealedNameKey = usedSpritePool[itemName];
			return spriteName;
		}

		// Check if the refID already has an assigned sprite from the usedSprites dictionary
		if (usedSpritePool.ContainsKey(refID))
		{
			spriteName = safeSpritePool[usedSpritePool[refID]];
			unrevealedNameKey = usedSpritePool[refID];
			return spriteName;
		}
		
		// Redraws until it gets a key that no item has claimed yet. Once the used pool has as many
		// entries as the sprite pool, the first draw is taken even if it is already claimed.
		// Example: with 3 bottles and 2 claimed, it keeps drawing until the free one comes up;
		// with 3 claimed, the first pick stands.
		while (!foundUnusedSprite && safeSpritePool.Count > 0)
		{
			// Otherwise get a new sprite
			spriteNamePair = safeSpritePool.ElementAt (UnityEngine.Random.Range(0,safeSpritePool.Count));
			if (usedSpritePool.Count >= safeSpritePool.Count)
			{
				foundUnusedSprite = true;
				break;
			}
			else if (usedSpritePool.ContainsValue(spriteNamePair.Key))
			{
				continue;
			}
			else
			{
				foundUnusedSprite = true;
				break;
			}
		}
		// With an empty pool the loop never runs, so the key is null, nothing is recorded and the
		// existing spriteName is returned unchanged.
		unrevealedNameKey = spriteNamePair.Key;
		if (!string.IsNullOrEmpty(spriteNamePair.Key) && !string.IsNullOrEmpty(spriteNamePair.Value))
		{
			spriteName = spriteNamePair.Value;
			// refID was checked as absent above, so this Add cannot hit a duplicate key.
			usedSpritePool.Add(refID,spriteNamePair.Key);
		}

		return spriteName;
	}

	public virtual void ApplyRevealedTargetMask()
	{

	}
}
