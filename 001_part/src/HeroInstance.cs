/*
 * Represents the player's hero on a turn-based tile map. It owns the stats, currencies, equipment,
 * inventory, buffs, statuses and companion, and carries out one pending action per turn. Methods
 * such as SetMoveAction, SetAttackAction, SetInteractAction, SetUseItemAction and the ability
 * clicks only record an actionType, a target and foundPath = false. TakeTurn then performs that
 * action through MovingObject pathing, combat or item use, and finishes with buff, charge and
 * ground-effect upkeep. Steps tied to an animation set playingAnimation and wait until
 * OnAnimationFinished clears it, and most state changes end in OnHeroChanged, which notifies
 * uiListeners and the minimap.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Kinds of pending action that TakeTurn switches on. Setting actionType to None also hides the
/// drawn path. DroppingItem only marks a turn spent by DropItem and is cleared on the next
/// TakeTurn.
/// </summary>
public enum HeroActionType
{
    None,
    Move,
    Attack,
    Interact,
    UseItem,
    UseItemAbility,
    DroppingItem
}

/// <summary>
/// RequireComponent makes Unity add a MovingObject alongside this component, which Start fetches
/// into heroMover for all path following.
/// </summary>
[Serializable, RequireComponent(typeof(MovingObject))]
public class HeroInstance : BaseCharacterInstance
{
    public HeroGender gender;

    /// <summary>
    /// Static, so every hero shares it; FinishLevel passes it to SceneLoader.SaveHero and Die
    /// deletes a file with this name under the user's Personal folder.
    /// </summary>
    public static string heroSaveFileName = "heroEnc.sav";
    /// <summary>
    /// When set, TakeDamage leaves health unchanged and Die returns before doing anything, though
    /// damage numbers, screen rumble and action cancelling in TakeDamage still happen.
    /// </summary>
    public bool isInvincible;

    public ClassData classData;
    public MovingObject heroMover;
    private LocatableObject locatableObj;
    private SFXManager sfx;
    /// <summary>
    /// Awake replaces this list with an empty one, so inspector entries do not survive and
    /// listeners are added at runtime. Each entry receives OnHeroChanged, OnHeroInventoryChanged
    /// and OnHeroInventoryChargeUpdated messages.
    /// </summary>
    [SerializeField]
    public List<GameObject> uiListeners;

    public int scrap;
    public int startRunScrap; // the scrap the player had when they started the run. Used to calculate scrap gained this run.
    public int levelDepth;
    public int crystal;
    public float crystalStandardMultiplier = 1f;
    public float crystalRewardMultiplier = 2.5f; // How much crystal the player receives upon escape or death.
    [HideInInspector]
    public int crystalReward;

    private int gekkoCredits;

    /// <summary>
    /// Index into classData.buffs and classData.abilityEffect in UseClassAbility, and the value
    /// passed to the send-back window, so it has to stay below the counts of those lists.
    /// </summary>
    public int abilityLevel = 0;
    public int maxAbilityUses = 1;
    /// <summary>
    /// Spent one per use by UseClassAbility (not by the store-on-ship ability), saved with the
    /// hero, and set to 1 on load when the saved data has no abilityUses key.
    /// </summary>
    public int abilityUses = 1;
    [HideInInspector]
    public List<ItemInstance> saveToMetaInventoryItems = new List<ItemInstance>(); // Used by trapper class to save all of its trapped items to the metagame data upon completing the level

    /// <summary>
    /// True on the hub map: Start skips carried fall damage and clears polymorph, FinishLevel
    /// leaves depth and tile counts alone, OnHeroChanged skips the minimap and OnEdgeClicked
    /// ignores edge clicks.
    /// </summary>
    public bool HUBMap;
    public bool isFalling = false;
    public bool isDead = false;

    /// <summary>
    /// Buckets current Health into a label; for example 35 gives "21-40", 60 gives "41-60" and 61
    /// gives "60+".
    /// </summary>
    public string HealthBracket
    {
        get
        {
            // Health at zero or below falls into "<10", and so does 10, which "11-20" leaves out.
            if (Health <= 10)
            {
                return "<10";
            }
            if (Health <= 20)
            {
                return "11-20";
            }
            if (Health <= 40)
            {
                return "21-40";
            }
            if (Health <= 60)
            {
                return "41-60";
            }
            return "60+";
        }
    }

    /// <summary>
    /// Any gain plays a chime, the major one once the gain reaches 30 (10 to 45 is a gain of 35, so
    /// major), and a loss plays nothing. Negative values are stored as 0, but the sound is chosen
    /// from the unclamped difference.
    /// </summary>
    public int Scrap
    {
        get { return scrap; }
        set
        {
            int dif = value - scrap;
            if (dif > 0)
            {
				if(dif < 30)
				{
                	AudioManager.TriggerEvent("Play_UIChaching", gameObject);
				}
				else
				{
					AudioManager.TriggerEvent("Play_UIChachingMajor", gameObject);
				}
			}
            scrap = (value < 0) ? 0 : value;
            OnHeroChanged();
        }
    }

    /// <summary>
    /// Adding dif to crystal leaves it equal to value, so this works as a plain assignment with no
    /// floor at zero; the gain sound is triggered with a null game object instead of the hero.
    /// </summary>
    public int Crystal
    {
        get { return crystal; }
        set
        {
            int dif = value - crystal;
            if (dif > 0)
            {
                AudioManager.TriggerEvent("Play_UIChachingMystical", null);
            }
            crystal += dif;
			OnHeroChanged();
        }
    }

    /// <summary>
    /// Goes through Crystal so the gain sound and OnHeroChanged both fire.
    /// </summary>
    void GainCrystal(int amount)
    {
        Crystal += amount;
    }
    
    public int GekkoCredits
    {
        get { return gekkoCredits; }
        set { gekkoCredits = value; }
    }

    /// <summary>
    /// Caps health at maxHealth but sets no lower bound, so damage can push it below zero, which
    /// TakeDamage reads as death. The sound engine's Health parameter gets the ratio, e.g. 45 of 90
    /// sends 0.5.
    /// </summary>
    public int Health
    {
        get { return health; }
        set
        {
            health = value;
            if (health > maxHealth)
            {
                health = maxHealth;
            }
				AkSoundEngine.SetRTPCValue("Health", ((float)health / maxHealth));
            OnHeroChanged();
        }
    }

    /// <summary>
    /// Only the maximum changes; current health is neither raised nor trimmed until the next Health
    /// write clamps it.
    /// </summary>
    public int MaxHealth
    {
        get { return maxHealth; }
        set
        {
            int dif = value - maxHealth;
            maxHealth = value;
            // The stat-down sound plays only when the maximum falls.
            if (dif >= 0)
            {
                AudioManager.TriggerEvent("Play_UIStatUp", gameObject);
            }
            else
            {
                AudioManager.TriggerEvent("Play_UIStatDown", gameObject);
            }
            OnHeroChanged();
        }
    }

    public int _baseMaxHealth = 100;

    public int xp;
    /// <summary>
    /// Any write, including XP += n, leaves xp at 0 and only broadcasts OnHeroChanged.
    /// </summary>
    public int XP
    {
        get { return xp; }
        set
        {
            xp = 0; // No more xp!
            OnHeroChanged();
        }
    }

	public string heroName = "Clone 001";
	public int level;
	/// <summary>
	/// UpdateResearchLevel reads startingLevel to work out how many levels were gained this run.
	/// </summary>
	public int startingLevel;
	
	public int researchLevel;
	public int startingResearchLevel;

	public int researchXP;
	public int startingResearchXP;

    public int viewRange;

    /// <summary>
    /// A non-zero strengthOverride replaces the stored value when read, but the setter always
    /// writes _strength and TotalStrength ignores the override. Each write reports the raw stat and
    /// at most one achievement, checked from the highest threshold down: 45 passes 40 and reports
    /// only achv_str_20.
    /// </summary>
    public int strength 
	{ 
		get 
		{ 
			if(strengthOverride != 0)
			{
				return strengthOverride;
			}
			return _strength;
		} 
		
		set 
		{ 
			_strength = value;
            GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportStat(_strength, "str");
            if (_strength >= 80)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_str_30");
            }
            else if (_strength >= 40)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_str_20");
            }
            else if (_strength >= 20)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_str_10");
            }
			OnHeroChanged();
		} 
	}
	
	public int _baseStrength = 3;
	/// <summary>
	/// Public backing field; DeserializeFromString writes it directly, skipping the sound and
	/// OnHeroChanged of the property.
	/// </summary>
	public int _tempStrength;
	/// <summary>
	/// The sound follows the sign of the new value, not the direction of the change, so setting 0
	/// plays the stat-down sound even when coming up from a negative value.
	/// </summary>
	public int tempStrength
	{
		get { return _tempStrength; }
		set
		{
			_tempStrength = value;
			if (value > 0)
			{
				AudioManager.TriggerEvent("Play_UIStatUp", gameObject);
			}
			else
			{
				AudioManager.TriggerEvent("Play_UIStatDown", gameObject);
			}
            OnHeroChanged();
		}
	}
    
	/// <summary>
	/// Same pattern as strength: a non-zero witsOverride wins when read, while writes go to _wits,
	/// report the stat and give one achievement for reaching 20, 40 or 80.
	/// </summary>
	public override int wits 
	{ 
		get 
		{ 
			if(witsOverride != 0)
			{
				return witsOverride;
			}
			return _wits;
		} 
		
		set 
		{    
			_wits = value;
            GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportStat(_wits, "wits");
            if (_wits >= 80)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_wits_30");
            }
            else if (_wits >= 40)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_wits_20");
            }
            else if (_wits >= 20)
            {
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_wits_10");
            }
			OnHeroChanged();
		} 
	}
	
	public int _baseWits = 3;
	public int _tempWits;
	public int tempWits 
	{ 
		get { return _tempWits; } 
		set 
		{
			_tempWits = value;
			if (value > 0)
			{
				AudioManager.TriggerEvent("Play_UIStatUp", gameObject);
			}
			else
			{
				AudioManager.TriggerEvent("Play_UIStatDown", gameObject);
			}
            OnHeroChanged();
		} 
	}

	/// <summary>
	/// Like strength, but writes report no stat and play no sound.
	/// </summary>
	public int fate 
	{ 
		get 
		{
			if(fateOverride != 0)
			{
				return fateOverride;
			}
			return _fate;
		} 
		
		set 
		{ 
			_fate = value;
            OnHeroChanged();
		} 
	}
    
	public int _baseFate = 3;
	public int _tempFate;
	public int tempFate
	{
		get { return _tempFate; }
		set
		{
			_tempFate = value;
			if (value > 0)
			{
				AudioManager.TriggerEvent("Play_UIStatUp", gameObject);
			}
			else
			{
				AudioManager.TriggerEvent("Play_UIStatDown", gameObject);
			}
            OnHeroChanged();
		}
	}

    /// <summary>
    /// Zero means no override, and any other value is returned by the matching stat getter.
    /// TotalStrength, TotalWits and TotalFate read the underscored fields instead.
    /// </summary>
    public int strengthOverride = 0;
    public int witsOverride = 0;
    public int fateOverride = 0;

    /// <summary>
    /// Read from the equipped weapon only while its amount is positive; the cast expects the weapon
    /// slot to hold WeaponData. Writes are discarded.
    /// </summary>
    public override int armorPiercingAmount
    {
        get
        {
            if (weapon != null && weapon.amount > 0)
            {
                return ((WeaponData)weapon.itemData).armorPiercingAmount;
            }
            return 0;
        }
        set
        {
        }
    }

	/// <summary>
	/// Unarmed damage runs from 2 to 4; writes to this and maxDamage are discarded.
	/// </summary>
	public override int minDamage
	{
        get
        {
            if (weapon != null && weapon.amount > 0)
            {
                return ((WeaponData)weapon.itemData).minDamage;
            }
            return 2;
        }
        set
        {
        }
	}
	
	public override int maxDamage
	{
        get
        {
            if (weapon != null && weapon.amount > 0)
            {
                return ((WeaponData)weapon.itemData).maxDamage;
            }
            return 4;
        }
        set
        {
        }
	}
	
	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, hence the + 1: an unarmed roll is 2,
	/// 3 or 4.
	/// </summary>
	public override int GetDamage
	{
		get
		{
			return UnityEngine.Random.Range(minDamage, maxDamage + 1);
		}
	}

    /// <summary>
    /// Armor defense plus the class defense bonus. With no armor, or an armor entry whose amount is
    /// zero, only the class bonus counts. Writes are discarded.
    /// </summary>
    public override int defense
    {
        get
        {
            if (armor != null && armor.amount > 0)
            {
                return ((ArmorData)armor.itemData).defense + classData.defenseBonus;
            }
            return classData.defenseBonus;
        }
        set
        {
        }
    }
    
    /// <summary>
    /// Scratch total shared by the three bonus getters; each resets it to zero first.
    /// </summary>
    int totalBonus;

    /// <summary>
    /// Adds the strength of the equipped armor and weapon to the strength change of every buff
    /// effect whose type is exactly StatChangeEffect and marked Temporary; subclasses of that
    /// effect are not counted.
    /// </summary>
    public int StrItemBonus
    {
        get
        {
            totalBonus = 0;
            if (armor != null && armor.amount != 0 && armor.itemData != null)
            {
                totalBonus += ((ArmorData)armor.itemData).strength;
            }

            if (weapon != null && weapon.amount != 0 && weapon.itemData != null)
            {
                totalBonus += ((WeaponData)weapon.itemData).strength;
            }
            if (buffs != null)
            {
                if (buffs.Count > 0)
                {
                    foreach (BuffInstance buff in buffs)
                    {
                        for (int x = 0; x < buff.buffData.effects.Count; x++)
                        {
                            if (buff.buffData.effects[x].GetType() == typeof(StatChangeEffect))
                            {
                                StatChangeEffect statEffect = (StatChangeEffect)buff.buffData.effects[x];
                                if (statEffect.type == StatChangeType.Temporary)
                                {
                                    totalBonus += statEffect.strengthChange;
                                }
                            }
                        }
                    }
                }
            }
            return totalBonus;
        }
    }

    /// <summary>
    /// Same sum as StrItemBonus, for wits.
    /// </summary>
    public int WitsItemBonus
    {
        get
        {
            totalBonus = 0;
            if (armor != null && armor.amount != 0 && armor.amount != 0)
            {
                totalBonus += ((ArmorData)armor.itemData).wits;
            }

            if (weapon != null && weapon.amount != 0 && weapon.amount != 0)
            {
                totalBonus += ((WeaponData)weapon.itemData).wits;
            }
            if (buffs != null)
            {
                if (buffs.Count > 0)
                {
                    foreach (BuffInstance buff in buffs)
                    {
                        for (int x = 0; x < buff.buffData.effects.Count; x++)
                        {
                            if (buff.buffData.effects[x].GetType() == typeof(StatChangeEffect))
                            {
                                StatChangeEffect statEffect = (StatChangeEffect)buff.buffData.effects[x];
                                if (statEffect.type == StatChangeType.Temporary)
                                {
                                    totalBonus += statEffect.witsChange;
                                }
                            }
                        }
                    }
                }
            }
            return totalBonus;
        }
    }

    /// <summary>
    /// Same sum again, for fate; this one reads buffs.Count directly, so it expects buffs to be
    /// assigned.
    /// </summary>
    public int FateItemBonus
    {
        get
        {
            totalBonus = 0;
            if (armor != null && armor.amount != 0 && armor.amount != 0)
            {
                totalBonus += ((ArmorData)armor.itemData).fate;
            }

            if (weapon != null && weapon.amount != 0 && weapon.amount != 0)
            {
                totalBonus += ((WeaponData)weapon.itemData).fate;
            }
            if (buffs.Count > 0)
            {
                foreach (BuffInstance buff in buffs)
                {
                    for (int x = 0; x < buff.buffData.effects.Count; x++)
                    {
                        if (buff.buffData.effects[x].GetType() == typeof(StatChangeEffect))
                        {
                            StatChangeEffect statEffect = (StatChangeEffect)buff.buffData.effects[x];
                            if (statEffect.type == StatChangeType.Temporary)
                            {
                                totalBonus += statEffect.fateChange;
                            }
                        }
                    }
                }
            }
            return totalBonus;
        }
    }

    /// <summary>
    /// Clamped at zero: base 5, class bonus 1, temporary -10 and items 2 add to -2, so 0 is
    /// returned.
    /// </summary>
    public override int TotalStrength
    {
        get
        {
            return Mathf.Max(0, _strength + classData.strBonus + _tempStrength + StrItemBonus);
        }
    }

    public override int TotalWits
    {
        get
        {
            return Mathf.Max(0, _wits + classData.witsBonus + _tempWits + WitsItemBonus);
        }
    }

    public override int TotalFate
    {
        get
        {
            return Mathf.Max(0, _fate + classData.fateBonus + _tempFate + FateItemBonus);
        }
    }
    
    [SerializeField]
    public override float baseDodge
    {
        get { return 10 + (_wits / 2f); }
    }
    
    public override float totalDodge
    {
        get { return 10 + (TotalWits / 2f); }
    }

    public float nextDodge
    {
        get { return 10 + ((_wits + 2f) / 2f); }
    }
    public float nextTotalDodge
    {
        get { return 10 + ((TotalWits + 2f) / 2f); }
    }

    /// <summary>
    /// A quarter point of critical chance per point of total fate, so 10 fate gives 2.5.
    /// </summary>
    public float baseCritical
    {
        get { return TotalFate / 4f; }
    }

    /// <summary>
    /// Research XP needed per research level, indexed by researchLevel; UpdateResearchLevel uses
    /// the last entry for any level past the end.
    /// </summary>
    public int[] researchLevelUp = new int[] { 0, 5, 10, 15, 15, 15, 20, 20, 20, 20, 25, 25, 25, 25, 25, 30, 30, 30, 30, 35 };

	/// <summary>
	/// Scrap cost of each level step, spent by LevelUp; XpToNextLevelRatio reads the same table as
	/// step boundaries.
	/// </summary>
	public List<int> levelUp = new List<int>() { 0, 2, 50, 100, 300, 750, 1200, 3000, 10000 };
    public List<int> strCost = new List<int>() { 0, 2, 50, 100, 300, 750, 1200, 3000, 10000 };
    public List<int> witsCost = new List<int>() { 0, 2, 50, 100, 300, 750, 1200, 3000, 10000 };
    public List<int> healthCost = new List<int>() { 0, 2, 50, 100, 300, 750, 1200, 3000, 10000 };

    public GameObject lastAttacker;
    public bool isInCombat;

    /// <summary>
    /// Current status. The Status setter also records it in statusList, while DeserializeFromString
    /// assigns this field directly.
    /// </summary>
    private StatusInstance status;
	
	/// <summary>
	/// A null value logs an error and keeps the current status, loading the default from Resources
	/// only when there is none yet. The resulting status is added to statusList unless an entry
	/// with the same statusData name is already there, so the list holds one entry per status name.
	/// </summary>
	public StatusInstance Status 
	{ 
		get { return status;} 
		set
		{
			if(value == null)
			{
				Debug.LogError("Status Assignment failed: Status data is null! Using default value.");
				if(status == null)
					status = new StatusInstance(Resources.Load("Hero/Statuses/Curious") as Status);
			}
			else
			{
				status = value;
			}
			
			StatusInstance findStat = statusList.Find(xx => xx.statusData.name == status.statusData.name);
			if(findStat == null)
				statusList.Add(status);
			OnHeroChanged();
		}
	}
	
	public List<StatusInstance> statusList = new List<StatusInstance>();
    public List<BuffInstance> buffs;

    /// <summary>
    /// An empty slot is an ItemInstance whose itemData is null. TakeTurn, AttackTarget and
    /// SerializeToString read weapon.itemData and armor.itemData directly, so both fields are
    /// expected to hold an instance at all times.
    /// </summary>
    public ItemInstance weapon;
    public ItemInstance armor;
    [SerializeField]
    public List<ItemInstance> inventory;
    public List<string> discoveredItems = new List<string>();
    /// <summary>
    /// Counts inventory entries, not units: a stack counts as one slot.
    /// </summary>
    public int maximumInventoryCapacity = 10;

    /// <summary>
    /// Spawned by DropItem; when it is null, DropItem still takes the item away and spends the turn
    /// but puts nothing on the map.
    /// </summary>
    public GameObject itemDropPrefab;
    
    private CompanionInstance _companion;
    /// <summary>
    /// Before a new value is stored, the current companion's spawned instance is sent Die if it has
    /// both a prefab and an instance, so replacing or clearing the companion kills the one on the
    /// map.
    /// </summary>
    public CompanionInstance companion
	{
		get { return _companion; }
		set 
		{
            Debug.Log("Assigning something to companion slot");
			if(_companion != null)
			{
				if(_companion.prefab != null)
				{
					if(_companion.instance != null)
					{
						_companion.instance.SendMessage("Die", DeathType.Normal, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			_companion = value;
		}
	}
	
	/// <summary>
	/// Clears the slot through the setter, so a spawned companion is sent Die.
	/// </summary>
	public void KillCompanion()
	{
		companion = null;
	}

    /// <summary>
    /// Writes the run state as "{key : value, ...}" with lists in square brackets. After each list,
    /// TrimEnd drops trailing commas and spaces, so "a, b, " becomes "a, b" and an empty list stays
    /// "[]". Values are not quoted. DeserializeFromString reads most of these keys back, and the
    /// SceneLoader's item sprite table is stored with them.
    /// </summary>
    public string SerializeToString()
    {
        string ret = "{";
        ret += "skin : "+GetComponent<HeroAnimationManager>().HeroAnimationPrefab.name+", ";
        ret += "location : "+GetComponent<LocatableObject>().location.ToString()+", ";
        ret += "levelDepth : "+levelDepth+", ";
        ret += "health : "+health+", ";
        ret += "xp : "+xp+", ";
        ret += "totalTiles : "+totalTiles+", ";
        ret += "tempStrength : "+_tempStrength+", ";
        ret += "tempWits : "+_tempWits+", ";
        ret += "tempFate : "+_tempFate+", ";
        ret += "abilityUses : "+abilityUses+", ";
        
        // With no status, or one without data, no status key is written and a reloaded hero keeps
        // the prefab's status.
        if(status != null)
        {
            if(status.statusData != null) 
            {
                ret += "status : "+status.statusData.statusName+", ";
            }
        }
        else
        {
            Debug.Log ("Status is null");
        }
        ret += "statusList : [";
		for(int x = 0; x < statusList.Count; x++)
		{
			if(statusList[x] != null)
			{
				if(statusList[x].statusData != null)
				{
					ret += statusList[x].statusData.statusName+", ";
				}
			}
			else
			{
				Debug.Log ("Stat is null!");
			}
		}

        ret = ret.TrimEnd(',',' ');
		ret += "]";
        ret += ", buffs : [";
        for (int x = 0; x < buffs.Count; x++)
        {
            ret += buffs[x].SerializeToString() + ", ";
        }

        ret = ret.TrimEnd(',', ' ');
        ret += "]";

        ret += ", inventory : [";
        for (int x = 0; x < inventory.Count; x++)
        {
            ret += inventory[x].SerializeToString() + ", ";
        }
        ret = ret.TrimEnd(',', ' ');
        ret += "]";

        ret += ", discoveredItems : [";
        for (int x = 0; x < discoveredItems.Count; x++)
        {
            ret += discoveredItems[x] + ", ";
        }
        ret = ret.TrimEnd(',', ' ');
        ret += "]";
				
				// A slot is written only when it holds item data, so an empty slot has no key and
				// the reloaded hero keeps the prefab's slot.
				if(weapon.itemData != null)
				{
					ret += ", weapon : "+weapon.SerializeToString();
				}
				
				if(armor.itemData != null)
				{
					ret += ", armor : " + armor.SerializeToString();
				}

				ItemSpriteTable itemSpriteTable = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().ItemSpriteTable;
				
				ret += ", mysteryItemSprites : " + itemSpriteTable.SerializeToString();
		
				ret += ", isFalling : " + isFalling;

		ret += "}";

        return ret;
    }
    
    /// <summary>
    /// Returns the deviceID entry, or null when the string carries none.
    /// </summary>
    public static string DeserializeDeviceID(string serializedHero)
    {
        Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedHero);
        if (dict.ContainsKey("deviceID"))
        {
            return dict["deviceID"];
        }

        return null;
    }
    
    /// <summary>
    /// Builds a new hero from the cached prefab and fills it from the string. skin, location,
    /// health, totalTiles, the three temp stats, buffs, inventory and discoveredItems are read with
    /// the dictionary indexer, so a string missing any of them throws KeyNotFoundException; the
    /// other keys are optional. Stats are written to backing fields, so no sounds, clamping or
    /// OnHeroChanged run while loading.
    /// </summary>
    public static HeroInstance DeserializeFromString(string serializedHero)
    {
        HeroInstance newHero = (UnityEngine.Object.Instantiate(ResourceCache.GetHeroPrefab()) as GameObject).GetComponent<HeroInstance>();
        Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedHero);
        // The skin value is a prefab name looked up under Animations in Resources.
        newHero.GetComponent<HeroAnimationManager>().HeroAnimationPrefab = Resources.Load("Animations/"+dict["skin"]) as GameObject;
        newHero.GetComponent<LocatableObject>().location = MapCoordinate.FromString(dict["location"]);
        if(dict.ContainsKey("levelDepth"))
		{
			newHero.levelDepth = Convert.ToInt32(dict["levelDepth"]);
		}
		newHero.health = Convert.ToInt32(dict["health"]);
        newHero.totalTiles = Convert.ToInt32(dict["totalTiles"]);
        newHero._tempStrength = Convert.ToInt32(dict["tempStrength"]);
        newHero._tempWits = Convert.ToInt32(dict["tempWits"]);
        newHero._tempFate = Convert.ToInt32(dict["tempFate"]);

		if(dict.ContainsKey("abilityUses")) {
			newHero.abilityUses = Convert.ToInt32(dict["abilityUses"]);
		} else {
			newHero.abilityUses = 1;
		}
        
		// Names that resolve to no StatusData are skipped, and a name already in the list is not
		// added twice.
		if(dict.ContainsKey("statusList"))
		{
			foreach (var statusString in JSONHelper.ConvertStringToList(dict["statusList"]))
			{
                StatusInstance tmpStatus = new StatusInstance(ResourceCache.GetStatusData(statusString));
                Debug.Log(statusString);
                if (tmpStatus.statusData == null)
                {
                    continue;
                }
                StatusInstance findStat = newHero.statusList.Find(x => x.statusData.name == tmpStatus.statusData.name);
                if (findStat == null)
                {
                    Debug.Log("ADDING STATUS: " + tmpStatus.statusData.name);
                    newHero.statusList.Add(tmpStatus);
                }
			}
		}

        // Each restored buff ticks once on the new hero as soon as it is added, before inventory
        // and equipment are restored.
        foreach (var buffString in JSONHelper.ConvertStringToList(dict["buffs"]))
        {
            BuffInstance addBuff = BuffInstance.DeserializeFromString(buffString);
            newHero.buffs.Add(addBuff);
            addBuff.Tick(newHero.gameObject);
        }

		ItemSpriteTable itemSpriteTable = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().ItemSpriteTable;

		// Restores the shared sprite table only when the key is present; otherwise the table keeps
		// what the SceneLoader already holds.
		if(dict.ContainsKey("mysteryItemSprites"))
			itemSpriteTable.DeserializeFromString(dict["mysteryItemSprites"]);
		
		foreach (var itemString in JSONHelper.ConvertStringToList(dict["inventory"]))
        {
            newHero.inventory.Add(ItemInstance.DeserializeFromString(itemString));
        }

        foreach (var itemString in JSONHelper.ConvertStringToList(dict["discoveredItems"]))
        {
            newHero.discoveredItems.Add(itemString);
        }

        if (dict.ContainsKey("weapon"))
        {
            newHero.weapon = ItemInstance.DeserializeFromString(dict["weapon"]);
        }
        if (dict.ContainsKey("armor"))
        {
            newHero.armor = ItemInstance.DeserializeFromString(dict["armor"]);
        }
        
        Debug.Log("Assigning current status");
        // An unknown status name falls back to the Curious status data. The field is assigned
        // directly, so the restored status is in statusList only if the saved list contained it.
        if (dict.ContainsKey("status"))
        {
            StatusInstance statusExists = new StatusInstance(ResourceCache.GetStatusData(dict["status"]));

            if (statusExists.statusData != null)
            {
                newHero.status = statusExists;
                Debug.Log("NEW STATUS: " + newHero.status.statusData.name);
            }
            else {
                newHero.status = new StatusInstance(ResourceCache.GetStatusData("Curious"));
            }
        }
        
        // Goes through the companion setter, so any companion the prefab already held would be
        // sent Die.
        if (dict.ContainsKey("companion"))
        {
            newHero.companion = CompanionInstance.DeserializeFromString(dict["companion"]);
        }
		if (dict.ContainsKey("isFalling"))
        {
            newHero.isFalling = Convert.ToBoolean(dict["isFalling"]);
        }
        return newHero;
    }

    /// <summary>
    /// Start, Fall, UseTeleporter and Die set lockTurn on it; ConsumeItem, DropItem and the ability
    /// clicks call AdvanceTurn for actions that start at once.
    /// </summary>
    public TurnHandler turnHandler;
    public PathRenderer pathRenderer;

    private HeroActionType _actionType;
    /// <summary>
    /// Clearing the action also hides the path, so pathRenderer has to be assigned before any
    /// action ends.
    /// </summary>
    public HeroActionType actionType
    {
        get { return _actionType; }
        set
        {
            if (value == HeroActionType.None)
            {
                pathRenderer.DeactivatePath();
            }
            _actionType = value;
        }
    }

    [HideInInspector]
    public MapCoordinate destination;
    [HideInInspector]
    public GameObject combatTarget;
    [HideInInspector]
    public PlaceableObjectInstance interactTarget;

    private ItemInstance selectedItem;
    /// <summary>
    /// Self-targetable items other than guns are used at once: ConsumeItem targets the hero and
    /// advances the turn. Every other item asks the TargetSystem object for a target overlay.
    /// </summary>
    public ItemInstance SelectedItem
    {
        get { return selectedItem; }
        set
        {
            selectedItem = value;

            if (selectedItem == null)
            {
                return;
            }

            if ((selectedItem.itemData.targetMask & ItemTargetOption.Self) != 0 && selectedItem.itemData.itemType != ItemType.Gun)
            {
                ConsumeItem();
            }
            else
            {
                GameObject.Find("TargetSystem").SendMessage("AddTargetOverlay", (ItemData)selectedItem.itemData, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    [HideInInspector]
    public GameObject itemTarget;

    /// <summary>
    /// Cleared by each Set*Action and at the end of every Move turn, so the next TakeTurn plans a
    /// fresh path; Attack and Interact keep it while the hero is still walking.
    /// </summary>
    private bool foundPath;
    [HideInInspector]
    public bool isTakingTurn;
    /// <summary>
    /// Set by the ability click handlers and cleared at the end of every TakeTurn.
    /// </summary>
    public bool isUsingItemAbility = false;
    /// <summary>
    /// While true, TakeDamage does not stop the hero or cancel the action, and a finished Move
    /// keeps its action. OnPathBlockedByEnemy sets it; it is cleared when an attack finishes or its
    /// target is gone.
    /// </summary>
    public bool autoAttack = false;

    public GameObject teleportParticlePrefab;

    /// <summary>
    /// Damage dealt by Fall when health is at or below it; Start raises it to 1000 on a mission's
    /// final level.
    /// </summary>
    public int fallDamage = 75;

    /// <summary>
    /// Set by UpdateResearchLevel to the levels gained this run plus one.
    /// </summary>
    [HideInInspector]
    public int researchXPGained;
	[HideInInspector]
	private int researchXPIndex;
    [HideInInspector]
    public bool isLevelingUp;

    /// <summary>
    /// Result of the last AttackTarget roll; OnAttackImpactSpawn applies the weapon's own attack
    /// only when it hit.
    /// </summary>
    private bool hitTarget;

    /// <summary>
    /// Uses the selected item on the hero and advances the turn at once; if the target check fails,
    /// the selection is cleared and the turn still advances with whatever action was pending.
    /// </summary>
    public void ConsumeItem()
    {
        SetUseItemAction(gameObject);
        turnHandler.AdvanceTurn();
    }

    /// <summary>
    /// Writes the field instead of SelectedItem, so even a self-targetable item gets a target
    /// overlay instead of being used at once.
    /// </summary>
    public void ThrowItem(ItemInstance item)
    {
        selectedItem = item;
        GameObject.Find("TargetSystem").SendMessage("AddTargetOverlay", (ItemData)selectedItem.itemData, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Records the starting typeMask in baseTypeMask and starts with no selected item and no UI
    /// listeners.
    /// </summary>
    public void Awake()
    {
        
        baseTypeMask = typeMask;
        locatableObj = GetComponent<LocatableObject>();
		uiListeners = new List<GameObject>();
        selectedItem = null;
    }

    /// <summary>
    /// Runs as a coroutine while turnHandler.lockTurn holds turns back. It waits at most 0.5 s for
    /// the current animation, spawns the companion, applies fall damage carried from the previous
    /// level, reports depth achievements and raises fall damage on a mission's final level before
    /// unlocking turns.
    /// </summary>
    IEnumerator Start()
    {
        turnHandler.lockTurn = true;
		heroMover = GetComponent<MovingObject>();
        locatableObj = GetComponent<LocatableObject>();
		sfx = GetComponent<SFXManager>();
		
		
		if(HUBMap)
		{
			GetComponent<HeroAnimationManager>().isPolymorphed = false;
		}
		GetComponent<HeroAnimationManager>().Init();
		
		isDead = false;
        isInCombat = false;

        if (teleportParticlePrefab != null)
        {
            if (!isFalling)
            {
                // Particles sit at a fixed local offset and are parented to the hero so they
                // follow it; they are skipped when arriving by a fall.
                GameObject spawnTeleport = (GameObject)Instantiate(teleportParticlePrefab, transform.position + new Vector3(-42, 62, -79), Quaternion.identity);
                spawnTeleport.transform.parent = transform;
                spawnTeleport.transform.localPosition = new Vector3(-42, 62, -79);
            }
        }

		// The loop ends when OnAnimationFinished clears the flag or after 0.5 s of frames,
		// whichever comes first.
		playingAnimation = true;
		float timeToWait = 0.0f;
		while(playingAnimation)
		{
		yield return null;
			timeToWait += Time.deltaTime;
			if(timeToWait >= 0.5f)
			{
			break;
			}
		}
		
		if (companion != null)
        {
            if (companion.prefab != null)
            {
                Debug.Log("Spawning companion");
                companion.SpawnCompanion();

				if(!HUBMap)
				{
					// The class pet bonus raises the companion's max health by the rounded-up
					// fraction, e.g. 30 with 0.25 becomes 30 + 8 = 38. On depth 1 the companion
					// starts full; deeper it keeps the health saved in CompanionInstance.
					if(classData.petHealthBonus && !HUBMap)
					{
						companion.instance.GetComponent<EnemyInstance>().maxHealth += Mathf.CeilToInt(companion.instance.GetComponent<EnemyInstance>().maxHealth * classData.petHealthBonusAmount);
						if(levelDepth == 1)
						{
							companion.instance.GetComponent<EnemyInstance>().Health = (companion.instance.GetComponent<EnemyInstance>().maxHealth);
						}
						else
						{
							companion.instance.GetComponent<EnemyInstance>().Health = (companion.health);
						}
					}
					else
					{
                    	companion.instance.GetComponent<EnemyInstance>().Health = (companion.health);
					}
				}
            }
        }

        Debug.Log("Companion spawning attempt finished");

		if(HUBMap)
		{
			isFalling = false;	
		}

        // A fall that did not kill the hero in Fall (health above fallDamage) finished the level
        // with isFalling set, so the 75 damage lands here on arrival: with 80 health the hero
        // arrives with 5.
        if (isFalling)
        {
            TakeDamage(new AttackEvent(gameObject, 75, DamageType.None, false, false, false));

            GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathfall");

            isFalling = false;
        }
        // Matches every multiple of 5 up to 25, depth 0 included.
        if (levelDepth % 5 == 0 && levelDepth <= 25)
        {
            GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_distance_" + levelDepth);
        }
        // 1000 makes Fall's health <= fallDamage test pass for any health up to 1000, so falling
        // on the final mission level kills.
        if(MissionSelectorManager.currentMissionInfo != null)
		{
			if(MissionSelectorManager.currentMissionInfo.missionType == MissionType.Mission)
			{
				if(MissionSelectorManager.currentMissionInfo.finalLevel == levelDepth)
				{
					fallDamage = 1000;
				}
			}
		}

        turnHandler.lockTurn = false;
    }

    /// <summary>
    /// Buffs are keyed by buffName. A match only resets turnsRemaining to duration + 1 on every
    /// matching entry and the passed instance is dropped; otherwise the new instance is appended.
    /// </summary>
    public void AddBuff(BuffInstance buffInst)
    {
        bool buffFound = false;
        int foundBuffIndex = 0;
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].buffData.buffName == buffInst.buffData.buffName)
            {
                buffs[i].turnsRemaining = buffInst.buffData.duration + 1;
                buffFound = true;
                foundBuffIndex = i;
            }
        }

        if (!buffFound)
        {
            buffs.Add(buffInst);
            foundBuffIndex = buffs.Count - 1;
        }
        OnHeroChanged();
    }


    /// <summary>
    /// Only the first entry with that name is removed, after its OnEffectRemoved runs on the hero.
    /// </summary>
    public void RemoveBuff(BuffData buff)
    {
        Debug.Log(buff.buffName + ": Removing buff");
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].buffData.buffName == buff.buffName)
            {
                buffs[i].buffData.OnEffectRemoved(gameObject);
                buffs.RemoveAt(i);
                break;
            }
        }
        OnHeroChanged();
    }
    
    /// <summary>
    /// Returns the index the item ended up at, or -1 when the inventory is full, in which case only
    /// a beep and a message follow and listeners are not told. A stackable item merges into the
    /// first entry with the same itemData and fewer than 5 units, adding its whole amount, so 4
    /// plus 3 makes a stack of 7.
    /// </summary>
    public int AddToInventory(ItemInstance newItem, bool updateUIInstantly = false)
    {
        int newItemIndex = -1;

        if (newItem.itemData.canBeStacked)
        {
            ItemInstance stackableItem = inventory.Find(delegate(ItemInstance tempItem)
                {
                    return tempItem.itemData == newItem.itemData && tempItem.amount < 5;//For now, stacks of items are limited to 5.
                });

            if (stackableItem != null)
            {
                stackableItem.amount += newItem.amount;
                newItemIndex = inventory.IndexOf(stackableItem);
                AudioManager.TriggerEvent("Play_ItemEvent", gameObject);
            }
            else
            {
                if (inventory.Count >= maximumInventoryCapacity)
                {
                    AudioManager.TriggerEvent("Beep1", gameObject);
                    GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), transform.position + new Vector3(0, 170, 0), false);
                    return newItemIndex;
                }
                else
                {
                    inventory.Add(newItem);
                    newItemIndex = inventory.Count - 1;// list is 0 indexed, and count is number of items.
                    if (newItem.itemData.itemType == ItemType.Weapon)
                    {
                        // Weapons are logged as discovered only when they take a new slot, not
                        // when merged into a stack.
                        DataLogManager.DiscoverWeapon(newItem.itemData.refID);
                    }
                    AudioManager.TriggerEvent("Play_ItemEvent", gameObject);
                }

            }
        }
        else
        {
            if (inventory.Count >= maximumInventoryCapacity)
            {
                AudioManager.TriggerEvent("Beep1", gameObject);
                GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_inventoryFull"), transform.position + new Vector3(0, 170, 0), false);
                return newItemIndex;
            }
            else
            {
                inventory.Add(newItem);
                newItemIndex = inventory.Count - 1;// list is 0 indexed, and count is number of items.
                if (newItem.itemData.itemType == ItemType.Weapon)
                {
                    DataLogManager.DiscoverWeapon(newItem.itemData.refID);
                }

                AudioManager.TriggerEvent("Play_ItemEvent", gameObject);
            }
        }

        // With updateUIInstantly, listeners get -1 instead of the new index.
        if (updateUIInstantly)
        {
            OnInventoryChanged();
        }
        else
        {
            OnInventoryChanged(newItemIndex);
        }

        // Logs discovery for potions and pets (both as consumables) and for guns.
        switch (newItem.itemData.itemType)
        {

            case ItemType.Potion: DataLogManager.DiscoverConsumable(newItem.itemData.refID); break;
            case ItemType.Gun: DataLogManager.DiscoverGun(newItem.itemData.refID); break;
            case ItemType.Pet: DataLogManager.DiscoverConsumable(newItem.itemData.refID); break;
        }


        

        return newItemIndex;
    }

    /// <summary>
    /// Listeners are told with -1, the same as a general refresh.
    /// </summary>
    public void RemoveFromInventory(ItemInstance oldItem)
    {
        inventory.Remove(oldItem);
        OnInventoryChanged();
    }

    /// <summary>
    /// Listeners receive the index of a newly added item, or -1; the hero's head, weapon and armor
    /// visuals are refreshed on every call.
    /// </summary>
    public void OnInventoryChanged(int newItemIndex = -1)
    {
        for (int x = 0; x < uiListeners.Count; x++)
        {
            uiListeners[x].SendMessage("OnHeroInventoryChanged", newItemIndex, SendMessageOptions.DontRequireReceiver);
        }
        GetComponent<HeroAnimationManager>().SetHeadWeaponsAndArmor();
    }

    /// <summary>
    /// The prefab is found by stripping "(Clone)" from the instance name and loading it from
    /// Enemies/Companions in Resources. Assigning through the companion setter sends Die to any
    /// companion already spawned, and the new one is registered as the EnemyHandler's follower.
    /// </summary>
    public void AddCompanion(GameObject companionObject)
    {
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().EnemyHandler.follower = companionObject.GetComponent<EnemyInstance>();

        CompanionInstance newCompanion = new CompanionInstance();
        newCompanion.name = companionObject.name.Replace("(Clone)",string.Empty);
        newCompanion.enemyName = companionObject.GetComponent<EnemyInstance>().enemyName;
        newCompanion.distanceFound = levelDepth;
        newCompanion.instance = companionObject;
        newCompanion.prefab = Resources.Load("Enemies/Companions/"+companionObject.name.Replace("(Clone)",string.Empty)) as GameObject;
        companion = newCompanion;
        DataLogManager.DiscoverCompanion(companionObject.GetComponent<EnemyInstance>().refID);
        GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, companionObject.GetComponent<EnemyInstance>().iosCompAchCode);

    }

    /// <summary>
    /// Fades the drawn path, starting from the hero's tile and world position.
    /// </summary>
    public void FadePath()
    {
        pathRenderer.FadePath(locatableObj.location, transform.position);
    }

    /// <summary>
    /// Each Set*Action call only records the target and clears foundPath; nothing moves until
    /// TakeTurn runs.
    /// </summary>
    public void SetMoveAction(MapCoordinate coords)
    {
        destination = coords;
        actionType = HeroActionType.Move;
        foundPath = false;
    }

    public void SetAttackAction(EnemyInstance target)
    {
        // A dead target is ignored, leaving the previous action pending.
        if (target.aiState == EnemyAIState.Dead) return;

        combatTarget = target.gameObject;
        actionType = HeroActionType.Attack;
        foundPath = false;
    }

    /// <summary>
    /// Counts fog tiles that are revealed and lie on real map tiles, adding to both totalTiles and
    /// discoveredTiles without resetting them, so calls from FinishLevel build a running total
    /// across levels. totalTiles is saved with the hero and used for the experience high score.
    /// </summary>
    public void CalculateMapDiscovery()
    {
        Debug.Log("Calculating map discovery");
        FogSystem fogSystem = GameObject.FindGameObjectWithTag("Fog").GetComponent<FogSystem>();
        MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
        foreach(KeyValuePair<MapCoordinate, FogInstance> x in fogSystem.fogTiles)
        {
            if(map.GetTile(x.Key) != null)
            {
                if (x.Value.revealed)
                {
                    totalTiles++;
                    discoveredTiles++;
                }
            }
        }
    }

    public void SetInteractAction(PlaceableObjectInstance target)
    {
        interactTarget = target;
        actionType = HeroActionType.Interact;
        foundPath = false;
    }

    public int discoveredTiles;
    public int totalTiles;

    /// <summary>
    /// With no uses left only OnHeroChanged runs. The store-on-ship ability opens the send-back
    /// window and spends no use here. Otherwise the buff at abilityLevel is applied when the class
    /// has buffs; failing that, the effect at abilityLevel goes to the spawned companion when
    /// ApplyAbilityToPet is set, and to the hero. A use is spent either way, and also when the
    /// class has neither list.
    /// </summary>
    public void UseClassAbility()  {
        if(abilityUses > 0) {
            if(classData.storeItemOnShipAbility) {
                GameObject UIRoot = GameObject.FindGameObjectWithTag("UIRoot");
                UIRoot.SendMessage("ShowSendBackWindow", abilityLevel, SendMessageOptions.DontRequireReceiver);
            } else {
                if(classData.buffs.Count > 0)
				{
                	AddBuff(new BuffInstance(classData.buffs[abilityLevel],gameObject,gameObject));
				}
				else
				{
					if(classData.abilityEffect.Count > 0)
					{
						if(classData.ApplyAbilityToPet)
						{
							if(companion != null)
							{
								if(companion.prefab != null)
								{
									classData.abilityEffect[abilityLevel].OnEffectApplied(companion.instance.gameObject, gameObject);
								}
							}
						}
						classData.abilityEffect[abilityLevel].OnEffectApplied(gameObject,gameObject);
					}
				}
                abilityUses--;
            }
        }
        OnHeroChanged();
    }

    /// <summary>
    /// Returns quietly with no selection. An invalid target clears the backing field, not through
    /// SelectedItem, and leaves actionType as it was.
    /// </summary>
    public void SetUseItemAction(GameObject target)
    {
        if (selectedItem == null || selectedItem.itemData == null) return;

        if (selectedItem.itemData.IsValidTarget(target))
        {
            Debug.Log("valid target. attempting to use item");
            itemTarget = target;
            actionType = HeroActionType.UseItem;
            foundPath = false;
        }
        else
        {
            Debug.Log("Invalid target");
            selectedItem = null;
        }
    }

    /// <summary>
    /// Passes true so the item's ability target rules are checked; a failed check clears the
    /// selection just as in SetUseItemAction.
    /// </summary>
    public void SetUseItemAbilityAction(GameObject target)
    {
        if (selectedItem.itemData.IsValidTarget(target, true))
        {
            itemTarget = target;
            actionType = HeroActionType.UseItemAbility;
            foundPath = false;
        }
        else
        {
            selectedItem = null;
        }
    }

    /// <summary>
    /// Removes every inventory entry whose refID contains the given text, without telling
    /// listeners; FinishLevel calls it before saving.
    /// </summary>
    public void RemoveGlyph()
    {
        List<ItemInstance> glyphs = inventory.FindAll(delegate(ItemInstance tempItem)
                {
                    return tempItem.itemData.refID.Contains("item_glyph_chunk") == true;
                });
        foreach (ItemInstance glyph in glyphs)
        {
            inventory.Remove(glyph);
        }
    }

    /// <summary>
    /// Runs the pending action for one turn, then the upkeep that follows every turn whatever the
    /// action: buffs tick and expire, equipped and carried items update by turn, the tile's ground
    /// effect and blight act on the hero, and the map refreshes visibility around it.
    /// </summary>
    public IEnumerator TakeTurn()
    {
        switch (actionType)
        {
            case HeroActionType.Move:
                // The Move case clears foundPath on its way out, so each Move turn plans again
                // from the current tile.
                if (!foundPath)
                {
                    yield return heroMover.StartCoroutine(heroMover.GetPathUsingAStar(destination, true));
                    foundPath = true;
                    pathRenderer.SetPath(heroMover.path, locatableObj.location);
                }

                // An empty path while the destination is elsewhere means no route; the UI
                // manager's PathBlocked gets that tile's world position.
                if (heroMover.path.Count == 0 && destination != locatableObj.location)
                {
                    MapRenderer mapRenderer = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>();
                    GameObject UIRoot = GameObject.FindGameObjectWithTag("UIRoot");
                    if (UIRoot.GetComponent<UIRootManager>() != null)
                    {
                        UIRoot.GetComponent<UIRootManager>().PathBlocked(mapRenderer.ConvertToRealPosition(destination));
                    }
                }

                yield return heroMover.StartCoroutine("MoveAlongPath");

                // Plans again only if something during the move, such as OnPathBlockedByEnemy
                // calling SetAttackAction, cleared foundPath; the new path still heads for
                // destination.
                if (!foundPath)
                {
                    yield return heroMover.StartCoroutine(heroMover.GetPathUsingAStar(destination, true));
                    foundPath = true;
                    pathRenderer.SetPath(heroMover.path, locatableObj.location);
                }

                // Move ends once no path remains, unless autoAttack was set during the move so the
                // pending attack survives.
                if (heroMover.path.Count == 0 && autoAttack == false)
                {
                    actionType = HeroActionType.None;
                }

                
				foundPath = false;
                
				break;

            // The action ends after either branch, so when the target is more than one step away
            // the hero walks this turn and does not strike.
            case HeroActionType.Attack:
                if (combatTarget == null)
                {
                    autoAttack = false;
                    actionType = HeroActionType.None;
                    break;
                }

                destination = combatTarget.GetComponent<LocatableObject>().location;
                if (locatableObj.location.CalculateManhattanDistanceBetweenCoordinates(destination) > 1)
                {
                    if (!foundPath)
                    {
                        // The goal is any tile at Manhattan distance 1 from the target, with
                        // Chebyshev distance minus one as the heuristic.
                        yield return heroMover.StartCoroutine(heroMover.GetPathUsingAStar(coords => coords.CalculateManhattanDistanceBetweenCoordinates(destination) == 1, coords => coords.CalculateChebyshevDistanceBetweenCoordinates(destination) - 1, true));
                        foundPath = true;
                    }
                    pathRenderer.SetPath(heroMover.path, locatableObj.location);
                    yield return heroMover.StartCoroutine("MoveAlongPath");

                }
                else
                {
                    yield return StartCoroutine(AttackTarget(combatTarget.GetComponent<EnemyInstance>()));
                }

                actionType = HeroActionType.None;
                autoAttack = false;
                break;

            case HeroActionType.Interact:
                if (interactTarget == null)
                {
                    actionType = HeroActionType.None;
                    break;
                }

                destination = interactTarget.tile.coordinates;
                {
                    // Range 0 when the hero can stand on the target's tile, otherwise 1 to stand
                    // next to it.
                    int range = (heroMover.CanEnterTile(interactTarget.tile)) ? 0 : 1;

                    if (locatableObj.location.CalculateManhattanDistanceBetweenCoordinates(destination) > range)
                    {
                        if (!foundPath)
                        {
                            yield return heroMover.StartCoroutine(heroMover.GetPathUsingAStar(coords => coords.CalculateManhattanDistanceBetweenCoordinates(destination) == range, coords => coords.CalculateChebyshevDistanceBetweenCoordinates(destination) - range, true));
                            // With no path to a tile in range the action is dropped; this break
                            // leaves the switch, not just the inner block.
                            if (heroMover.path.Count > 0)
                            {
                                foundPath = true;
                            }
                            else
                            {
                                actionType = HeroActionType.None;
                                break;
                            }
                        }
                        pathRenderer.SetPath(heroMover.path, locatableObj.location);
                        yield return heroMover.StartCoroutine("MoveAlongPath");

                        // Once the path is used up, the next turn plans again.
                        if (heroMover.path.Count == 0)
                        {
                            foundPath = false;
                        }
                    }
                    else
                    {
                        interactTarget.SendMessage("OnInteract", gameObject, SendMessageOptions.DontRequireReceiver);
                        actionType = HeroActionType.None;
                    }
                }
                break;

            case HeroActionType.UseItem:
                {
                    Debug.Log("Hero action is useitem");
                    // Waits for the whole item use, animation included.
                    yield return StartCoroutine("UseItemOnTarget");
                    actionType = HeroActionType.None;

                    break;
                }
            case HeroActionType.UseItemAbility:
                {
                    UseItemAbilityOnTarget();
                }
                actionType = HeroActionType.None;
                break;
            case HeroActionType.DroppingItem:
                actionType = HeroActionType.None;
                break;

            case HeroActionType.None:
                Debug.Log("NO ACTION");
                SendMessage("Stop");
                break;
        }

        isUsingItemAbility = false;

        // Expired buffs are collected and removed after the loop so indices stay valid during it.
        // A buff ticks every turn only with reapplyEffectEveryTick, otherwise only while not yet
        // initialized; at zero or fewer turns a non-permanent buff runs OnEffectExpiration.
        List<BuffInstance> buffsToRemove = new List<BuffInstance>();
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].buffData.reapplyEffectEveryTick || !buffs[i].buffData.initialized)
            {
                buffs[i].Tick(gameObject);
            }
            if (buffs[i].turnsRemaining <= 0 && !buffs[i].buffData.isPermanent)
            {
                buffs[i].buffData.OnEffectExpiration(gameObject);
                buffsToRemove.Add(buffs[i]);
            }
        }
        buffs.RemoveAll(buff => buffsToRemove.Contains(buff));
        
        OnHeroChanged();

        if (weapon.itemData != null)
        {
            weapon.UpdateByTurn();
        }

        if (armor.itemData != null)
        {
            armor.UpdateByTurn();
        }

        for (int x = 0; x < inventory.Count; x++)
        {
            inventory[x].UpdateByTurn();
        }

		// Lets listeners redraw charge counts after every item has updated this turn.
		for(int x = 0; x < uiListeners.Count; x++)
		{
			uiListeners[x].SendMessage("OnHeroInventoryChargeUpdated", SendMessageOptions.DontRequireReceiver);
		}
		
        if (locatableObj.tile)
        {
            if (locatableObj.tile.groundEffect != null)
            {
                locatableObj.tile.groundEffect.SendMessage("OnStay", gameObject);
            }

            if (locatableObj.tile.blight != null)
            {
                locatableObj.tile.blight.SendMessage("OnStay", gameObject);
            }
        }

        GameObject.FindGameObjectWithTag("Map").SendMessage("updateVisibleObject", locatableObj.location, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Only alert or corrupted enemies trigger an automatic attack; autoAttack keeps that action
    /// alive through damage and past the end of the Move case.
    /// </summary>
    public void OnPathBlockedByEnemy(EnemyInstance enemy)
    {
        if (enemy.aiState == EnemyAIState.Alert || enemy.aiState == EnemyAIState.Corrupted)
        {
            autoAttack = true;
            SetAttackAction(enemy);
        }
    }

    /// <summary>
    /// Entering combat always applies. Leaving is refused while an alert non-follower whose type is
    /// exactly EnemyInstance stands within radius 4 of the hero. Music switches only when the state
    /// actually changes.
    /// </summary>
    public void SetCombatState(bool isInCombat)
    {
        if (this.isInCombat != isInCombat)
        {
            if (!isInCombat)
            {
                MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
                List<TileInstance> tilesAroundPlayer = map.GetTilesWithinRadius(locatableObj.location, 4);
                for (int x = 0; x < tilesAroundPlayer.Count; x++)
                {
                    if (tilesAroundPlayer[x].characterOnTile != null)
                    {
                        if (tilesAroundPlayer[x].characterOnTile.GetType() == typeof(EnemyInstance))
                        {
                            EnemyInstance enemy = tilesAroundPlayer[x].characterOnTile as EnemyInstance;
                            if (enemy.aiState == EnemyAIState.Alert && !enemy.isFollower)
                            {
                                return;
                            }
                        }
                    }
                }
            }

            this.isInCombat = isInCombat;

            if (this.isInCombat)
            {
                AudioManager.TriggerEvent("Play_StingerAck", gameObject);
                AudioManager.PlayCombatMusic();
                AudioManager.StopExploreMusic();
            }
            else
            {
                AudioManager.StopCombatMusic();
                AudioManager.PlayExploreMusic();
            }
        }
    }

    /// <summary>
    /// Plays a weapon sound (the item's own, a sword for slashing, else a punch) and, when armed, a
    /// gendered voice. CombatManager works out damage from a zero-damage event, which is delivered
    /// by message; the hit result is kept for OnAttackImpactSpawn, and every on-strike buff is
    /// applied to the enemy whether or not the blow landed. It then waits for the animation and
    /// clears the action.
    /// </summary>
    public IEnumerator AttackTarget(EnemyInstance enemy)
    {
        SendMessage("SetFacing", (enemy.transform.position - transform.position));
        SendMessage("PlayAttackAnimation", SendMessageOptions.DontRequireReceiver);
        if (weapon.itemData != null)
        {
            if (weapon.itemData.sfxName != string.Empty)
            {
                AudioManager.TriggerEvent(weapon.itemData.sfxName, gameObject);
            }
            else if (((WeaponData)weapon.itemData).meleeType == MeleeType.Slashing)
            {
                AudioManager.TriggerEvent("Play_Sword", gameObject);
            }
            else
            {
                AudioManager.TriggerEvent("Play_Punch", gameObject);
            }

            switch (gender)
            {
                case HeroGender.m: AudioManager.TriggerEvent("Play_HeroMAttack", gameObject); break;
                case HeroGender.f: AudioManager.TriggerEvent("Play_HeroFAttack", gameObject); break;
                case HeroGender.n: AudioManager.TriggerEvent("Play_HeroMAttack", gameObject); break;
            }
        }
        else
        {
            AudioManager.TriggerEvent("Play_Punch", gameObject);
        }
        playingAnimation = true;
        AttackEvent thisAttack;
        if (weapon.itemData != null)
        {
            thisAttack = CombatManager.CalculateDamage(new AttackEvent(gameObject, 0, ((WeaponData)weapon.itemData).damageType, true, false, true), enemy);
        }
        else
        {
            thisAttack = CombatManager.CalculateDamage(new AttackEvent(gameObject, 0, DamageType.None,true,false, true), enemy);
        }

        enemy.SendMessage("TakeDamage", thisAttack);

        hitTarget = thisAttack.attackHit;

        enemy.gameObject.SendMessage("HitImpactFX", SendMessageOptions.DontRequireReceiver);

        List<BuffInstance> attackBuffs = buffs.FindAll(b =>
        {
            bool n = true;
            return b.buffData.applyOnStrike == n;
        });

        foreach (BuffInstance buff in attackBuffs)
        {
            buff.buffData.OnEffectApplied(enemy.gameObject, gameObject);
        }

        while (playingAnimation)
        {
            yield return null;
        }

		actionType = HeroActionType.None;
		autoAttack = false;
    }

    /// <summary>
    /// lastAttacker is recorded even when invincible. A damage number is queued only when a
    /// DamageIndicators object exists, offset toward the attacker with x checked before y: a source
    /// at (+1, +1) from the hero uses (20, -30, 0). Unless autoAttack is set, the hero stops and
    /// the action is cancelled. At zero or below, the damage type picks the death type.
    /// </summary>
    public override void TakeDamage(AttackEvent attackEvent)
    {
        lastAttacker = attackEvent.source;
        if (!isInvincible)
        {
            Health -= attackEvent.damage;
        }
        if(GameObject.Find("DamageIndicators") != null)
        {
            MapRenderer mapRenderer = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>();
            DamageIndicatorManager damageIndicatorManager = GameObject.Find("DamageIndicators").GetComponent<DamageIndicatorManager>();
            
            Vector3 damagePosition = mapRenderer.ConvertToRealPosition(locatableObj.location);

            if (attackEvent.source != null)
            {
                MapCoordinate hurtDirection = (attackEvent.source.GetComponent<LocatableObject>().location - locatableObj.location);

                if (hurtDirection.x > 0)
                {
                    damagePosition += new Vector3(20, -30, 0);
                }
                else if (hurtDirection.x < 0)
                {
                    damagePosition += new Vector3(-20, 30, 0);
                }
                else if (hurtDirection.y > 0)
                {
                    damagePosition += new Vector3(20, 30, 0);
                }
                else if (hurtDirection.y < 0)
                {
                    damagePosition += new Vector3(-20, -30, 0);
                }
            }
            
            damageIndicatorManager.dataQueue.Enqueue(new DamageIndicatorData(damagePosition, attackEvent.damage, attackEvent.damageType, attackEvent.targetIsImmune, attackEvent.targetIsEvading, attackEvent.attackIsCritical));
        }

        if (!autoAttack)
        {
            heroMover.SendMessage("Stop");
            heroMover.endOfPath = true;
            actionType = HeroActionType.None;
        }

        OnHeroChanged();
        if (health <= 0)
        {
            switch (attackEvent.damageType)
            {
                case DamageType.Heat: Die(DeathType.Fire); break;
                case DamageType.Blight: Die(DeathType.Blight); break;
                case DamageType.Chemical: Die(DeathType.Chemical); break;
                case DamageType.Cold: Die(DeathType.Ice); break;
                default: Die(); break;
            }
        }
        else if (!autoAttack && heroMover.isMoving == false)
        {
            // The flinch plays only for a living hero standing still outside auto-attack, and only
            // when the event asks for animation.
            if (attackEvent.playAnim)
            {
                SendMessage("PlayDamagedAnimation");
            }
        }
        CameraSetup.RumbleScreen(0);
    }

    /// <summary>
    /// Halves the time scale and deletes the file named heroSaveFileName under the Personal folder,
    /// then plays the death for the type; a fall death plays only a sound. It then sets
    /// crystalReward, clears gamePlaySave, moves stored items to meta data, records high scores,
    /// hides the UI and shows the obituary after a delay.
    /// </summary>
    public void Die(DeathType deathType = DeathType.Normal)
    {
        if (isInvincible)
        {
            return;
        }
		Time.timeScale = 0.5f;
        if (System.IO.File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Shattered Planet/"+heroSaveFileName))
        {
           System.IO.File.Delete(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + heroSaveFileName);
        }

        switch (deathType)
        {
            case DeathType.Fire:
                SendMessage("PlayDeathFireAnimation");
                AudioManager.TriggerEvent("Play_DeathFire", gameObject);
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathfire");
                break;

			case DeathType.Blight:
                AudioManager.TriggerEvent("Play_DeathBlight", gameObject);
                SendMessage("PlayDeathBlightAnimation");
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathblight");
                break;
            
            case DeathType.Chemical:
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathpoison");
                AudioManager.TriggerEvent("Play_DeathPoison", gameObject);
                SendMessage("PlayDeathPoisonAnimation");
                break;
            
            case DeathType.Ice:
                GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathice");
                SendMessage("PlayDeathIceAnimation");
                break;
            
            case DeathType.Fall:
                AudioManager.TriggerEvent("Play_DeathFall", gameObject);
                break;

            case DeathType.Normal:
            default:
                AudioManager.TriggerEvent("Play_DeathNormal", gameObject);
                SendMessage("PlayDeathAnimation");
                break;
        }

        if (companion != null)
        {
            if (companion.instance != null)
            {
                companion.instance.GetComponent<EnemyInstance>().ShowEmote(EmoteType.Sadness);
            }
        }

        GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_clone001");

        turnHandler.lockTurn = true;
		if(MissionSelectorManager.currentMissionInfo != null)
		{
			if(MissionSelectorManager.currentMissionInfo.refID == "Mission_Daily")
			{
				Debug.LogError("Daily mission crystal!");
				//Daily mission crystal
				List<int> dailyCrystals = MissionSelectorManager.currentMissionInfo.rewardCrystalAmounts;
				
				// Daily missions pick a tier from rewardCrystalAmounts by depth: 7 or more takes
				// the third entry, 4 or more the second, else the first. A short list drops to a
				// lower tier, so depth 8 with two entries gets the second; an empty list leaves
				// crystalReward as it was.
				if(levelDepth >= 7 && dailyCrystals.Count >= 3)
				{
					crystalReward = dailyCrystals[2];
				}
				else if(levelDepth >= 4 && dailyCrystals.Count >= 2)
				{
					crystalReward = dailyCrystals[1];
				}
				else if(dailyCrystals.Count > 0)
				{
					crystalReward = dailyCrystals[0];
				}
			}
			else
			{
				// The first two levels earn nothing: depth 10 with multiplier 2.5 gives floor(8 *
				// 2.5) = 20, depth 3 gives floor(2.5) = 2, and depth 2 or less gives 0.
				crystalReward = Mathf.FloorToInt(Mathf.Max(levelDepth - 2, 0)*crystalRewardMultiplier);
			}
			
		}
		else
		{
			crystalReward = Mathf.FloorToInt(Mathf.Max(levelDepth - 2, 0)*crystalRewardMultiplier);
		}

		GetComponent<HeroAnimationManager>().isPolymorphed = false;

        isDead = true;

        BootSaveData bootSaveData = new BootSaveData();
        bootSaveData.Load();
        bootSaveData.gamePlaySave = 0;
        bootSaveData.Save();

        SaveStoredItemsToMeta();
        ReportScore();

        GameObject.FindGameObjectWithTag("UIRoot").SendMessage("DisableUI", SendMessageOptions.DontRequireReceiver);
        
        // WaitForSeconds uses scaled time, so at the 0.5 time scale set above the obituary appears
        // after about 2 real seconds.
        StartCoroutine(ShowDeathPanel());
        GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);

        AudioManager.StopMusic();

        if (TutorialManagerLogic.instance != null)
        {
            TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Death");
            // A death in the tutorial marks the tutorial map finished, which also lets
            // OnEdgeClicked offer edge jumps.
            if (bootSaveData.finishedTutorialMap != 1)
            {
                bootSaveData.finishedTutorialMap = 1;
                bootSaveData.Save();
            }
            bootSaveData = null;
        }
    }

    IEnumerator ShowDeathPanel() {
        yield return new WaitForSeconds(1);
        GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowObituary", SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// It waits for the animation only for potions, throwables and guns aimed at something other
    /// than the hero. For a consumable the count drops, and the entry leaves the inventory at zero,
    /// before UseItem runs, so UseItem sees the reduced amount. An unusable item is skipped but the
    /// selection is still cleared.
    /// </summary>
    public IEnumerator UseItemOnTarget()
    {

        SendMessage("SetFacing", (itemTarget.transform.position - transform.position));
        SendMessage("PlayItemAnimation", selectedItem.itemData.itemType, SendMessageOptions.DontRequireReceiver);
        Debug.Log("Using item on target of Type " + selectedItem.itemData.itemType);
        if (itemTarget.tag != "Hero")
        {
            switch (selectedItem.itemData.itemType)
            {
                case ItemType.Potion:
                case ItemType.Throwable:
                    playingAnimation = true;
                    while (playingAnimation)
                    {
                        yield return null;
                    }
                    break;

                case ItemType.Gun:
                    playingAnimation = true;
                    while (playingAnimation)
                    {
                        yield return null;
                    }
                    break;
            }
        }
        Debug.Log("Checking if item usable");
        if (selectedItem.CheckIfItemUsable())
        { 
            GameObject.FindGameObjectWithTag("UIRoot").SendMessage("CloseSentToShipWindow", SendMessageOptions.DontRequireReceiver);
            
			if(selectedItem.itemData.isConsumable)
            {
                selectedItem.amount--;
                if (selectedItem.amount == 0)
                {
                    inventory.Remove(selectedItem);
                }
                selectedItem.itemData.UseItem(selectedItem, itemTarget, gameObject);
            }
            else
            {
                selectedItem.itemData.UseItem(selectedItem, itemTarget, gameObject);
            }
        }
		
        Debug.Log("Item use finished.");
        OnInventoryChanged();
        selectedItem = null;
    }

    /// <summary>
    /// Dispatches on the exact item data type; anything other than WeaponData or ArmorData returns
    /// early and keeps the selection. A consumable ability costs one unit.
    /// </summary>
    public void UseItemAbilityOnTarget()
    {
        SendMessage("SetFacing", (itemTarget.transform.position - transform.position));
        if (selectedItem.itemData.GetType() == typeof(WeaponData))
        {
            ((WeaponData)selectedItem.itemData).UseItemAbility(selectedItem, itemTarget, gameObject);
        }
        else if (selectedItem.itemData.GetType() == typeof(ArmorData))
        {
            ((ArmorData)selectedItem.itemData).UseItemAbility(selectedItem, itemTarget, gameObject);
        }
        else
        {
            Debug.Log("It's not weapon or armor...?");
            return;
        }
        if (selectedItem.itemData.isConsumable)
        {
            selectedItem.amount--;
            if (selectedItem.amount == 0)
            {
                inventory.Remove(selectedItem);
            }
        }
        OnInventoryChanged();
        selectedItem = null;
    }

    /// <summary>
    /// A self-targeted ability runs and advances the turn at once; any other asks for a target
    /// overlay. isUsingItemAbility stays true until the end of the next TakeTurn.
    /// </summary>
    public void OnWeaponAbilityClick()
    {
        isUsingItemAbility = true;
        selectedItem = weapon;
        if (selectedItem.itemData.abilityTargetMask != ItemTargetOption.Self)
        {
            GameObject.Find("TargetSystem").SendMessage("AddTargetOverlay", selectedItem.itemData, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SetUseItemAbilityAction(gameObject);
            turnHandler.AdvanceTurn();
        }
    }

    /// <summary>
    /// Same flow as OnWeaponAbilityClick, for the armor slot.
    /// </summary>
    public void OnArmorAbilityClick()
    {
        isUsingItemAbility = true;
        selectedItem = armor;
        if (selectedItem.itemData.abilityTargetMask != ItemTargetOption.Self)
        {
            GameObject.Find("TargetSystem").SendMessage("AddTargetOverlay", selectedItem.itemData, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SetUseItemAbilityAction(gameObject);
            turnHandler.AdvanceTurn();
        }
    }
    
    /// <summary>
    /// Takes one unit, or the whole entry when it is the last one, remembering its index so a
    /// failed drop can put it back in place. The spawned pickup carries one unit and the item's
    /// current charges, and a drop spends a turn.
    /// </summary>
    public void DropItem(ItemInstance item)
    {
        int index = inventory.IndexOf(item);
        if (item.amount > 1)
        {
            item.amount--;
        }
        else
        {
            inventory.Remove(item);
        }

        MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
        if (itemDropPrefab != null)
        {
            MapCoordinate location = locatableObj.location;
            TileInstance tileOnHero = map.GetTile(location);
            TileInstance dropTile;
            // Items drop on the hero's tile unless an object already stands there. In that case
            // the first empty neighbouring tile is used. With none free, nothing spawns, an item
            // taken from the inventory goes back and the method returns early without taking a
            // turn.
            if (tileOnHero.placeableObjectInstance == null)
            {
                dropTile = tileOnHero;
            }
            else
            {
                List<TileInstance> rangeTiles = map.GetNeighbouringEmptyTiles(locatableObj.location);
                if (rangeTiles.Count > 0)
                {
                    dropTile = rangeTiles[0];
                }
                else
                {
                    Debug.Log("No valid tiles!");
                    if (inventory.Contains(item))
                        item.amount++;
                    else if (index >= 0)
                        inventory.Insert(index, item);
                    return;
                }
            }

            // The location is set on the prefab before instantiating so the clone starts with it;
            // the clone spawns at the hero and animates to the drop tile.
            itemDropPrefab.GetComponent<LocatableObject>().location = dropTile.coordinates;
            GameObject newItemObject = Instantiate(itemDropPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;

            ItemPlaceable newItemPlaceable = newItemObject.GetComponent<ItemPlaceable>();

            newItemPlaceable.item.itemData = item.itemData;
            newItemPlaceable.item.amount = 1;
            newItemPlaceable.item.currentCharges = item.currentCharges;

            newItemObject.SendMessage("StartInventoryDropAnimation", dropTile.transform.position);
        }

        actionType = HeroActionType.DroppingItem;
        turnHandler.AdvanceTurn();

        OnInventoryChanged();
        GameObject.Find("UIItemHandler").SendMessage("ScrollToTop", SendMessageOptions.DontRequireReceiver);

        // A dropped selection is cleared so later targeting does not use it.
        if (item == selectedItem)
        {
            selectedItem = null;
        }
    }
    /// <summary>
    /// Locks turns and waits for the fall animation. At or below fallDamage health the hero takes
    /// fallDamage after half a second, so 60 health against 75 is fatal; otherwise the level
    /// finishes with isFalling set and Start on the next level deals 75.
    /// </summary>
    public IEnumerator Fall()
    {
        SendMessage("PlayFallAnimation");
        turnHandler.lockTurn = true;
        playingAnimation = true;
        while (playingAnimation)
        {
            yield return null;
        }

        isFalling = true;
		if(health <= fallDamage)
		{
			yield return new WaitForSeconds(0.5f);
			TakeDamage(new AttackEvent(gameObject, fallDamage, DamageType.None, false, false, false));
			
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100, "achv_deathfall");
		}
		else
		{
			FinishLevel();
		}
    }

    /// <summary>
    /// Locks turns and stops the turn handler's coroutines so no turn runs during the teleport
    /// animation, then finishes the level with levelName.
    /// </summary>
    public IEnumerator UseTeleporter(string levelName)
    {
        if (teleportParticlePrefab != null)
        {
            UnityEngine.Object.Instantiate(teleportParticlePrefab, transform.position + new Vector3(-42, 62, -79), Quaternion.identity);
        }
        SendMessage("PlayTeleportAnimation", true, SendMessageOptions.DontRequireReceiver);
        turnHandler.lockTurn = true;
        turnHandler.StopAllCoroutines();
        playingAnimation = true;
        AudioManager.TriggerEvent("Play_Teleport", gameObject);
        while (playingAnimation)
        {
            yield return null;
        }
		FinishLevel(levelName);
    }

    public void FinishLevel(string levelName = "loadscreen")
    {
        
		if(!HUBMap)
		{
			// Depth is raised before saving, so the reloaded hero starts at the new depth. HUB
			// maps do not count toward depth or the explored area.
			levelDepth++;
			CalculateMapDiscovery();
		}
        // Counts every finished level the companion shares, hub exits included.
        if (companion != null)
        {
            companion.distanceTravelledTogether++;
        }
        // Saving happens after depth, tile counts and inventory are updated, and
        // sceneLoader.FinishLevel runs last.
        RemoveGlyph();
        SceneLoader.BlockKeyboardInput = true;
        SceneLoader sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
        
		sceneLoader.SaveHero(heroSaveFileName);
        sceneLoader.SaveGlobalData();
		SaveStoredItemsToMeta();
        sceneLoader.FinishLevel();
		
    }

    /// <summary>
    /// Releases every loop that waits on playingAnimation: Start, AttackTarget, UseItemOnTarget,
    /// Fall and UseTeleporter.
    /// </summary>
    public void OnAnimationFinished()
    {
        playingAnimation = false;
    }

    /// <summary>
    /// Only for classes with the store-on-ship ability. Stackable items add their amount to the
    /// first meta entry with the same refID; others go to the front of the meta inventory, so
    /// stored A then B end up as B, A. The list is emptied and the meta inventory saved, so items
    /// are never moved twice.
    /// </summary>
    private void SaveStoredItemsToMeta() {
        if(classData.storeItemOnShipAbility && saveToMetaInventoryItems.Count > 0) {
            MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();

            for(int i=0; i < saveToMetaInventoryItems.Count; i++) {
                if(saveToMetaInventoryItems[i].itemData.canBeStacked) {
                    int stackableItemIndex = -1;
                    
                    for(int j = 0; j < metaData.metaInventory.Count; j++) {
                        if(metaData.metaInventory[j].itemData.refID == saveToMetaInventoryItems[i].itemData.refID) {
                            stackableItemIndex = j;
                            break;
                        }
                    }
                    
                    if(stackableItemIndex != -1) {
                        metaData.metaInventory[stackableItemIndex].amount += saveToMetaInventoryItems[i].amount;
                        continue; // if an item is found, we don't want to add it directly to the metaInventoryItems. skip to next in the loop.
                    }
                }
                metaData.metaInventory.Insert(0, saveToMetaInventoryItems[i]);
            }
            saveToMetaInventoryItems.Clear();
            metaData.SaveMetaInventory();
        }
    }

    /// <summary>
    /// Broadcasts to every UI listener; outside the hub it also looks up the minimap by tag on each
    /// call and asks it to refresh.
    /// </summary>
    public void OnHeroChanged()
    {
        foreach (GameObject uiListener in uiListeners)
        {
            uiListener.SendMessage("OnHeroChanged", SendMessageOptions.DontRequireReceiver);
        }
		
		//Find the minimap, update if not null
		if(!HUBMap)
		{
			if(GameObject.FindWithTag("MiniMap") != null)
			{
				GameObject miniMap = GameObject.FindGameObjectWithTag("MiniMap").gameObject;
				if(miniMap != null)
				{
					miniMap.SendMessage("UpdateMiniMap", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
    }

    /// <summary>
    /// Goes through the XP setter, so the gain is discarded and only OnHeroChanged runs.
    /// </summary>
    public void AddExperience(int xpGain)
    {
        XP += xpGain;
    }

    /// <summary>
    /// Starts the LevelUp coroutine by name.
    /// </summary>
    private void CheckForLevel()
    {
        StartCoroutine("LevelUp");
    }

    /// <summary>
    /// Walks the cost table once, levelling whenever scrap covers step i and i + 1 is at least the
    /// current level, and pauses after each level until isLevelingUp is cleared elsewhere. From
    /// level 1 with 60 scrap: step 0 costs 0 (level 2), step 1 costs 2 (level 3, 58 left), step 2
    /// costs 50 (level 4, 8 left), and the rest cost too much.
    /// </summary>
    private IEnumerator LevelUp()
    {
        Debug.Log("Checking for level");
        for (int i = 0; i < levelUp.Count; i++)
        {
            if (scrap >= levelUp[i] && i + 1 >= level)
            {
                 
                level++;
                health = maxHealth;
                scrap -= levelUp[i];
                OnHeroChanged();
                GameObject.FindGameObjectWithTag("FXHandler").SendMessage("ShowLevelUp", SendMessageOptions.DontRequireReceiver);
                if (TutorialManagerLogic.instance != null)
                {
                    TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Levelup");
                }
                isLevelingUp = true;
                while (isLevelingUp)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// The gain is one more than the levels gained this run. The threshold index is fixed at the
    /// starting researchLevel, capped at the last entry, so every level-up in one call pays the
    /// same amount. From research level 1 with 3 XP, level 5 and startingLevel 2 add 4 for 7 in
    /// all, giving one level at 5 with 2 left.
    /// </summary>
    private void UpdateResearchLevel()
    {
        researchXPGained = level - startingLevel + 1;
		researchXPIndex = (researchLevel < researchLevelUp.Length) ? (researchLevel) : (researchLevelUp.Length-1);
        researchXP += researchXPGained;
        while (researchXP >= researchLevelUp[researchXPIndex])
        {
            researchLevel++;
            researchXP -= researchLevelUp[researchXPIndex];
        }
    }

    public float XpToNextLevelRatio()
    {
        if (level <= 1)
        {
            if (xp == 0)
                return 0f;
            return xp / (float)levelUp[0];
        }
        else
        {
            // The XP setter always stores zero, so through the shown code this ratio only ever
            // sees xp == 0. Levels past the table's end read its last step.
            int step = Mathf.Min(level, levelUp.Count);
            // From level 4 the ratio spans steps 50 to 100, so 75 XP would read as 0.5.
            return ((xp - levelUp[step - 2]) / (float)(levelUp[step - 1] - levelUp[step - 2]));
        }
    }

    /// <summary>
    /// Ignored on the hub and until the tutorial map is finished. For a click within 4 tiles
    /// (Manhattan), the hero stops, turns toward it and checks the neighbouring tile in that
    /// facing; only when that tile is off the map does a jump question appear, with the answer sent
    /// to OnJumpingOverEdge. A mission's final level asks the variant matching the 1000 fall damage
    /// set in Start.
    /// </summary>
    public void OnEdgeClicked(MapCoordinate hitCoordinates)
    {
        if (!HUBMap)
        {
            BootSaveData bootSaveData = new BootSaveData();
            bootSaveData.Load();

            if (bootSaveData.finishedTutorialMap == 0)
            {
                bootSaveData = null;
                return;
            }
            bootSaveData = null;
            MapCoordinate delta = hitCoordinates - locatableObj.location;
            MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
            if (Mathf.Abs(delta.x) + Mathf.Abs(delta.y) <= 4)
            {
                actionType = HeroActionType.None;
                HeroAnimationManager heroAnim = GetComponent<HeroAnimationManager>();
                heroAnim.SetFacing(hitCoordinates);
                heroAnim.PlayIdleAnimation();
                TileInstance jumpTile = locatableObj.tile;
                switch (heroAnim.facing)
                {
                    case Facing.BackLeft:
                        jumpTile = map.GetTile(locatableObj.location + new MapCoordinate(-1, 0));
                        break;
                    case Facing.BackRight:
                        jumpTile = map.GetTile(locatableObj.location + new MapCoordinate(0, 1));
                        break;
                    case Facing.FrontLeft:
                        jumpTile = map.GetTile(locatableObj.location + new MapCoordinate(0, -1));
                        break;
                    case Facing.FrontRight:
                        jumpTile = map.GetTile(locatableObj.location + new MapCoordinate(1, 0));
                        break;
                }
                if (jumpTile == null)
                {//If the tile we are trying to fall into is null, then we are going to fall 
                    SceneLoader.BlockKeyboardInput = true;
					if(MissionSelectorManager.currentMissionInfo != null)
					{
						if(MissionSelectorManager.currentMissionInfo.missionType == MissionType.Mission)
						{
							if(MissionSelectorManager.currentMissionInfo.finalLevel == levelDepth)
							{
								GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(gameObject, "OnJumpingOverEdge", "question_jumpledge1000");
							}
							else
							{
								GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(gameObject, "OnJumpingOverEdge", "question_jumpledge");
							}
						}
						else
						{
							GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(gameObject, "OnJumpingOverEdge", "question_jumpledge");
						}
					}
					else
					{
						GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(gameObject, "OnJumpingOverEdge", "question_jumpledge");
					}
				}
            }
        }
    }

    /// <summary>
    /// A yes sets the Fearless status through Status, which also adds it to statusList, and jumps
    /// one tile in the current facing while the companion shows confusion; a no does nothing.
    /// </summary>
    public void OnJumpingOverEdge(bool isJumping) {
        if (isJumping)
        {
            MovingObject movingObject = GetComponent<MovingObject>();
            if (movingObject != null)
            {
				
                Status = new StatusInstance(ResourceCache.GetStatusData("Fearless"));

                movingObject.StartCoroutine(movingObject.Jump(1, GetComponent<HeroAnimationManager>().facing, false));

                if (companion != null)
                {
                    if (companion.instance != null)
                    {
                        companion.instance.SendMessage("ShowEmote", EmoteType.Confusion, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the weapon's own strike effect only when the last AttackTarget roll hit.
    /// </summary>
    public void OnAttackImpactSpawn()
    {
        if (combatTarget == null)
        {
            Debug.LogError("OnAttackImpactSpawn: combat target is null!");
        }
        if (weapon.itemData != null && hitTarget)
        {
            (weapon.itemData as WeaponData).AttackTarget(gameObject, combatTarget);
        }
    }


    /// <summary>
    /// Spawns the throwable 100 units above the hero with the selected item's sprite and animates
    /// it toward the item target.
    /// </summary>
    public void OnThrowSpawn()
    {
        Vector3 newPosition = transform.position + new Vector3(0, 100, 0);
        GameObject newThrowable = Instantiate(Resources.Load("FX/Throwable") as GameObject, newPosition, Quaternion.identity) as GameObject;
        tk2dSprite sprite = newThrowable.GetComponent<tk2dSprite>();
        if (sprite == null)
        {
            Debug.Log("Sprite is null");
        }

        if (selectedItem == null)
        {
            Debug.Log("Selected Item is null");
        }
        if (selectedItem.itemData == null)
        {
            Debug.Log("ItemData is null");
        }
        sprite.SetSprite(selectedItem.itemData.spriteName);
        newThrowable.GetComponent<ThrowableFXHandler>().StartCoroutine("StartAnimation", itemTarget.transform.position);
    }

    /// <summary>
    /// With no selection or no bullet prefab it releases the animation wait at once; otherwise a
    /// bullet spawned 50 units above the hero is given the target position and the hero. The cast
    /// expects the selected item to be a gun.
    /// </summary>
    public void OnBulletSpawn()
    {
        if (selectedItem == null)
        {
            OnAnimationFinished();
            return;
        }

        bulletPrefab = ((GunData)selectedItem.itemData).bullet;

        if (bulletPrefab == null)
        {
            OnAnimationFinished();
            return;
        }

        Vector3 newPosition = transform.position + new Vector3(0, 50, 0);
        Vector3 targetPosition = itemTarget.transform.position + new Vector3(0, 50, 0);
        GameObject newBullet = Instantiate(bulletPrefab, newPosition, Quaternion.identity) as GameObject;

        newBullet.GetComponent<BulletFXHandler>().Initialize(itemTarget.transform.position,gameObject);
    }

	/// <summary>
	/// Stores personal bests in PlayerPrefs, which returns 0 for a missing key, so any positive
	/// result sets the first record. Scrap counts only this run's gain: 120 now against 40 at the
	/// start records 80. totalTiles is stored as the experience record, and each new record sets
	/// the matching flag below.
	/// </summary>
	public void ReportScore()
	{
		Debug.Log("Reporting score");
		if(PlayerPrefs.GetInt("leaderboard_distance") < levelDepth)
		{
			PlayerPrefs.SetInt("leaderboard_distance",levelDepth);
			PlayerPrefs.Save();
			distanceHighScore = true;
		}
		if(PlayerPrefs.GetInt("leaderboard_scrap") < scrap - startRunScrap)
		{
			PlayerPrefs.SetInt("leaderboard_scrap",scrap-startRunScrap);
			PlayerPrefs.Save();
			scrapHighScore = true;
		}
		if(PlayerPrefs.GetInt("leaderboard_experience") < totalTiles)
		{
			PlayerPrefs.SetInt("leaderboard_experience",totalTiles);
			PlayerPrefs.Save();
			xpHighScore = true;
		}
	}
	
	/// <summary>
	/// Set by ReportScore when the run beat a stored record.
	/// </summary>
	[HideInInspector]
	public bool distanceHighScore;
	[HideInInspector]
	public bool scrapHighScore;
	[HideInInspector]
	public bool xpHighScore;
}
