/*
 * Builds a scrollable strip of mission cards from the missions list, routes each card's button
 * messages back to this object, and launches the chosen mission. Start first refreshes the daily
 * challenge: whether it is available comes from saved boot data, and its rewards are rolled from a
 * seed made from today's date. It then creates one card per mission, orders the cards by each
 * mission's index and lays them out in the grid. Choosing a mission stores it in the static
 * currentMissionInfo, which ShowLevelMessage reads during the run to push localized messages;
 * MissionInfo objectives call back into ShowLevelMessage and ActivateTeleporter as they complete.
 * For the daily challenge, the hero's gear and inventory move into the meta inventory and are
 * replaced by the rolled rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MissionSelectorManager : MonoBehaviour {

    public GameObject MissionSelectorWindow;
    /// <summary>
    /// Static, so the mission picked here stays readable from static callers during the run;
    /// ShowLevelMessage does nothing while it is null.
    /// </summary>
    public static MissionInfo currentMissionInfo = new MissionInfo();
    public GameObject ScrollBoxUIGrid;
    public UICenterOnChild centerUI;
    public UIDraggablePanel scrollPanelDrag;
    public GameObject nextButton;
    public GameObject prevButton;
    /// <summary>
    /// UpdateDailyChallenge and Start dereference the DailyChallenge entry found in this list, so
    /// the list is expected to hold one.
    /// </summary>
    public List<MissionInfo> missions = new List<MissionInfo>();
    /// <summary>
    /// Moved by one on each next or previous click.
    /// </summary>
    int index = 0;
    public GameObject MissionInfoPrefab;

    /// <summary>
    /// Find returns the same object held in missions, so flags set on it here are what Start later
    /// reads when it builds that mission's card.
    /// </summary>
    MissionInfo dailyChallenge;

	// Use this for initialization
	void Start ()
    {
        // Must run before the cards are built, because the loop reads the daily challenge's
        // enableMission and index, and index -2 decides whether its card is dropped.
        UpdateDailyChallenge();

        List<GameObject> missionLogicList = new List<GameObject>();

        for (int i = 0; i < missions.Count; i++)
        {
            GameObject go = (GameObject) GameObject.Instantiate(MissionInfoPrefab, ScrollBoxUIGrid.transform.position, Quaternion.identity);
            // The flag is stored as a PlayerPrefs int under refID plus a suffix. Any value other
            // than 1, including the 0 that GetInt returns for a missing key, reads as false.
            missions[i].hasReceivedFirstReward = PlayerPrefs.GetInt(missions[i].refID + "_missionComplete") == 1 ? true : false;
            go.SendMessage("SetupMissionInfo", missions[i]);
            // Points the card's button message at this object, so the go-button handler defined
            // here receives the click.
            go.GetComponent<MissionInfoLogic>().buttonMessage.target = gameObject;



            // A non-negative index inserts the card at that slot. List.Insert throws if the index
            // is past the current count, so missions must arrive in an order that makes each index
            // reachable. For example, index 0 followed by index 1 works, but index 1 arriving
            // first into an empty list throws.
            if(missions[i].index >= 0)
            {
                missionLogicList.Insert(missions[i].index, go);
            }
            else
            {
                // A daily challenge marked -2 (a first-ever login) gets no card.
                if(missions[i].index == -2)
                {
                    Destroy(go);
                    continue;
                }
                // Negative indices (the default is -1) are appended in encounter order, and later
                // inserts at lower slots push them to the right.
                missionLogicList.Add(go);
            }
            // A disabled mission keeps its card but loses the go button's collider, so it cannot
            // be clicked. A disabled daily challenge also hides the button, and shows the status
            // label only when the current language is English.
            if (!missions[i].enableMission)
            {
                MissionInfoLogic mlogic = go.GetComponent<MissionInfoLogic>();
                mlogic.goButton.collider.enabled = false;
                if(missions[i].missionType == MissionType.DailyChallenge)
                {
                    mlogic.goButton.SetActive(false);
                    if(Localization.instance.currentLanguage == "English")
                    {
                        mlogic.dailyChallengeStatusLabel.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Cards are parented to the grid only after the list is complete, in the list's final
        // order.
        for (int i = 0; i < missionLogicList.Count; i++)
        {
            missionLogicList[i].transform.parent = ScrollBoxUIGrid.transform;
        }
        
        // Lays the grid children out in cells, then snaps the panel to the nearest child.
        ScrollBoxUIGrid.GetComponent<UIGrid>().Reposition();
        centerUI.Recenter();

        // When the daily challenge has a card but is locked, the panel springs one cell width to
        // the left at strength 1000, an almost instant move, and onFinished then recenters on the
        // neighbouring card.
        if (!dailyChallenge.enableMission && dailyChallenge.index != -2)
        {
            SpringPanel.Begin(scrollPanelDrag.gameObject, scrollPanelDrag.transform.localPosition + new Vector3(-ScrollBoxUIGrid.GetComponent<UIGrid>().cellWidth, 0, 0), 1000f).onFinished = onFinished;
        }

        // Registers this window in the UI root manager's MajorUI list.
        GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().MajorUI.Add(gameObject);
	}

    /// <summary>
    /// If the challenge was never completed, it is enabled unless no local login is recorded. With
    /// no login, it is disabled and given index -2 so Start destroys its card. If it was completed,
    /// it is enabled only when SceneLoader.CheckDailyLoginLocally returns true. Rewards are rolled
    /// in every case.
    /// </summary>
    public void UpdateDailyChallenge()
    {
        dailyChallenge = missions.Find(m => m.missionType == MissionType.DailyChallenge);
        BootSaveData data = new BootSaveData();
        data.Load();

        if (data.dailyChallengeCompleted <= 0)
        {
            if(data.lastLocalLogin == string.Empty)
            {
                dailyChallenge.enableMission = false;
                dailyChallenge.index = -2;
            }
            else
            {
                dailyChallenge.enableMission = true;
            }
        }
        else if (SceneLoader.CheckDailyLoginLocally())
        {
            dailyChallenge.enableMission = true;
        }
        else
        {
            dailyChallenge.enableMission = false;
        }

        // The file time of today's midnight is cast to int, keeping only its low 32 bits, then
        // made positive. Every call on the same day yields the same seed, and so the same rolled
        // rewards.
        int seed = Mathf.Abs((int)DateTime.Today.ToFileTime());

        dailyChallenge.rewardItems = AssignDailyChallengeItems(seed, dailyChallenge.weaponTable, dailyChallenge.armorTable, dailyChallenge.itemTable);
    }

    /// <summary>
    /// Rolls one weapon, one armour and one other item from a single Random, always consumed in
    /// that order, so one seed reproduces the same three picks. The returned order (weapon, armour,
    /// item) is what OnGoButtonClicked relies on at indices 0, 1 and 2. The seed actually used is
    /// saved to boot data.
    /// </summary>
    public static List<ItemInstance> AssignDailyChallengeItems(int seed, LootTable weaponTable, LootTable armorTable, LootTable itemTable)
    {
        // Zero or negative seeds fall back to today's date seed.
        if (seed <= 0)
        {
            seed = Mathf.Abs((int)DateTime.Today.ToFileTime());
        }

        System.Random rand = new System.Random(seed);

        BootSaveData data = new BootSaveData();
        data.Load();
        data.dailyChallengeSeed = seed;
        data.Save();

        List<ItemInstance> items;

        List<ItemInstance> l = new List<ItemInstance>();

        items = weaponTable.GetItems(ref rand);
        // Next's upper bound is exclusive, so this picks any index from 0 to Count-1; an empty
        // table result makes Next(0, 0) return 0 and the indexer throw.
        ItemInstance weapon = items[rand.Next(0, items.Count)];
        l.Add(weapon);


        items = armorTable.GetItems(ref rand);
        ItemInstance armor = items[rand.Next(0, items.Count)];
        l.Add(armor);

        items = itemTable.GetItems(ref rand);
        ItemInstance item = items[rand.Next(0, items.Count)];
        
        // Throwables, pets and potions get 3 if they stack and 1 otherwise. Every other type gets
        // an amount of 1, full charges and the full recharge countdown.
        switch (item.itemData.itemType)
        {
            case ItemType.Throwable:
            case ItemType.Pet:
            case ItemType.Potion:
                if (item.itemData.canBeStacked)
                {
                    item.amount = 3;
                }
                else
                {
                    item.amount = 1;
                }
                break;
            default:
                item.currentCharges = item.itemData.maxCharges;
                item.turnsTilCharge = item.itemData.turnsBetweenCharges;
                item.amount = 1;
                break;
        }

        l.Add(item);

        return l;
    }

    /// <summary>
    /// Escape closes the window unless keyboard input is blocked.
    /// </summary>
    void Update()
    {
        if (!SceneLoader.BlockKeyboardInput)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseWindow();
            }
        }
    }

    /// <summary>
    /// Springs the content one cell width left at strength 30 and counts the step, but only while
    /// some card is centered.
    /// </summary>
    void OnClickedNextMission()
    {
        if (centerUI.centeredObject != null)
        {
            SpringPanel.Begin(scrollPanelDrag.gameObject, scrollPanelDrag.transform.localPosition + new Vector3(-ScrollBoxUIGrid.GetComponent<UIGrid>().cellWidth, 0, 0), 30f).onFinished = onFinished;
            index ++;
        }
    }

    /// <summary>
    /// Mirror of the next handler: shifts one cell width right and counts the step back.
    /// </summary>
    void OnClickedPreviousMission()
    {
        if (centerUI.centeredObject != null)
        {
            SpringPanel.Begin(scrollPanelDrag.gameObject, scrollPanelDrag.transform.localPosition + new Vector3(ScrollBoxUIGrid.GetComponent<UIGrid>().cellWidth, 0, 0), 30f).onFinished = onFinished;
            index --;
        }
    }

    /// <summary>
    /// Recenters after each spring so the panel settles on a card.
    /// </summary>
    void onFinished()
    {
        centerUI.Recenter();
    }

    /// <summary>
    /// Receives the refID of the clicked card. The refID is saved as the current mission in boot
    /// data, and the hero's turns are locked. For the daily challenge, completion is saved and the
    /// hero's kit is swapped for the rewards. Then the teleporter coroutine starts, ambient audio
    /// stops and the window is hidden.
    /// </summary>
    void OnGoButtonClicked(string _refID)
    {
        BootSaveData data = new BootSaveData();
        data.Load();

        currentMissionInfo = null;
        currentMissionInfo = missions.Find(cmm => cmm.refID == _refID);
        // Clears imageFileName on the shared MissionInfo object, which is also the entry in
        // missions.
        currentMissionInfo.imageFileName = string.Empty;

        data.currentMissionIndex = _refID;
        data.Save();

        HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
       
        hero.turnHandler.lockTurn = true;

        if (currentMissionInfo.missionType == MissionType.DailyChallenge)
        {
			// The completed flag is saved before the gear swap, so UpdateDailyChallenge no longer
			// treats the challenge as never played.
			data.dailyChallengeCompleted = 1;
			data.Save();

            MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();

            // Equipped weapon and armour are unequipped, then copied into new instances of amount
            // 1 at the front of the meta inventory.
            if (hero.weapon.itemData != null)
            {
                ((WeaponData)hero.weapon.itemData).OnUnEquip(hero.gameObject);

                ItemInstance item = new ItemInstance();

                item.amount = 1;
                item.itemData = hero.weapon.itemData;
                meta.metaInventory.Insert(0, item);
            }
            if (hero.armor.itemData != null)
            {
                ((ArmorData)hero.armor.itemData).OnUnEquip(hero.gameObject);
                
                ItemInstance item = new ItemInstance();

                item.amount = 1;
                item.itemData = hero.armor.itemData;
                meta.metaInventory.Insert(0, item);
            }
            // A stackable item whose refID already exists in the meta inventory adds its amount to
            // that entry. Otherwise the hero's own instance is inserted at the front. Inserting
            // into the meta list does not shift hero.inventory, so the loop index stays valid.
            for (int i = 0; i < hero.inventory.Count; i++)
            {
                if (hero.inventory[i].itemData != null)
                {
                    ItemInstance metaItem = meta.metaInventory.Find(it => it.itemData.refID == hero.inventory[i].itemData.refID);
                    if (metaItem != null && hero.inventory[i].itemData.canBeStacked)
                    {
                        metaItem.amount += hero.inventory[i].amount;
                    }
                    else
                    {
                        meta.metaInventory.Insert(0, hero.inventory[i]);
                    }
                    
                }
            }

            // Cleared only after every item has been moved, then the meta inventory is saved.
            hero.inventory.Clear();
            meta.SaveMetaInventory();


            // The rolled reward instances are equipped directly, in the order
            // AssignDailyChallengeItems built them: 0 is the weapon, 1 the armour, 2 the item.
            hero.weapon = currentMissionInfo.rewardItems[0];
            ((WeaponData)hero.weapon.itemData).OnEquip(hero.gameObject);

            hero.armor = currentMissionInfo.rewardItems[1];
            ((ArmorData)hero.armor.itemData).OnEquip(hero.gameObject);

            ItemInstance item2 = currentMissionInfo.rewardItems[2];
            
            hero.inventory.Add(item2);
        }
        else if(data.lastLocalLogin == string.Empty)
        {
            // On a save with no local login recorded, CheckDailyLoginLocally runs; its return
            // value is not used here.
            SceneLoader.CheckDailyLoginLocally();
        }

        // Records the scrap held at the start of the run.
        hero.startRunScrap = hero.scrap;
        hero.StartCoroutine("UseTeleporter", "loadscreen");

        AudioManager.TriggerEvent("Stop_AmbientHub", gameObject);

        gameObject.SetActive(false);

        // Every transform under this object is asked to DeleteTexture; objects without such a
        // method are ignored.
        Transform[] ts = transform.GetComponentsInChildren<Transform>();
        for (int i = 0, n = ts.Length; i < n; i++)
        {
            Transform t2 = ts[i];
            t2.gameObject.SendMessage("DeleteTexture", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Hides the window and unlocks the hero's turns that the go button would otherwise keep
    /// locked.
    /// </summary>
    void CloseWindow()
    {
        gameObject.SetActive(false);
        GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler.lockTurn = false;
    }

    /// <summary>
    /// _level is either a level distance or a marker: -1 means objective complete (objectiveID
    /// chooses which one) and -2 means mission complete. An entry whose distanceOfMessages equals
    /// _level always wins. Without one, survival missions may show a random pool message, and other
    /// missions handle -1 and -2. The localized text is written into the shared message objects
    /// before they are sent to the UI root.
    /// </summary>
    public static void ShowLevelMessage(int _level, int objectiveID = 0)
    {
        if (currentMissionInfo != null)
        {
            List<LevelMessages> missionMessages = new List<LevelMessages>();
            LevelMessages messagesToSend;

            messagesToSend = currentMissionInfo.levelMessages.Find(lmx => lmx.distanceOfMessages == _level);

            if (messagesToSend != null)
            {
                int randomValue = UnityEngine.Random.Range(0, messagesToSend.messages.Count);

                for (int i = 0; i < messagesToSend.messages[randomValue].message.Count; i++)
                {
                    messagesToSend.messages[randomValue].message[i].message = Localization.instance.Get(currentMissionInfo.refID + "_" + _level + "_" + randomValue + "_" + i);
                }

                GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowIncomingMessage", messagesToSend.messages[randomValue].message, SendMessageOptions.DontRequireReceiver);
            }
            else if (currentMissionInfo.missionType == MissionType.Survival)
            {
                // Fires on levels past randomMessagesAfterThisLevel, once every
                // randomMessagesEveryXLevels. With 4 and 3, levels 7, 10 and 13 qualify: (7-4) % 3
                // == 0.
                if ((_level > currentMissionInfo.randomMessagesAfterThisLevel) && ((_level - currentMissionInfo.randomMessagesAfterThisLevel) % currentMissionInfo.randomMessagesEveryXLevels == 0))
                {
                    int ran;
                    // The distance-0 entry serves as the random pool for survival missions, with
                    // keys of the form refID_0_variant_line.
                    messagesToSend = currentMissionInfo.levelMessages.Find(lmx => lmx.distanceOfMessages == 0);
                    ran = UnityEngine.Random.Range(0, messagesToSend.messages.Count);

                    for (int i = 0; i < messagesToSend.messages[ran].message.Count; i++)
                    {
                        messagesToSend.messages[ran].message[i].message = Localization.instance.Get(currentMissionInfo.refID + "_0_" + ran + "_" + i);
                    }

                    GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowIncomingMessage", messagesToSend.messages[ran].message, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                List<IncomingMessageInfo> incomingMessage = new List<IncomingMessageInfo>();
                if (_level == -1)
                {
                    // Uses the objective's own message and keys of the form
                    // refID_obj_objectiveID_line; objectiveID defaults to 0.
                    incomingMessage = currentMissionInfo.missionObjectives[objectiveID].objectiveCompleteMessage.message;

                    for (int i = 0; i < incomingMessage.Count; i++)
                    {
                        incomingMessage[i].message = Localization.instance.Get(currentMissionInfo.refID + "_obj_" + objectiveID + "_" + i);
                    }

                    GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowIncomingMessage", incomingMessage, SendMessageOptions.DontRequireReceiver);
                }
                else if (_level == -2)
                {
                    // The incoming-message handler's target is set to "Mission Complete" before
                    // the completion lines, keyed refID_comp_line, are sent.
                    GameObject.Find("Incoming Messages").GetComponent<IncomingMessageHandler>().SetTarget("Mission Complete");
                    incomingMessage = currentMissionInfo.missionCompleteZekMessage.message;

                    for (int i = 0; i < incomingMessage.Count; i++)
                    {
                        incomingMessage[i].message = Localization.instance.Get(currentMissionInfo.refID + "_comp_" + i);
                    }

                    GameObject.FindGameObjectWithTag("UIRoot").SendMessage("ShowIncomingMessage", incomingMessage, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Activates the teleporter of the Map-tagged object's MapInstance through its event path.
    /// </summary>
    public static void ActivateTeleporter()
    {
        GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().ActivateByEvent();
    }
}

/// <summary>
/// Inspector-editable description of one mission: its card text, reward tables, message sets and
/// objectives. It also carries the runtime flags the selector sets, and the objective logic that
/// can end the mission.
/// </summary>
[System.Serializable]
public class MissionInfo
{
    public string refID;
    public MissionType missionType;
    public string title;
    public string description;
    public MapThemeSelector themeSelector;
    public string imageFileName;
    public string difficultyText;
    public Color difficultyColor;
    public ItemInstance rewardItem;
    public LootTable weaponTable;
    public LootTable armorTable;
    public LootTable itemTable;
    public int rewardCrystals;
    public bool hasReceivedFirstReward;
    public bool showBanner;
    public string bannerMessage;
    /// <summary>
    /// Last level before survival pool messages begin; see ShowLevelMessage.
    /// </summary>
    public int randomMessagesAfterThisLevel;
    public List<LevelMessages> levelMessages;
    public int finalLevel;
    public LevelMessage missionCompleteZekMessage;
    public LevelMessage objectiveCompleteMessage;
    private bool _objectiveComplete = false;
    /// <summary>
    /// Read when cards are built: false disables the go button.
    /// </summary>
    public bool enableMission = true;
    /// <summary>
    /// Card slot in the strip. The default -1 appends the card, and -2 (set for a daily challenge
    /// on a save with no login) removes it.
    /// </summary>
    public int index = -1;
    public List<MissionObjective> missionObjectives = new List<MissionObjective>();

    public List<ItemInstance> rewardItems = new List<ItemInstance>();
    public List<int> rewardCrystalAmounts = new List<int>();
    
    /// <summary>
    /// Interval between survival pool messages; ShowLevelMessage uses it as the modulus.
    /// </summary>
    public int randomMessagesEveryXLevels = 3;

    public string achvCode = string.Empty;

    /// <summary>
    /// rewardItems and rewardCrystalAmounts are left empty here, and rewardItem is null.
    /// </summary>
    public MissionInfo()
    {
        refID = string.Empty;
        title = string.Empty;
        description = string.Empty;
        themeSelector = null;
        imageFileName = string.Empty;
        rewardItem = null;
        rewardCrystals = 0;
        hasReceivedFirstReward = false;
        showBanner = false;
        bannerMessage = string.Empty;
        missionType = MissionType.Survival;
        finalLevel = 0;
        levelMessages = new List<LevelMessages>();
        missionCompleteZekMessage = new LevelMessage();
    }

    /// <summary>
    /// The single reward and crystal amount go into the rewardItems and rewardCrystalAmounts lists,
    /// not into the rewardItem and rewardCrystals fields.
    /// </summary>
    public MissionInfo(
        string _refID, 
        string _title,
        string _description,
        MapThemeSelector _themeSelector,
        string _imageFileName,
        ItemInstance _rewardItem,
        int _rewardCrystals,
        bool _hasReceivedFirstReward, 
        bool _showBanner, 
        string _bannerMessage,
        int _finalLevel,
        List<LevelMessages> _levelMessages,
        LevelMessage _missionCompleteZekMessage)
    {
        refID = _refID;
        title = _title;
        description = _description;
        themeSelector = _themeSelector;
        imageFileName = _imageFileName;
        rewardItems.Add(_rewardItem);
        rewardCrystalAmounts.Add(_rewardCrystals);
        hasReceivedFirstReward = _hasReceivedFirstReward;
        showBanner = _showBanner;
        bannerMessage = _bannerMessage;
        finalLevel = _finalLevel;
        levelMessages = _levelMessages;
        missionCompleteZekMessage = _missionCompleteZekMessage;
    }

    /// <summary>
    /// Marks only the first objective matching both type and refID, shows that objective's message
    /// by its position, then checks whether every required objective is done. With no match,
    /// nothing changes.
    /// </summary>
    public void SetObjectiveComplete(ObjectiveType type, string refID)
    {
        for (int i = 0; i < missionObjectives.Count; i++)
        {
            MissionObjective mo = missionObjectives[i];

            Debug.Log("Type is " + type + " and " + refID);

            if (mo.objectiveType == type && mo.refID == refID)
            {
                mo.isCompleted = true;

                MissionSelectorManager.ShowLevelMessage(-1, i);

                CheckRequiredObjectivesComplete();
                break;
            }
        }
    }

    /// <summary>
    /// The -1 message is shown only on a false-to-true change, so setting true twice shows it once.
    /// The value can be reset to false, which re-arms the message.
    /// </summary>
    public bool ObjectiveComplete
    {
        get
        {
            return _objectiveComplete;
        }
        set
        {
            if (!_objectiveComplete)
            {
                if (value)
                {
                    MissionSelectorManager.ShowLevelMessage(-1);
                }
            }
            _objectiveComplete = value;
        }
    }

    /// <summary>
    /// True as soon as any objective is required; false for an empty list.
    /// </summary>
    public bool HasRequiredObjective
    {
        get
        {
            foreach(MissionObjective mo in missionObjectives)
            {
                if (mo.isRequired)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Activates the teleporter only when every required objective is complete. With no required
    /// objectives, including an empty list, it activates at once.
    /// </summary>
    public void CheckRequiredObjectivesComplete()
    {
        foreach(MissionObjective mo in missionObjectives)
        {
            if (mo.isRequired)
            {
                if (!mo.isCompleted)
                {
                    Debug.Log("Mission incomplete");
                    return;
                }
            }
        }
        Debug.Log("Mission complete!");
        MissionSelectorManager.ActivateTeleporter();
    }
}

/// <summary>
/// One set of message variants for a given level distance; ShowLevelMessage picks one variant at
/// random, and distance 0 doubles as the survival pool.
/// </summary>
[System.Serializable]
public class LevelMessages
{
    public int distanceOfMessages;
    public List<LevelMessage> messages;

    public LevelMessages()
    {
        distanceOfMessages = 0;
        messages = new List<LevelMessage>();
    }
}

[System.Serializable]
public class LevelMessage
{
    public List<IncomingMessageInfo> message;
}

[System.Serializable]
public class MissionObjective
{
    public ObjectiveType objectiveType;
    [HideInInspector]
    public bool isCompleted;
    public LevelMessage objectiveCompleteMessage;
    public bool isRequired = true;
    public string refID = string.Empty;
}
