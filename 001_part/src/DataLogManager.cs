/*
 * Builds and tracks a research log of game content: items, enemies, companions, events and map
 * themes, each marked undiscovered or discovered. SetupDataLog loads assets from Resources, sorts
 * them into eight static entry lists with a rarity from 1 to 5, and then overlays the statuses
 * saved by the scene loader. The Discover methods are called during play; they notify the data-log
 * UI and the UI root, save, and may report achievements. The count of discovered entries across
 * all lists is the only input for the research level and for progress, and each level gives the
 * reward at the same position in the rewards list. Awake must run before SetupDataLog, because the
 * research levels are read from the instance's rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DataLogManager : MonoBehaviour {
	/// <summary>
	/// File name handed to the scene loader by SaveDataLog and LoadDataLog; LoadDataLog also uses
	/// it to build the path it checks for existence.
	/// </summary>
	public static System.String SaveFileName = "DataLogEnc.sav";

	/// <summary>
	/// Four ascending upper bounds used by FindRarity; they are only set inside SetupDataLog, so
	/// FindRarity needs that call to run first.
	/// </summary>
	static int[] rarityValues;
	
	/// <summary>
	/// Sum of the eight list sizes, computed at the end of SetupDataLog; it stays 0 until then.
	/// </summary>
	public static int totalEntries = 0;

	/// <summary>
	/// Set in Awake; static methods that read rewards, the meta game data or the clone panels go
	/// through it.
	/// </summary>
	public static DataLogManager instance;

	MetaGameData metaGameData;
	
	/// <summary>
	/// Index i holds research level i + 1; rebuilt from instance.rewards in the same order by
	/// SetupResearchLevels.
	/// </summary>
	public static List<ResearchLevelInfo> researchLevels = new List<ResearchLevelInfo>();

	/// <summary>
	/// Null when the scene loader has no clone UI object; GiveReward checks for null before using
	/// it.
	/// </summary>
	public ClonePanelHandler clonePanel;
	public PetClonePanelHandler petClonePanel;
	
	/// <summary>
	/// Each list is created fresh in SetupDataLog, so any access before that call finds null.
	/// </summary>
	public static List<DataLogEntry> enemyList;
	public static List<DataLogEntry> companionsList;
	public static List<DataLogEntry> themesList;
	public static List<DataLogEntry> eventsList;
	public static List<DataLogEntry> weaponsList;
	public static List<DataLogEntry> armorList;
	public static List<DataLogEntry> consumablesList;
	public static List<DataLogEntry> gunsList;
	
	/// <summary>
	/// Keyed by refID and never cleared, so calling SetupDataLog again adds only consumables it has
	/// not seen yet.
	/// </summary>
	public static Dictionary<string, ItemData> allConsumables = new Dictionary<string, ItemData>();
	
	/// <summary>
	/// Ordered by level: element 0 is the reward for research level 1.
	/// </summary>
	public List<DataLogReward> rewards = new List<DataLogReward>();
	public List<ItemInstance> rewardItems = new List<ItemInstance>();
	
	/// <summary>
	/// Registers the singleton and finds the clone panels under the path "Camera/CloningVatPanel"
	/// in the scene loader's UI objects; a missing UI object leaves its panel null.
	/// </summary>
	public void Awake()
	{
		instance = this;
		metaGameData = (MetaGameData)GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		
		SceneLoader loader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		
		GameObject cloneUI = loader.cloneUIObject;
		if(cloneUI != null)
		{
			clonePanel = cloneUI.transform.Find("Camera/CloningVatPanel").GetComponent<ClonePanelHandler>();
		}

		GameObject petCloneUI = loader.petCloneUIObject;
		if(petCloneUI != null)
		{
			petClonePanel = petCloneUI.transform.Find("Camera/CloningVatPanel").GetComponent<PetClonePanelHandler>();
		}
	}
	
	void Start () {
	}

	/// <summary>
	/// Maps a value to rarity 1..5 using inclusive upper bounds. With 40, 90, 150, 250: 40 gives 1,
	/// 41 gives 2, 151 gives 4, and anything above 250 gives 5.
	/// </summary>
	public static int FindRarity(int baseValue)
	{
		if(baseValue <= rarityValues[0])
		{
			return 1;
		}
		else if(baseValue <= rarityValues[1])
		{
			return 2;
		}
		else if(baseValue <= rarityValues[2])
		{
			return 3;
		}
		else if(baseValue <= rarityValues[3])
		{
			return 4;
		}

		return 5;
	}

	/// <summary>
	/// Clears the list first, so repeated setup never duplicates levels; one ResearchLevelInfo is
	/// wrapped around each reward, in order.
	/// </summary>
	public static void SetupResearchLevels()
	{
		researchLevels.Clear();
		
		for(int i = 0; i < instance.rewards.Count; i++)
		{
			researchLevels.Add(new ResearchLevelInfo(instance.rewards[i]));
		}
	}
	
	/// <summary>
	/// Convenience overload that feeds the current discovered count into the float version.
	/// </summary>
	public static float PercentageToNextLevel()
	{
		return PercentageToNextLevel(countDiscoveredEntries());
	}
	
	/// <summary>
	/// _level is 1-based. A level past the last one returns null, but _level must be at least 1,
	/// because 0 would index -1.
	/// </summary>
	public static DataLogReward GetReward(int _level)
	{
		if(_level-1 >= researchLevels.Count)
		{
			return null;
		}
		
		return researchLevels[_level-1].reward;
	}
	
	/// <summary>
	/// Returns the 1-based level of the first reward with a matching refID, or 0 when no reward
	/// matches.
	/// </summary>
	public static int GetResearchLevelRequired(string refID)
	{
		for(int i = 0; i < researchLevels.Count; i++)
		{
			if(researchLevels[i].reward.refID == refID)
			{
				return (i + 1);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Grants the reward of the 1-based level. An Item reward raises the amount of a stackable item
	/// already in the meta inventory, or otherwise inserts the reward item at the front, and then
	/// saves. A Pet reward first discovers the companion named by the pet prefab's EnemyInstance.
	/// Clone and Pet rewards refresh a carousel only when the panel exists.
	/// </summary>
	public static void GiveReward(int _level)
	{
		DataLogReward reward = researchLevels[_level-1].reward;
		switch(reward.rewardType)
		{
		case DataLogRewardType.Item:
			if(reward.item.itemData.canBeStacked && instance.metaGameData.metaInventory.Find( fitem => fitem.itemData.refID == reward.item.itemData.refID) != null)
			{
				instance.metaGameData.metaInventory.Find( fitem => fitem.itemData.refID == reward.item.itemData.refID).amount++;
			}
			else
			{
				instance.metaGameData.metaInventory.Insert(0, (ItemInstance)reward.item);
			}
			instance.metaGameData.SaveMetaInventory();
			break;
		case DataLogRewardType.Clone:
			if(instance.clonePanel != null)
				instance.clonePanel.cloneCarousel.UpdateCloneState(reward.refID);

			break;
		case DataLogRewardType.Pet:
			DiscoverCompanion(reward.pet.GetComponent<EnemyInstance>().refID);
			
			if(instance.petClonePanel != null)
				instance.petClonePanel.cloneCarousel.UpdateCloneState(reward.refID);
			break;
		case DataLogRewardType.HubFeature:
			PlaceablesManager.UpdatePlaceable(reward.refID);

			if(reward.updateCrystalShop)
				GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().CrystalShopPanel.GetComponent<ShopPanelManager>().unlockFixedItem = true;
			break;
		}
	}
	
	/// <summary>
	/// Reapplies the rewards of every level reached so far, except item rewards, which would add to
	/// the inventory again on each call. At level 0 nothing happens.
	/// </summary>
	public static void UnlockPermanentRewards()
	{
		int currentLevel = ResearchLevel();
		if(currentLevel-1 < 0)
		{
			return;
		}
		
		// Bounded by both lists as well as the level; both are built from the same rewards, so
		// index i-1 names the same reward in each.
		for(int i = 1; i <= currentLevel && i <= instance.rewards.Count && i <= researchLevels.Count; i++)
		{
			if(instance.rewards[i-1].rewardType != DataLogRewardType.Item)
			{
				GiveReward(i);
			}
		}
	}
	
	/// <summary>
	/// Gives the fraction of progress between the last threshold met and the next one. With
	/// thresholds 10 and 25: 5 entries gives 5/10 = 0.5, and 12 gives (12-10)/(25-10) ≈ 0.13. Once
	/// every threshold is met, or when there are no levels, it returns 1.
	/// </summary>
	public static float PercentageToNextLevel(float entries)
	{
		float entryNumber = entries;
		
		for(int i = 0; i < researchLevels.Count; i++)
		{
			if(researchLevels[i].EntriesNeeded > entryNumber && i < researchLevels.Count)
			{
				float nextLevelReq = researchLevels[i].EntriesNeeded;
				// Below the first threshold, progress is measured from 0.
				float prevLevelReq = i == 0 ? 0 : researchLevels[i-1].EntriesNeeded;
				
				float progToNextLevel = entryNumber - prevLevelReq;
				
				return (progToNextLevel/(nextLevelReq - prevLevelReq));
			}
		}
		
		return 1f;
	}
	
	/// <summary>
	/// Returns how many thresholds have been met, found as the index of the first unmet one. With
	/// thresholds 10 and 25: 0 entries gives 0, 12 gives 1, and 24 gives 1. Once all thresholds are
	/// met, it returns Count.
	/// </summary>
	public static int ResearchLevel()
	{
		int dlEntries = countDiscoveredEntries();
		
		for(int i = 0; i < researchLevels.Count; i++)
		{
			if(dlEntries < researchLevels[i].EntriesNeeded)
			{
				return i;
			}
		}
		
		return researchLevels.Count;
	}
	
	/// <summary>
	/// Counts the entries still missing for the first unmet threshold: with thresholds 10 and 25
	/// and 12 discovered, 25 - 12 = 13. Returns 0 once all thresholds are met.
	/// </summary>
	public static int EntriesNeededForNextLevel()
	{
		int dlEntries = countDiscoveredEntries();
		
		for(int i = 0; i < researchLevels.Count; i++)
		{
			if(researchLevels[i].EntriesNeeded > dlEntries)
			{
				return researchLevels[i].EntriesNeeded - dlEntries;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Setup order matters: rarities and levels come first, then every entry list is built,
	/// LoadDataLog overlays the saved statuses, the one-time consumable defaults are applied, and
	/// finally totalEntries is summed.
	/// </summary>
	public static void SetupDataLog()
	{
		rarityValues = new int[] {40, 90, 150, 250};
		SetupResearchLevels();
		
		var itemDataArray = Array.ConvertAll(Resources.LoadAll("Items", typeof(ItemData)), o => (ItemData)o);
		var enemies = Array.ConvertAll(Resources.LoadAll("Enemies", typeof(GameObject)), o => (GameObject)o);
		var events = Array.ConvertAll(Resources.LoadAll("PlaceableObjects/PlaceableObject Prefabs/Event Triggers", typeof(GameObject)), o => (GameObject)o);
		var themes = Array.ConvertAll(Resources.LoadAll("Map/Themes", typeof(MapTheme)), o => (MapTheme)o);
		
		// Holds the rarity of the entry being built; each loop below overwrites it before use,
		// except the companion branch.
		int i = 1; //baseValue
		weaponsList = new List<DataLogEntry>();
		armorList = new List<DataLogEntry>();
		consumablesList = new List<DataLogEntry>();
		gunsList = new List<DataLogEntry>();
		enemyList = new List<DataLogEntry>();
		companionsList = new List<DataLogEntry>();
		eventsList = new List<DataLogEntry>();
		themesList = new List<DataLogEntry>();

		var loc = Localization.instance;
		// Only items flagged ShippableItem get an entry; weapons and armor also get a stat line
		// ahead of the localized description.
		for(int j = 0; j < itemDataArray.Length; j++)
		{
			i = FindRarity(itemDataArray[j].baseItemValue);
			
			string itemRefID = itemDataArray[j].refID;
			string itemStats = string.Empty;
			
			if(itemDataArray[j].itemType == ItemType.Weapon && itemDataArray[j].ShippableItem)
			{
				WeaponData w = ((WeaponData)itemDataArray[j]);
				
				// Each nonzero stat becomes one segment: a tag for positive values, which adds the
				// plus sign, or another for negative ones, then the value and the localized stat
				// name, closed by [-]. For example, strength 2 and fate -1 give the strength
				// segment, a comma, then the fate segment.
				if(w.strength != 0)
					itemStats += (w.strength > 0 ? "[FFF599]+" : "[D187FF]") + w.strength + " " + Localization.instance.Get("stats_str") + "[-]";
				
				if(w.wits != 0)
				{
					if(itemStats != string.Empty) itemStats += ", ";
					itemStats += (w.wits > 0 ? "[FFF599]+" : "[D187FF]") + w.wits + " " + Localization.instance.Get("stats_wits") + "[-]";
				}
				
				if(w.fate != 0)
				{
					if(itemStats != string.Empty) itemStats += ", ";
					itemStats += (w.fate > 0 ? "[FFF599]+" : "[D187FF]") + w.fate + " " + Localization.instance.Get("stats_fate") + "[-]";
				}

				// The newline is added only when at least one stat was written, so items without
				// stats start directly with the description.
				if(itemStats != string.Empty) itemStats += "\n";
				itemStats += loc.Get(itemRefID + "_desc");
				
				weaponsList.Add(new DataLogEntry(itemRefID, loc.Get(itemRefID+"_name"),itemStats, itemDataArray[j].spriteName,i));
			}
			else if(itemDataArray[j].itemType == ItemType.Armor && itemDataArray[j].ShippableItem)
			{
				ArmorData w = ((ArmorData)itemDataArray[j]);
				
				if(w.strength != 0)
					itemStats += (w.strength > 0 ? "[FFF599]+" : "[D187FF]") + w.strength + " " + Localization.instance.Get("stats_str") + "[-]";
				
				if(w.wits != 0)
				{
					if(itemStats != string.Empty)
						itemStats += ", ";
					itemStats += (w.wits > 0 ? "[FFF599]+" : "[D187FF]") + w.wits + " " + Localization.instance.Get("stats_wits") + "[-]";
				}
				
				if(w.fate != 0)
				{
					if(itemStats != string.Empty)
						itemStats += ", ";
					itemStats += (w.fate > 0 ? "[FFF599]+" : "[D187FF]")  + w.fate + " " + Localization.instance.Get("stats_fate") + "[-]";
				}

				if(itemStats != string.Empty) itemStats += "\n";
				itemStats += loc.Get(itemRefID + "_desc");

				armorList.Add(new DataLogEntry(itemRefID, loc.Get(itemRefID+"_name"),itemStats, itemDataArray[j].spriteName,i));
			}
			else if(((itemDataArray[j].itemType == ItemType.Potion) || itemDataArray[j].itemType == ItemType.Pet) && itemDataArray[j].ShippableItem)
			{
				consumablesList.Add(new DataLogEntry(itemRefID, loc.Get(itemRefID+"_name"),loc.Get(itemRefID + "_desc"), itemDataArray[j].spriteName,i));
				if(!allConsumables.ContainsKey(itemDataArray[j].refID))
				{
					allConsumables.Add(itemDataArray[j].refID, itemDataArray[j]);
				}
			}
			else if(itemDataArray[j].itemType == ItemType.Gun && itemDataArray[j].ShippableItem)
			{
				gunsList.Add(new DataLogEntry(itemRefID, loc.Get(itemRefID+"_name"),loc.Get(itemRefID+"_desc"), itemDataArray[j].spriteName , i));
			}
		}
		// One event spawner prefab can hold several events; each one becomes its own entry, and
		// all of them share the prefab's first graphic info.
		for(int j = 0; j < events.Length; j++)
		{
			i = 1;
			foreach(EventData _event in events[j].GetComponent<EventSpawner>().eventList)
			{
				i = FindRarity(_event.eventValue);
				
				eventsList.Add(new DataLogEntry(_event.name,loc.Get(_event.name+"_name"), loc.Get(_event.name+"_desc"),i, events[j].GetComponent<MapPlaceableGraphicAssignerElement>().placeableGraphicInfo[0].animated, events[j].GetComponent<MapPlaceableGraphicAssignerElement>().placeableGraphicInfo[0].sprite));
			}
		}
		
		for(int j = 0; j < themes.Length; j++)
		{
			MapTheme theme = themes[j];
			i = theme.dataLogRating;
			// A theme is listed only when it is shippable and its localized name key exists; its
			// rarity is taken from dataLogRating and not from FindRarity.
			if(theme.isShippable && loc.mDictionary.ContainsKey(theme.refID + "_name"))
			{
				themesList.Add(new DataLogEntry(theme.refID,loc.Get(theme.refID+"_name"), loc.Get(theme.refID+"_desc"), i, true, theme.dataLogSpriteName));
			}
		}
		
		for(int j = 0; j < enemies.Length; j++)
		{
			EnemyAnimationManager enemyAnim = enemies[j].GetComponent<EnemyAnimationManager>();
			EnemyInstance enemyInst = enemies[j].GetComponent<EnemyInstance>();
			
			// Prefabs lacking either the animation manager or the EnemyInstance are skipped.
			// Non-followers go to the enemy list; shippable followers become companions.
			if(enemyAnim != null && enemyInst != null)
			{
				if(!enemyInst.isFollower)
				{
					if(enemyInst.isShippable)
					{
						i = FindRarity(enemyInst.enemyValue);
						enemyList.Add(new DataLogEntry(enemyInst.refID,loc.Get(enemyInst.refID+"_name"), loc.Get(enemyInst.refID+"_desc"),i, true, enemyInst.dataLogIconName));
						enemyList[enemyList.Count-1].animated = true;
					}
				}
				else if(enemyInst.isShippable)
				{
					// No rarity is computed here, so the companion gets whatever value i holds
					// after the earlier loops.
					companionsList.Add(new DataLogEntry(enemyInst.refID,loc.Get(enemyInst.refID+"_name"),loc.Get(enemyInst.refID+"_desc"),i, true, enemyInst.dataLogIconName));
					companionsList[companionsList.Count-1].animated = true;
				}
			}
		}
		
		// Loading runs after all lists are built, because saved statuses are applied only to
		// entries that already exist.
		LoadDataLog();

		// The PlayerPrefs flag makes this run once per install: the listed consumables start as
		// newly discovered, and that state is saved at once so it persists.
		if(PlayerPrefs.GetInt("ConsumableDefaultsApplied") != 1)
		{
			//Give these consumables initial discovered state
			List<string> consumablesDefaulted = new List<string>();
			consumablesDefaulted.Add("item_grenade");
			consumablesDefaulted.Add("item_juice");
			consumablesDefaulted.Add("item_regen_bandage");
			for(int k = 0; k < consumablesList.Count; k++)
			{
				if(consumablesDefaulted.Contains(consumablesList[k].refID))
				{
					consumablesList[k].status = DataLogEntry.DataEntryStatus.newlyDiscovered;
				}
			}

			PlayerPrefs.SetInt("ConsumableDefaultsApplied", 1);
			SaveDataLog();
		}
	
		totalEntries = weaponsList.Count + armorList.Count + consumablesList.Count + gunsList.Count + enemyList.Count + companionsList.Count + eventsList.Count + themesList.Count;
	}
	
	/// <summary>
	/// For an undiscovered match it sends the notifications and returns at once, so the achievement
	/// check at the end runs only when no undiscovered match was found. This method changes no
	/// status itself and does not save.
	/// </summary>
	public static void DiscoverEnemy(string discoveredRefID)
	{
		for(int i = 0; i < enemyList.Count; i++)
		{
			if(enemyList[i].refID == discoveredRefID && enemyList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Enemy);
				return;
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	/// <summary>
	/// Same flow as DiscoverEnemy for companions. GiveReward also calls it for pet rewards.
	/// </summary>
	public static void DiscoverCompanion(string discoveredRefID)
	{
		for(int i = 0; i < companionsList.Count; i++)
		{
			if(companionsList[i].refID == discoveredRefID && companionsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Companions);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	/// <summary>
	/// Reports the achievement for a theme on every call, whether or not the theme was already
	/// discovered. The interior and winter variants are then folded into one refID each, so they
	/// all mark the same entry; desert variants keep their own IDs.
	/// </summary>
	public static void DiscoverTheme(string discoveredRefID)
	{
		// Theme visuals are equal for some of the themes, so let's mangle these special ones, before we proceed:
		switch(discoveredRefID)
		{
		case "biome_desert":
		case "biome_desert_crabs":
		case "biome_desert_hunters":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_desert");
			break;
		case "biome_interior":
		case "biome_interior_main":
			discoveredRefID = "biome_interior";
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_labs");
			break;
		case "biome_winter_basic":
		case "biome_winter_all":
		case "biome_winter_tribalpeace":
			discoveredRefID = "biome_winter_basic";
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_snowy");
			break;
		case "biome_finallevel":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_darkcore");
			break;
		case "biome_desert_crabsnests":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_spawnground");
			break;
		case "biome_grasslands_graveyard":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_graveyard");
			break;
		case "biome_interior_maze":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_lostinspace");
			break;
		case "biome_desert_wasteland":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_apocalyptic");
			break;
		case "biome_interior_research":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_forscience");
			break;
		case "biome_jungle":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_jungle");
			break;
		case "biome_winter_bombs":
			GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_missiles");
			break;
		}
		
		for(int i = 0; i < themesList.Count; i++)
		{
			if(themesList[i].refID == discoveredRefID && themesList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Themes);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				// Unlike enemies and companions, themes and events save right after the
				// notifications.
				SaveDataLog();
				return;
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	public static void DiscoverEvent(string discoveredRefID)
	{
		for(int i = 0; i < eventsList.Count; i++)
		{
			if(eventsList[i].refID == discoveredRefID && eventsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Events);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				SaveDataLog();
				return;
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	/// <summary>
	///  This checks to see if a new research level was achieved, and if it is a *new* level that
	///  qualifies for an achievement. We don't want to reward people again for getting past that
	///  level, in case they're disabled their research track.
	/// </summary>
	void ReportDatalogAchievement()
	{
		int _researchLevel = ResearchLevel();

		// We can only cross this threshold once (if you're not discovering anything new):
		if(_researchLevel > 0 && _researchLevel <= researchLevels.Count && countDiscoveredEntries() == researchLevels[_researchLevel - 1].EntriesNeeded)
		{
			Debug.Log("Attempting to give achievement for " + _researchLevel);
			if(_researchLevel >= 2)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_2");
			if(_researchLevel >= 5)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_5");
			if(_researchLevel >= 10)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_10");
			if(_researchLevel >= 15)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_15");
			if(_researchLevel >= 20)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_20");
			if(_researchLevel >= 25)
				GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>().ReportAchievement(100f, "achv_research_25");
		}
	}
	
	/// <summary>
	/// Weapons, armor, consumables and guns do not return after a match, so the loop keeps scanning
	/// and the achievement check still runs afterward.
	/// </summary>
	public static void DiscoverWeapon(string discoveredRefID)
	{
		for(int i = 0; i < weaponsList.Count; i++)
		{
			if(weaponsList[i].refID == discoveredRefID && weaponsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Weapons);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				SaveDataLog();
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	public static void DiscoverArmor(string discoveredRefID)
	{
		for(int i = 0; i < armorList.Count; i++)
		{
			if(armorList[i].refID == discoveredRefID && armorList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Armor);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				SaveDataLog();
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	/// <summary>
	/// Looks only in the four item lists; enemies, companions, events and themes are never matched
	/// here.
	/// </summary>
	public static bool ItemDiscovered(string refID)
	{
		for(int i = 0; i < armorList.Count; i++)
		{
			if(armorList[i].refID == refID && armorList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				return true;
			}
		}
		
		for(int i = 0; i < weaponsList.Count; i++)
		{
			if(weaponsList[i].refID == refID && weaponsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				return true;
			}
		}
		
		for(int i = 0; i < consumablesList.Count; i++)
		{
			if(consumablesList[i].refID == refID && consumablesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				return true;
			}
		}
		
		for(int i = 0; i < gunsList.Count; i++)
		{
			if(gunsList[i].refID == refID && gunsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static void DiscoverConsumable(string discoveredRefID)
	{
		for(int i = 0; i < consumablesList.Count; i++)
		{
			if(consumablesList[i].refID == discoveredRefID && consumablesList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Consumables);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				SaveDataLog();
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	public static void DiscoverGun(string discoveredRefID)
	{
		for(int i = 0; i < gunsList.Count; i++)
		{
			if(gunsList[i].refID == discoveredRefID && gunsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				GameObject.Find("DataLogUI").GetComponent<DataLogUI>().EntryDiscovered(discoveredRefID,(int)ResearchCategory.Guns);
				GameObject.FindGameObjectWithTag("UIRoot").SendMessage("NewDataDiscovered", SendMessageOptions.DontRequireReceiver);
				SaveDataLog();
			}
		}
		
		instance.ReportDatalogAchievement();
	}
	
	/// <summary>
	/// Hands the file name to the tagged scene loader by message; DontRequireReceiver keeps the
	/// call quiet if nothing handles it. The scene loader is expected to call SerializeToString to
	/// get the data.
	/// </summary>
	public static void SaveDataLog()
	{
		GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveDataLog", SaveFileName, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Reads only when the file exists under the user's personal folder; otherwise, or without a
	/// scene loader, every entry keeps the status set during setup.
	/// </summary>
	static void LoadDataLog()
	{
		string dataLogPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + SaveFileName;
		if(File.Exists(dataLogPath))
		{
			GameObject sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader");
			if(sceneLoader == null) return;

			string serializedData = sceneLoader.GetComponent<SceneLoader>().LoadDataLog(SaveFileName);
			
			Dictionary<string, string> data = JSONHelper.ConvertStringToDict(serializedData);

			DeserializeFromString(serializedData);
		}
	}
	
	/// <summary>
	/// Writes a JSON-like string with unquoted keys and values: the hero's crystal and credit
	/// totals, then one array per list of {RefID, Status} pairs, with the status as its enum
	/// integer. Needs an object tagged Hero in the scene.
	/// </summary>
	public static string SerializeToString()
	{
		string serialized = "{";
		
		serialized += "crystal : "+GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().Crystal.ToString()+", ";
		serialized += "gekkoCredits : "+GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().GekkoCredits.ToString()+", ";
		
		//Set weapons list
		serialized += "WeaponList : [";
		
		for(int i = 0; i < weaponsList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+weaponsList[i].refID+", ";
			serialized += "Status : "+((int)weaponsList[i].status).ToString()+"}, ";			
		}
		
		// Trims the ", " after the last element. On an empty list the string ends in '[', so
		// nothing is removed.
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set armor list
		serialized += "ArmorList : [";
		
		for(int i = 0; i < armorList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+armorList[i].refID+", ";
			serialized += "Status : "+((int)armorList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set themes list
		serialized += "ThemesList : [";
		
		for(int i = 0; i < themesList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+themesList[i].refID+", ";
			serialized += "Status : "+((int)themesList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set events list
		serialized += "EventsList : [";
		
		for(int i = 0; i < eventsList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+eventsList[i].refID+", ";
			serialized += "Status : "+((int)eventsList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set enemies list
		serialized += "EnemyList : [";
		
		for(int i = 0; i < enemyList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+enemyList[i].refID+", ";
			serialized += "Status : "+((int)enemyList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set companions list
		serialized += "CompanionsList : [";
		
		for(int i = 0; i < companionsList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+companionsList[i].refID+", ";
			serialized += "Status : "+((int)companionsList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set guns list
		serialized += "GunsList : [";
		
		for(int i = 0; i < gunsList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+gunsList[i].refID+", ";
			serialized += "Status : "+((int)gunsList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "], ";
		
		//Set consumables list
		serialized += "ConsumablesList : [";
		
		for(int i = 0; i < consumablesList.Count; i++)
		{
			serialized += "{";
			serialized += "RefID : "+consumablesList[i].refID+", ";
			serialized += "Status : "+((int)consumablesList[i].status).ToString()+"}, ";			
		}
		
		serialized = serialized.TrimEnd(new char[] {',',' '});
		serialized += "]";

		serialized += "}"; //Close the serialized mega data list
		
		return serialized;
	}
	
	/// <summary>
	/// Restores the hero's currencies when present, then copies saved statuses onto entries with a
	/// matching refID. Saved refIDs missing from the current lists are ignored, and entries missing
	/// from the save keep their current status.
	/// </summary>
	public static void DeserializeFromString(string serializedDataLog)
	{
		Dictionary<string, string> data = JSONHelper.ConvertStringToDict(serializedDataLog);
		
		if(data.ContainsKey("crystal"))
		{
			GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().Crystal = Convert.ToInt32(data["crystal"]);
		}
		
		if(data.ContainsKey("gekkoCredits"))
		{
			GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().GekkoCredits = Convert.ToInt32(data["gekkoCredits"]);
		}
		
		//Get weapons list
		List<string> weaponsSerializedList = JSONHelper.ConvertStringToList(data["WeaponList"]);
		
		for(int i = 0; i < weaponsSerializedList.Count; i++)
		{
			Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(weaponsSerializedList[i]);

			if(weaponsList.Find(ent => ent.refID == welements["RefID"]) != null)
			{
				// Turns the stored integer back into the status enum.
				weaponsList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
			}
		}

		//Get armor list
		if(data.ContainsKey("ArmorList"))
		{
			List<string> armorSerializedList = JSONHelper.ConvertStringToList(data["ArmorList"]);
			
			for(int i = 0; i < armorSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(armorSerializedList[i]);

				if(armorList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					armorList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get themes list
		if(data.ContainsKey("ThemesList"))
		{
			List<string> themesSerializedList = JSONHelper.ConvertStringToList(data["ThemesList"]);
			
			for(int i = 0; i < themesSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(themesSerializedList[i]);
				
				if(themesList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					themesList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get events list
		if(data.ContainsKey("EventsList"))
		{
			List<string> eventsSerializedList = JSONHelper.ConvertStringToList(data["EventsList"]);
			
			for(int i = 0; i < eventsSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(eventsSerializedList[i]);
				
				if(eventsList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					eventsList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get enemies list
		if(data.ContainsKey("EnemyList"))
		{
			List<string> enemiesSerializedList = JSONHelper.ConvertStringToList(data["EnemyList"]);
			
			for(int i = 0; i < enemiesSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(enemiesSerializedList[i]);
				
				if(enemyList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					enemyList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get companions list
		if(data.ContainsKey("CompanionsList"))
		{
			List<string> companionsSerializedList = JSONHelper.ConvertStringToList(data["CompanionsList"]);
			
			for(int i = 0; i < companionsSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(companionsSerializedList[i]);

				if(companionsList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					companionsList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get guns list
		if(data.ContainsKey("GunsList"))
		{
			List<string> gunsSerializedList = JSONHelper.ConvertStringToList(data["GunsList"]);
			
			for(int i = 0; i < gunsSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(gunsSerializedList[i]);

				if(gunsList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					gunsList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
		
		//Get consumables list
		if(data.ContainsKey("ConsumablesList"))
		{
			List<string> consumablesSerializedList = JSONHelper.ConvertStringToList(data["ConsumablesList"]);
			
			for(int i = 0; i < consumablesSerializedList.Count; i++)
			{
				Dictionary<string, string> welements = JSONHelper.ConvertStringToDict(consumablesSerializedList[i]);

				if(consumablesList.Find(ent => ent.refID == welements["RefID"]) != null)
				{
					consumablesList.Find(ent => ent.refID == welements["RefID"]).status = (DataLogEntry.DataEntryStatus)(System.Enum.ToObject(typeof(DataLogEntry.DataEntryStatus), Convert.ToInt32(welements["Status"])));
				}
			}
		}
	}
	
	/// <summary>
	/// Every status other than undiscovered counts, newly discovered included. This total drives
	/// ResearchLevel, the progress values and the achievement check.
	/// </summary>
	public static int countDiscoveredEntries()
	{
		int dlEntries = 0;
		for(int i = 0; i < weaponsList.Count; i++)
		{
			if(weaponsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < armorList.Count; i++)
		{
			if(armorList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < themesList.Count; i++)
		{
			if(themesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < eventsList.Count; i++)
		{
			if(eventsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < enemyList.Count; i++)
		{
			if(enemyList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < companionsList.Count; i++)
		{
			if(companionsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < gunsList.Count; i++)
		{
			if(gunsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < consumablesList.Count; i++)
		{
			if(consumablesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		return dlEntries;
	}
	
	/// <summary>
	/// _type picks one list, following the case comments, and the result is floored: 2 of 3
	/// discovered gives 66. Any _type outside 0..7 leaves both counts at 0.
	/// </summary>
	public static int PercentComplete(int _type)
	{
		int disc = 0;
		int count = 0;
		switch(_type)
		{
		case 0: //Themes
			for(int i = 0; i < themesList.Count; i++)
			{
				if(themesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = themesList.Count;
			break;
		case 1: //Enemies
			for(int i = 0; i < enemyList.Count; i++)
			{
				if(enemyList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			count = enemyList.Count;
			break;
		case 2: //Events
			for(int i = 0; i < eventsList.Count; i++)
			{
				if(eventsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = eventsList.Count;
			break;
		case 3: //Companions
			for(int i = 0; i < companionsList.Count; i++)
			{
				if(companionsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = companionsList.Count;
			break;
		case 4: //Weapons
			for(int i = 0; i < weaponsList.Count; i++)
			{
				if(weaponsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = weaponsList.Count;
			break;
		case 5: //Armor
			for(int i = 0; i < armorList.Count; i++)
			{
				if(armorList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = armorList.Count;
			break;
		case 6: //Consumables
			for(int i = 0; i < consumablesList.Count; i++)
			{
				if(consumablesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = consumablesList.Count;
			break;
		case 7: //Guns
			for(int i = 0; i < gunsList.Count; i++)
			{
				if(gunsList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
				{
					disc++;
				}
			}
			
			count = gunsList.Count;
			break;
		}
		
		return Mathf.FloorToInt(((float)disc/(float)count)*100f);
	}
	
	/// <summary>
	/// Counts the complement of countDiscoveredEntries, so after setup the two add up to
	/// totalEntries.
	/// </summary>
	public static int countUndiscoveredEntries()
	{
		int dlEntries = 0;
		for(int i = 0; i < weaponsList.Count; i++)
		{
			if(weaponsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < armorList.Count; i++)
		{
			if(armorList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < themesList.Count; i++)
		{
			if(themesList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < eventsList.Count; i++)
		{
			if(eventsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < enemyList.Count; i++)
		{
			if(enemyList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < companionsList.Count; i++)
		{
			if(companionsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < gunsList.Count; i++)
		{
			if(gunsList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		for(int i = 0; i < consumablesList.Count; i++)
		{
			if(consumablesList[i].status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				dlEntries++;
			}
		}
		
		return dlEntries;
	}
	
	/// <summary>
	/// Counts consumables whose status is not undiscovered, the same rule countDiscoveredEntries
	/// uses.
	/// </summary>
	public static int countDiscoveredConsumables()
	{
		int distype7 = 0;
		for(int i = 0; i < consumablesList.Count; i++)
		{
			if(consumablesList[i].status != DataLogEntry.DataEntryStatus.undiscovered)
			{
				distype7++;
			}
		}
		return distype7;
	}
}
