/*
 * Runs the banner for a newly discovered data log entry. SetupDataEntry fills in the icon, name,
 * crystal amount, rarity and description, and StartAnimation resets the banner and sets the
 * research bar to its current fill. Update fades the icon in after a delay, animates the bar
 * toward the target set by StartProgressBarAni and, once EndAnimation is set, closes the banner.
 * When the new entry completes a research level, StartProgressBarAni prepares that level's reward
 * and OpenGiftBox reveals it. The static justLeveledUpResearch carries that level-up through to
 * the close step, which grants the reward, unlocks the hero's turns and hides the banner.
 */
using UnityEngine;

public class NewDataEntryBannerAnimation : MonoBehaviour {

    /// <summary>
    /// Payload for SetupDataEntry; type is compared with DataEntryType cast to int.
    /// </summary>
    public struct DataEntryInfo
    {
        public string spriteName;
        public GameObject aniPrefab;
        public bool animated;
        public int crystalAmount;
        public string refID;
        public string itemName;
        public int type;
        public int rarity;
        public string description;
    }

    private float startTime,fadeAmount;
    public tk2dSprite iconSprite;
    public UILabel crystalAmountLabel;
    public UILabel itemNameLabel;
    private bool animating;
    /// <summary>
    /// Seconds after StartAnimation before the icon starts fading in.
    /// </summary>
    public float showIconDelay = 3.5f;
    public GameObject colliderObject;
    public UISlider progressBar;
    public UISprite iconSprite2;
    public UILabel progressTotal;
    public SetRarityStars stars;
    public SetRarityStars rewardStars;
    public UILabel rewardItemNameLabel;
    public UILabel description;
    public GameObject explosionPrefab;
    [HideInInspector]
    public bool EndAnimation;
    private bool showCrabKilledMessage, animatingProgress;
    private float progMax, progStartTime;
    /// <summary>
    /// Base fill rate per second; Update adds a term that grows over time.
    /// </summary>
    private float progSpeed = 0.2f;
    public GameObject openGiftButton;
    public UILabel openGiftButtonLabel;
    public UILabel levelUpMessage;
    public UIButtonTween closeGiftAnimationUIButton;
    public UILabel levelReachedLabel;
    public tk2dSprite rewardSprite;
    public TweenScale rewardSpriteTween;
    public TweenPosition boxTween;
    public GameObject rewardParentLow,rewardParentHigh;
    private GameObject rewardObject;
    public static bool justLeveledUpResearch = false;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        // Alpha is (elapsed - delay) * 2, capped at 1, so the fade lasts half a second. With a 3.5
        // s delay, alpha is 0.5 at 3.75 s and 1 at 4 s.
        if (animating)
        {
            if (Time.time - startTime > showIconDelay)
            {
                fadeAmount = ((Time.time - startTime) - showIconDelay) *2;
                if (fadeAmount > 1) fadeAmount = 1;
                iconSprite.color = new Color(1, 1, 1, fadeAmount);
            }

            // Runs once, because animating is cleared here. The crablet tutorial message, the
            // reward object and the research reward are handled before the hero's turns are
            // unlocked and the banner is hidden.
            if (EndAnimation)
            {
                iconSprite.color = new Color(1,1,1,0);
                animating = false;
                GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnHeroChanged();
                if (showCrabKilledMessage)
                {
                    TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Crablet_Killed");
                    showCrabKilledMessage = false;
                }
                if (rewardObject != null)
                {
                    Destroy(rewardObject);
                }
                if (justLeveledUpResearch)
                {
                    DataLogManager.GiveReward(DataLogManager.ResearchLevel());
                }
                GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler.lockTurn = false;
                this.gameObject.SetActive(false);
            }
        }

        if (animatingProgress)
        {
            // The rate grows linearly: rate = progSpeed + elapsed * progSpeed * 4. With 0.2, the
            // bar fills at 0.2 per second at the start and at 1.0 per second after one second.
            // Overshoot is clamped to progMax.
            progressBar.sliderValue += (progSpeed + ((Time.time - progStartTime) * (progSpeed * 4))) * Time.deltaTime;
            if (progressBar.sliderValue >= progMax)
            {
                progressBar.sliderValue = progMax;
                // A bar filled by a level-up shows the rewards label; otherwise the label shows
                // how many entries the next level still needs.
                if (progressBar.sliderValue == 1 && justLeveledUpResearch)
                {
                    progressTotal.text = Localization.instance.Get("missioninfo_rewards") + "!";
                    justLeveledUpResearch = true;
                }
                else UpdateNumberOfEntries();
                animatingProgress = false;
            }
        }
	}

    void DisableAnimation()
    {
        EndAnimation = true;
    }

    /// <summary>
    /// Animated entries use the UI sprite, made pixel perfect and then halved; static entries use
    /// the tk2d sprite, placed at y 10 for items and y 60 for everything else. An empty spriteName
    /// keeps whichever sprite was already set. The crablet flag is raised only while a tutorial
    /// manager exists.
    /// </summary>
    void SetupDataEntry(DataEntryInfo dataEntryInfo)
    {
        if (TutorialManagerLogic.instance != null)
        {
            if (dataEntryInfo.itemName == "Crablet")
            {
                showCrabKilledMessage = true;
            }
        }
        if (dataEntryInfo.animated)
        {
            iconSprite.gameObject.SetActive(false);
            iconSprite2.gameObject.SetActive(true);
            if (dataEntryInfo.spriteName != "")
            {
                iconSprite2.spriteName = dataEntryInfo.spriteName;
                iconSprite2.MakePixelPerfect();
                iconSprite2.transform.localScale *= 0.5f;
            }
        }
        else
        {
            iconSprite.gameObject.SetActive(true);
            iconSprite2.gameObject.SetActive(false);
            if (dataEntryInfo.spriteName != "")
            {
                iconSprite.SetSprite(dataEntryInfo.spriteName);
            }

            if (dataEntryInfo.type == (int)DataEntryType.Item)
            {
                iconSprite.transform.localPosition = new Vector3(0, 10, -5);
            }
            else
            {
                iconSprite.transform.localPosition = new Vector3(0, 60, -5);
            }
        }

        // Only the name is localized from refID + "_name"; the description is shown as passed in.
        itemNameLabel.text = Localization.instance.Get(dataEntryInfo.refID + "_name");
       
        crystalAmountLabel.text = dataEntryInfo.crystalAmount.ToString();
        stars.SetRarityLevel(dataEntryInfo.rarity);

        description.text = dataEntryInfo.description;

        UpdateNumberOfEntries();
    }

    void UpdateNumberOfEntries()
    {
        // Fills "[Entries]" in the localized text of the label's own UILocalize key with the
        // number of entries still needed.
        progressTotal.text = Localization.instance.Get(progressTotal.GetComponent<UILocalize>().key).Replace("[Entries]", DataLogManager.EntriesNeededForNextLevel().ToString());
    }

    /// <summary>
    /// Resets the banner for a new showing: box tween rewound, gift button back to its open state,
    /// close button off, icon fully transparent. The bar is then set to the current fill, and a
    /// fill of 1 or more starts the bar empty instead.
    /// </summary>
    void StartAnimation()
    {
        boxTween.Reset();
        Transform[] ts = gameObject.GetComponentsInChildren<Transform>();       
        EndAnimation = false;
        openGiftButton.SetActive(true);
        openGiftButton.GetComponent<BoxCollider>().enabled = true;
        openGiftButtonLabel.text = Localization.instance.Get("datalog_openbutton");
        levelUpMessage.text = Localization.instance.Get("datalog_sent_a_bonus");
        closeGiftAnimationUIButton.enabled = false;

        colliderObject.SendMessage("EnableReset", SendMessageOptions.DontRequireReceiver);
        for (int i = 0, n = ts.Length; i < n; i++)
        {
            Transform t2 = ts[i];
        }

        gameObject.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        startTime = Time.time;
        animating = true;
        iconSprite.color = new Color(0, 0, 0, 0);
        float prog = DataLogManager.PercentageToNextLevel(DataLogManager.countDiscoveredEntries());
        if (prog >= 1)
        {
            prog = 0;
        }
        progressBar.sliderValue = prog;
        
    }

    /// <summary>
    /// Forwards to StartProgressBarAni.
    /// </summary>
    void ProgressBarTweenDone()
    {
        StartProgressBarAni();
    }

    public void StartProgressBarAni()
    {
        progMax = DataLogManager.PercentageToNextLevel(DataLogManager.countDiscoveredEntries());
        // 0 after a new entry means the level just wrapped, so it is shown as a full bar. A full
        // bar that was not already full before this entry (past the last level) sets
        // justLeveledUpResearch, which the banner later uses to grant the reward.
        if (progMax == 0) progMax = 1;
        // The level counts as just reached only when the count without the newest entry was below
        // a full bar.
        if (progMax == 1 && DataLogManager.PercentageToNextLevel(DataLogManager.countDiscoveredEntries() - 1) < 1)
        {
            justLeveledUpResearch = true;
            AudioManager.TriggerEvent("Play_StingerNice");

            string ts = Localization.instance.Get("datalog_research_level_x");

            levelReachedLabel.text = ts.Replace("[level]", DataLogManager.ResearchLevel().ToString());


            // A prefab reward is built under rewardParentLow and kept hidden until OpenGiftBox
            // shows it. The box tween target sits 20 units above the reward, and a bone animation
            // that does not play automatically is started on "Victory".
            DataLogReward reward = DataLogManager.GetReward(DataLogManager.ResearchLevel());
            if (reward.prefab != null)
            {
                rewardObject = Instantiate(reward.prefab) as GameObject;
                rewardObject.transform.parent = rewardParentLow.transform;
                rewardObject.transform.localPosition = reward.position;
                rewardObject.transform.localScale = reward.scale;
                rewardObject.layer = LayerMask.NameToLayer("UIItems");
                rewardSprite.renderer.enabled = false;

                Vector3 v1 = boxTween.transform.TransformPoint(rewardObject.transform.position);

                boxTween.to = new Vector3(0, (rewardObject.transform.parent.localPosition.y + reward.position.y) + 20, -5);
                rewardParentLow.SetActive(false);

                rewardStars.gameObject.SetActive(false);

                rewardItemNameLabel.text = Localization.instance.Get(reward.refID + "_name");

                SmoothMoves.BoneAnimation d = rewardObject.GetComponent<SmoothMoves.BoneAnimation>();
                if (d != null)
                {
                    if (d.playAutomatically == false)
                    {
                        d.Play("Victory");
                    }
                }
            }
            else if (reward.item.itemData != null)
            {
                boxTween.to = new Vector3(0, (-7), -5);
                rewardSprite.renderer.enabled = true;
                rewardSprite.SetSprite(reward.item.itemData.spriteName);
                rewardItemNameLabel.text = Localization.instance.Get(reward.item.itemData.refID + "_name");
                rewardStars.gameObject.SetActive(true);
                rewardStars.SetRarityLevel(DataLogManager.FindRarity(reward.item.itemData.baseItemValue));
            }
        }
        else justLeveledUpResearch = false;
        // Restarts the time that drives the fill acceleration in Update.
        progStartTime = Time.time;
        animatingProgress = true;
    }

    /// <summary>
    /// Plays the burst effect at local (0, -7, -205) at double scale on the UIItems layer. The gift
    /// button then becomes a continue label with its collider off, and the close tween button is
    /// enabled.
    /// </summary>
    void OpenGiftBox()
    {
        Debug.Log("Open Gift Box");
        GameObject o = (GameObject)Instantiate(explosionPrefab, new Vector3(0, -7, 0), Quaternion.identity);
        AudioManager.TriggerEvent("Play_ItemComp");
        o.transform.parent = transform;
        o.transform.localScale = new Vector3(2, 2, 2);
        o.transform.localPosition = new Vector3(0, -7, -205);
        o.layer = LayerMask.NameToLayer("UIItems");
        openGiftButtonLabel.text = Localization.instance.Get("datalog_continue");
        openGiftButton.GetComponent<BoxCollider>().enabled = false;
        closeGiftAnimationUIButton.enabled = true;
        // A banner that brought no research level has no gift: the button only closes it.
        if (!justLeveledUpResearch)
        {
            return;
        }

        DataLogReward reward = DataLogManager.GetReward(DataLogManager.ResearchLevel());

        // Clone, pet and hub feature rewards reveal the hidden reward object and its description.
        // Item rewards point to storage, with the entries count for the next level, and refresh
        // the hero's inventory. Other reward types leave the message unchanged.
        switch (reward.rewardType)
        {
            case DataLogRewardType.Clone:
            case DataLogRewardType.Pet:
            case DataLogRewardType.HubFeature:
                rewardParentLow.SetActive(true);
                levelUpMessage.text = Localization.instance.Get(reward.refID + "_desc");
                break;
            case DataLogRewardType.Item:
                levelUpMessage.text = Localization.instance.Get("datalog_check_storage").Replace("[entries]", DataLogManager.EntriesNeededForNextLevel().ToString());
                GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().OnInventoryChanged();
                break;
        }  
    }
}
