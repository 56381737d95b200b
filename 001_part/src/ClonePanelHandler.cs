/*
 * Drives the clone-selection panel, which holds a carousel of clones, a row of head buttons for
 * picking the clone's head sprite, stat and description labels, a name input and a Go button.
 * Initialize fills the name field from the hero, sets up the carousel and head buttons, refreshes
 * the view and then hides the window root. OnEnable repeats the carousel and name setup on later
 * openings once init is set. UpdateCurrentClone switches the visible widgets on the current
 * clone's state (Available, Locked or ComingSoon) and then rebuilds the head buttons. OnGoClicked
 * copies the chosen clone onto the hero and sends save and load messages to the object tagged
 * SceneLoader.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClonePanelHandler : BaseClonePanelHandler
{
	public UIInputSaved nameInput;

	public GameObject unlockButton;

	public List<CloneHeadButton> headButtons = new List<CloneHeadButton>();

	/// <summary>
	/// Vertical shift in local units applied to the description label for each line the ability
	/// description adds beyond its first; UpdateCurrentClone uses it.
	/// </summary>
	public float descLabelYOffset = 18f;

	/// <summary>
	/// Local position of the description label when the ability description is one line tall.
	/// </summary>
	public Vector3 descLabelPos = new Vector3(71f, 53f, 0f);

	public override void Initialize()
	{
		UILabel label = nameInput.label;
		// The input's default text and its label both start as the name on the object tagged Hero.
		string heroName = (nameInput.defaultText = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().heroName);
		label.text = heroName;
		cloneCarousel.InitializeClones();
		InitializeHeadButtons();
		UpdateCurrentClone();
		Debug.LogWarning("Deactivating");
		init = true;
		// The panel is set up while active and then hidden; the object two levels up is the window
		// root, the same one Start registers in MajorUI.
		base.transform.parent.parent.gameObject.SetActive(false);
	}

	private void Start()
	{
		// Registers the window root in UIRootManager.MajorUI on the object tagged UIRoot.
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().MajorUI.Add(base.transform.parent.transform.parent.gameObject);
	}

	protected override void OnEnable()
	{
		// Hides the hero's path renderer while the panel is open; CloseWindow turns it back on.
		GameObject.FindGameObjectWithTag("Hero").GetComponentInChildren<InputHandler>().hidePathRenderer = true;
		// Skipped on any enable before Initialize has run, since only Initialize sets init.
		if (init)
		{
			HeroInstance component = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
			HeroAnimationManager component2 = component.GetComponent<HeroAnimationManager>();
			cloneCarousel.InitializeClones();
			// Scrolls back to the clone the carousel names as startClone, if there is one.
			if (cloneCarousel.startClone != null)
			{
				cloneCarousel.MoveCarouselToIndex(cloneCarousel.startClone.index);
			}
			UILabel label = nameInput.label;
			string heroName = (nameInput.defaultText = component.heroName);
			label.text = heroName;
		}
		base.OnEnable();
	}

	private void InitializeHeadButtons()
	{
		// Buttons pair with sprite name sets by index. A button gets a head sprite only when the
		// clone is Available and a set exists at its index; otherwise it gets an empty sprite and
		// the third flag true. For example, with four buttons and two sets on an available clone,
		// buttons 2 and 3 get the empty setup.
		List<CloneSpriteNameSet> spriteNames = cloneCarousel.CurrentClone.data.spriteNames;
		for (int i = 0; i < headButtons.Count; i++)
		{
			if (cloneCarousel.CurrentClone.state == CloneState.Available && i < spriteNames.Count)
			{
				headButtons[i].Initialize(spriteNames[i].uiHead, false, false);
			}
			else
			{
				headButtons[i].Initialize(string.Empty, false, true);
			}
		}
		Clone clone = cloneCarousel.CurrentClone as Clone;
		// The stored head is reselected only for an available clone that has class data.
		if (clone.state == CloneState.Available && clone.classData != null)
		{
			SelectHead(cloneCarousel.CurrentClone.data.currentID);
		}
	}

	public void SelectHead(string id)
	{
		Clone clone = cloneCarousel.CurrentClone as Clone;
		// The sprite changes first. Then every button is marked coming-soon for a Locked or
		// ComingSoon clone, or marked selected only when its id matches, and is recolored.
		clone.ChangeSprite(id);
		foreach (CloneHeadButton headButton in headButtons)
		{
			if (cloneCarousel.CurrentClone.state == CloneState.Locked || cloneCarousel.CurrentClone.state == CloneState.ComingSoon)
			{
				headButton.isComingSoon = true;
				headButton.isSelected = false;
			}
			else
			{
				headButton.isComingSoon = false;
				headButton.isSelected = ((headButton.id == id) ? true : false);
			}
			headButton.UpdateButtonColor();
		}
	}

	public void OnGoClicked()
	{
		// Ignored while the carousel is still moving, so the clone applied is always the one it
		// has settled on.
		if (!cloneCarousel.isMoving)
		{
			// Class data is saved by message before the hero's classData is replaced, and loaded
			// again afterwards. None of the messages require a receiver.
			GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveClassData", SendMessageOptions.DontRequireReceiver);
			Clone clone = cloneCarousel.CurrentClone as Clone;
			GameObject gameObject = GameObject.FindGameObjectWithTag("Hero");
			gameObject.GetComponent<HeroInstance>().gender = clone.data.gender;
			Debug.Log("Clone prefab should be " + clone.animPrefab.name);
			HeroInstance component = gameObject.GetComponent<HeroInstance>();
			component.GetComponent<HeroAnimationManager>().SetStandardAnimation(clone.animPrefab.name, clone.data.atlasName, clone.data.defaultID, clone.data.currentID, clone.data.longHair, clone.data.useTorso, clone.data.useFrontHair, true);
			component.heroName = nameInput.text;
			component.classData = clone.classData;
			GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("LoadClassData", SendMessageOptions.DontRequireReceiver);
			GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("DeactivateCloneUI", SendMessageOptions.DontRequireReceiver);
			// Health is refilled to MaxHealth after the class data changes, then OnHeroChanged
			// runs and global data is saved.
			component.Health = gameObject.GetComponent<HeroInstance>().MaxHealth;
			component.OnHeroChanged();
			GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("SaveGlobalData", SendMessageOptions.DontRequireReceiver);
			// Once the HUB tutorial is finished, the teleporter is switched on and its tutorial
			// message is shown; CloseWindow does the same.
			if (TutorialManagerLogic.instance != null && TutorialManagerLogic.CheckForHUBFinished())
			{
				GameObject.FindGameObjectWithTag("Teleporter").GetComponent<TeleportLogic>().SetActive(true);
				TutorialManagerLogic.ShowTutorialMessage("HUBLevel_TeleporterOn");
			}
		}
	}

	public override void UpdateCurrentClone()
	{
		// The base refresh runs first, and the head buttons are rebuilt last for the new clone.
		base.UpdateCurrentClone();
		Clone clone = cloneCarousel.CurrentClone as Clone;
		switch ((cloneCarousel.CurrentClone as Clone).state)
		{
		case CloneState.Available:
		{
			if (!cloneTypeParent.activeSelf)
			{
				cloneTypeParent.SetActive(true);
			}
			if (clone.classData != null)
			{
				// Localization keys are built from the class name plus suffixes such as
				// _class_name.
				cloneTypeLabel.text = Localization.instance.Get(clone.classData.name + "_class_name");
				cloneLevelLabel.text = Localization.instance.Get("clone_level") + " " + clone.classData.level;
				cloneStrLabel.text = clone.classData.str.ToString();
				cloneWitsLabel.text = clone.classData.wits.ToString();
				// The ability text is wrapped in inline color markup.
				abilDescLabel.text = "[FFF599]" + Localization.instance.Get(clone.classData.name + "_class_abil_desc") + "[-]";
				descriptionLabel.text = Localization.instance.Get(clone.classData.name + "_class_desc");
				cloneHealthLabel.text = clone.classData.maxHealth.ToString();
			}
			if (!statsParent.activeSelf)
			{
				statsParent.SetActive(true);
			}
			if (!cloneLevelLabel.enabled)
			{
				cloneLevelLabel.enabled = true;
			}
			SelectHead(clone.data.currentID);
			Vector3 vector5 = new Vector3(descLabelPos.x, descLabelPos.y, descLabelPos.z);
			// Moves the description down by descLabelYOffset for each line beyond one in the
			// ability label. For example, with relativeSize.y of 3 and the default offset 18, y
			// goes from 53 to 53 - 2 * 18 = 17.
			vector5.y -= (abilDescLabel.relativeSize.y - 1f) * descLabelYOffset;
			descriptionLabel.transform.localPosition = vector5;
			descriptionLabel.enabled = true;
			nameInput.gameObject.SetActive(true);
			goButton.SetActive(true);
			break;
		}
		case CloneState.Locked:
		{
			if (cloneTypeParent.activeSelf)
			{
				cloneTypeParent.SetActive(false);
			}
			if (statsParent.activeSelf)
			{
				statsParent.SetActive(false);
			}
			if (cloneLevelLabel.enabled)
			{
				cloneLevelLabel.enabled = false;
			}
			abilDescLabel.text = string.Empty;
			// A required research level is shown only as an English message; in other languages
			// the description is hidden when a level is required.
			int researchLevelRequired = DataLogManager.GetResearchLevelRequired(clone.data.refID);
			if (researchLevelRequired > 0)
			{
				if (Localization.instance.currentLanguage == "English")
				{
					descriptionLabel.enabled = true;
					descriptionLabel.text = "Unlocked at Research Level " + researchLevelRequired;
				}
				else
				{
					descriptionLabel.enabled = false;
				}
			}
			else
			{
				// With no level required, the description is shown with whatever text it already
				// holds.
				descriptionLabel.enabled = true;
			}
			SelectHead(cloneCarousel.CurrentClone.data.currentID);
			goButton.SetActive(false);
			nameInput.gameObject.SetActive(false);
			break;
		}
		case CloneState.ComingSoon:
			if (!cloneTypeParent.activeSelf)
			{
				cloneTypeParent.SetActive(true);
			}
			if (statsParent.activeSelf)
			{
				statsParent.SetActive(false);
			}
			if (cloneLevelLabel.enabled)
			{
				cloneLevelLabel.enabled = false;
			}
			cloneTypeLabel.text = Localization.instance.Get("iap_comingsoon");
			// Coming-soon clones keep the type header but show only the localized coming-soon text
			// and empty descriptions.
			descriptionLabel.text = (abilDescLabel.text = string.Empty);
			goButton.SetActive(false);
			SelectHead(cloneCarousel.CurrentClone.data.currentID);
			nameInput.gameObject.SetActive(false);
			break;
		}
		InitializeHeadButtons();
	}

	public void OnUnlockClicked()
	{
	}

	public override void CloseWindow()
	{
		// Restores the path renderer hidden in OnEnable before the base close and the
		// DeactivateCloneUI message.
		GameObject.FindGameObjectWithTag("Hero").GetComponentInChildren<InputHandler>().hidePathRenderer = false;
		base.CloseWindow();
		GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("DeactivateCloneUI", SendMessageOptions.DontRequireReceiver);
		if (TutorialManagerLogic.instance != null && TutorialManagerLogic.CheckForHUBFinished())
		{
			GameObject.FindGameObjectWithTag("Teleporter").GetComponent<TeleportLogic>().SetActive(true);
			TutorialManagerLogic.ShowTutorialMessage("HUBLevel_TeleporterOn");
		}
	}
}
