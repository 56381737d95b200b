/*
 * Holds references to the game's UI panels and switches groups of them on and off for the hub,
 * missions, mission completion and death. Start lays out the inventory and stats panels for the
 * screen's aspect ratio. Each frame, Escape either opens settings when nothing is open or closes
 * the non-essential panels. The remaining methods forward message, question, gift and
 * incoming-message requests to the components on the matching panels. Most cross-object calls use
 * SendMessage with DontRequireReceiver, so an object without the named method is skipped without
 * error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIRootManager : MonoBehaviour
{
    public GameObject inventoryPanel;
    public GameObject optionsPanel;
    public GameObject statsPanel;
    public GameObject dataLogPanel;
    public GameObject eventPanel;
    public GameObject heroInfoPanel;
    public GameObject currencyPanel;
    public GameObject UIOverlay;
    public GameObject ShopPanel;
    public GameObject CrystalShopPanel;
    public GameObject IAPShopPanel;
    public GameObject StartText;
    public GameObject HUBHeroDisableItems;
    public GameObject clonePanel;
    public GameObject levelUpPanel;
    public GameObject deathPanel;
    public GameObject messagePanel;
    public GameObject congratsPanel;
    public GameObject questionPanel;
    public GameObject companionPanel;
    public GameObject dailyRewardPanel;
    public GameObject dailyChallengeCompletePanel;
    public GameObject sendItemToStoragePanel;
    public GameObject settingsPanel;
    public GameObject giftWindowPanel;
    public DialogueHandler dialogPanel;
    public GameObject MissionSelectPanel;
    public GameObject missionComplete;
    public GameObject buttonParent;
    /// <summary>
    /// Buttons hidden by MissionCompleteAnimation and toggled by ToggleButtonColliders; null
    /// entries are skipped by both.
    /// </summary>
    public GameObject [] buttons;
    /// <summary>
    /// Panels that Escape and CloseNonEssentialUI close. EverthingClosed also treats any active one
    /// as open.
    /// </summary>
    public GameObject[] NonEssentialUI;
    /// <summary>
    /// Panels that only count as open for EverthingClosed; nothing here closes them.
    /// </summary>
    public List<GameObject> MajorUI;
    public UISprite dataLogIcon;
    public GameObject classAbilityButton;
    public static bool CoverUIOpen = false;
    public IncomingMessageHandler incomingMessagePanel;
    
    void Start()
    {
        AdjustForAspectRatio();
    }

    /// <summary>
    /// The ratio is height over width, so the 0.625 cut-off equals 10:16. A 1024×768 screen gives
    /// 0.75 and square mode, while 1920×1080 gives 0.5625 and wide mode. The stats tween's from is
    /// set to the new resting position so sliding starts where the panel now sits.
    /// </summary>
    public void AdjustForAspectRatio()
    {
        float aspectRatio = (float)Screen.height / (float)Screen.width;
        Debug.Log("Aspect ratio is "+aspectRatio);
        // Square
        if (aspectRatio > 0.625f)
        {
            Debug.Log("Square resolution mode");
            inventoryPanel.transform.localPosition = new Vector3(60,-18,-30);
            inventoryPanel.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            statsPanel.transform.localPosition = new Vector3(455,-160,0);
            statsPanel.GetComponent<TweenPosition>().from = new Vector3(455,-160,0);
            statsPanel.GetComponent<TweenPosition>().to = new Vector3(455,90,0);
        }
        else // widescreen
        {
            Debug.Log("Wide resolution mode");

            inventoryPanel.transform.localPosition = new Vector3(0,-18,0);
            inventoryPanel.transform.localScale = new Vector3(1, 1, 1);
            statsPanel.transform.localPosition = new Vector3(686,-250, 0);
            statsPanel.GetComponent<TweenPosition>().from = new Vector3(686,-250, 0);
            statsPanel.GetComponent<TweenPosition>().to = new Vector3(686,-15, 0);
        }
    }
    
    /// <summary>
    /// Hides the main panels and the button parent. EnableEssentialUI turns most back on and also
    /// UIOverlay, which this leaves alone.
    /// </summary>
    public void DisableUI()
    {
        inventoryPanel.SetActive(false);
        optionsPanel.SetActive(false);
        statsPanel.SetActive(false);
        dataLogPanel.SetActive(false);
        eventPanel.SetActive(false);
        heroInfoPanel.SetActive(false);
        currencyPanel.SetActive(false);
        congratsPanel.SetActive(false);
        buttonParent.SetActive(false);
    }

    /// <summary>
    /// BeginAnimation is sent without DontRequireReceiver, so Unity logs an error if
    /// missionComplete has no receiver.
    /// </summary>
    public void MissionCompleteAnimation()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i] != null)
            {
                buttons[i].SetActive(false);
            }
        }
        inventoryPanel.SetActive(false);
        missionComplete.SendMessage("BeginAnimation");
    }
    
    public void EnableEssentialUI()
    {
        heroInfoPanel.SetActive(true);
        statsPanel.SetActive(true);
        dataLogPanel.SetActive(true);
        optionsPanel.SetActive(true);
        currencyPanel.SetActive(true);
        inventoryPanel.SetActive(true);
        UIOverlay.SetActive(true);
        buttonParent.SetActive(true);
    }

    void Update()
    {
        // While the scene loader blocks keyboard input, Escape is ignored entirely.
        if (SceneLoader.BlockKeyboardInput)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (EverthingClosed())
            {
                settingsPanel.SendMessage("ShowWindow", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
            CloseNonEssentialUI(); 
            }
        }
    }
    
    void OnExitChoice(bool isYes)
    {
        if (isYes)
        {
            Application.Quit();
        }
    }
    
    /// <summary>
    /// Returns false when any major or non-essential panel is active, or, in the hub, when the
    /// scene loader's clone UI is active. Null entries count as closed.
    /// </summary>
    bool EverthingClosed()
    {
        for (int i = 0; i < MajorUI.Count; i++)
        {
            if (MajorUI[i] != null && MajorUI[i].activeSelf)
            {
                return false;
            }
        }
        for (int i = 0; i < NonEssentialUI.Length; i++)
        {
            if (NonEssentialUI[i] != null && NonEssentialUI[i].activeSelf)
            {
                return false;
            }
        }
        if (GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().HUBMap && GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().cloneUIObject.activeSelf)
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Does nothing during a daily challenge. Otherwise it closes other panels and the target
    /// overlay before showing the storage panel.
    /// </summary>
    void ShowSendBackWindow()
    {
        if (GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().missionInfo.missionType == MissionType.DailyChallenge)
        {
            return;
        }
        CloseNonEssentialUI();
        GameObject.Find("TargetSystem").SendMessage("RemoveTargetOverlay", SendMessageOptions.DontRequireReceiver);
        sendItemToStoragePanel.SetActive(true);
    }
    
    void CloseSentToShipWindow()
    {
        sendItemToStoragePanel.SetActive(false);
    }
    
    public void HUBMap(bool hubMap)
    {
        if (hubMap)
        {
            if (HUBHeroDisableItems != null)
            {
            HUBHeroDisableItems.SetActive(false);
            }
            StartText.SetActive(false);
            // FindGameObjectWithTag only finds active objects, so the selector is looked up and
            // cached before being hidden. ShowMissionSelector relies on this cached reference.
            MissionSelectPanel = GameObject.FindGameObjectWithTag("MissionSelector");
            MissionSelectPanel.SetActive(false);
            classAbilityButton.SetActive(false);
        }
        else
        {
            classAbilityButton.SetActive(true);
        }
    }
    
    void ShowMissionSelector()
    {
        if (MissionSelectPanel != null)
        {
            MissionSelectPanel.SetActive(true);
        }
    }
    
    /// <summary>
    /// Any positive value counts as having just finished the game.
    /// </summary>
    public void JustFinishedGame(int justFinishedGame)
    {
        if (justFinishedGame > 0)
        {
            congratsPanel.SetActive(true);
        }
    }
    
    /// <summary>
    /// Clears other panels first, then shows the daily-challenge result or the death panel
    /// depending on the current mission type.
    /// </summary>
    public void ShowObituary()
    {
        CloseNonEssentialUI();
        
        {
            if (MissionSelectorManager.currentMissionInfo != null && MissionSelectorManager.currentMissionInfo.missionType == MissionType.DailyChallenge)
            {
                dailyChallengeCompletePanel.SetActive(true);
            }
            else
            {
                deathPanel.SetActive(true);
                deathPanel.SendMessage("SetupDeathPanel", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void ShowIAPShop()
    {
        Debug.Log("Triggering iap shop");
        IAPShopPanel.SendMessage("ShowIAPWindow", "UI Button", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Windows matched by name get CloseWindow sent to their parent before being deactivated, so
    /// the parent's own closing logic runs. The inventor window also resets the camera. Every
    /// non-null entry is deactivated afterwards either way.
    /// </summary>
    public void CloseNonEssentialUI()
    {
        foreach (GameObject go in NonEssentialUI)
        {
            if (go == null)
            {
                continue;
            }

            if (go.name == "Inventor Window" && go.activeSelf)
            {
                go.transform.parent.gameObject.SendMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
                GameObject.FindGameObjectWithTag("CameraSetup").SendMessage("ResetCamera", SendMessageOptions.DontRequireReceiver);
            }
            if (go.name == "Survival Kit Window" && go.activeSelf)
            {
                go.transform.parent.gameObject.SendMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
            }
            if (go.name == "Level Up Windows" && go.activeSelf)
            {
                go.transform.parent.gameObject.SendMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
            }
            go.SetActive(false);
        }
        GameObject.Find("TargetSystem").SendMessage("RemoveTargetOverlay", SendMessageOptions.DontRequireReceiver);
        statsPanel.SendMessage("SlidePanel", false, SendMessageOptions.DontRequireReceiver);
        ShopPanel.SendMessage("CloseShopWindow", SendMessageOptions.DontRequireReceiver);
        CrystalShopPanel.SendMessage("CloseShopWindow", SendMessageOptions.DontRequireReceiver);
        // Reaches RemoveHighlights on the components of the inventory panel's child named
        // UIItemHandler.
        inventoryPanel.transform.FindChild("UIItemHandler").SendMessage("RemoveHighlights", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Enables or disables clicking on every non-null button without hiding it.
    /// </summary>
    public void ToggleButtonColliders(bool enable)
    {
		foreach(GameObject go in buttons)
		{
			if(go)
			{
				go.collider.enabled = enable;
            }
		}
    }
    
    void ShowSurvivalKit()
    {

    }
    
    public void ShowGiftWindow(GiftInfo _giftInfo, string _spriteName)
    {
        // A gift with an empty item refID is ignored and no window opens.
        if (_giftInfo.giftedItemRefID == String.Empty)
        {
            return;
        }
        giftWindowPanel.SetActive(true);
        giftWindowPanel.GetComponent<GiftItemPanelManager>().SetInfo(_giftInfo, _spriteName);
    }

    public void ShowIncomingMessage(IncomingMessageInfo incMessage)
    {
        incomingMessagePanel.GetComponent<IncomingMessageHandler>().ShowMessage(incMessage);
    }

    public void ShowIncomingMessage(List<IncomingMessageInfo> incMessageList)
    {
        incomingMessagePanel.GetComponent<IncomingMessageHandler>().ShowMessage(incMessageList);
    }
    
    /// <summary>
    /// With isAffirmative false, the default, the message is paired with the failure sound.
    /// </summary>
    public void ShowMessage(string message, Vector3 startPos, bool isAffirmative = false)
    {
        Debug.Log("showing message");
        messagePanel.GetComponent<MessageHandler>().ShowMessage(message, startPos);
        if (isAffirmative)
        {
        AudioManager.TriggerEvent("Play_UIConfirmHeavy", AudioManager.instance.gameObject);
        }
        else
        {
        AudioManager.TriggerEvent("Play_UIFailure", AudioManager.instance.gameObject);
        }
    }
    
    public void ShowQuestion(GameObject src, string callbackFunction, string question, bool keepTurnLocked)
    {
        questionPanel.GetComponent<QuestionPanelHandler>().ShowQuestion(src, callbackFunction, question, keepTurnLocked);
    }
    
    /// <summary>
    /// Forwards without keepTurnLocked, leaving that choice to the question panel's own overload.
    /// </summary>
    public void ShowQuestion(GameObject src, string callbackFunction, string question)
    {
        questionPanel.GetComponent<QuestionPanelHandler>().ShowQuestion(src, callbackFunction, question);
    }
    
    public void PathBlocked(Vector3 startPos)
    {
        messagePanel.GetComponent<MessageHandler>().PathBlocked(startPos);
        AudioManager.TriggerEvent("Play_UIFailure", AudioManager.instance.gameObject);
    }
    
    void NewDataDiscovered()
    {
        // Swaps to the glowing tab icon; DataViewed restores the plain one. MakePixelPerfect
        // resizes the sprite to its new native size.
        dataLogIcon.spriteName = "TabDatalogGlowIcon";
        dataLogIcon.MakePixelPerfect();
    	AudioManager.TriggerEvent("Play_EncyclopediaEntry", this.gameObject);
	}
	
    void DataViewed()
    {
        dataLogIcon.spriteName = "TabDatalogIcon";
        dataLogIcon.MakePixelPerfect();
    }
	
    void DataCrystalCollected()
    {
    }
    
    void UseActiveAbility()
    {
        GameObject.FindGameObjectWithTag("Hero").SendMessage("UseClassAbility", SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Adds local positions up the parent chain, ignoring scale and rotation. A widget at (10,0,0)
    /// under a parent at (100,50,0) under a root at the origin gives (110,50,0).
    /// </summary>
    public static Vector3 GetScreenPos(GameObject widget)
    {
        Transform t = widget.transform;
        Vector3 v = t.localPosition;
        for (; t.parent != null; t = t.parent)
        v += t.parent.localPosition;
        return v;
    }
}
