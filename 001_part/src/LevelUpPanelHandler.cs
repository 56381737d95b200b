/*
 * Runs the level-up training window. It prices the strength, wits and health upgrades and the
 * class-ability upgrades from the hero's current stats, and shows or dims each option by whether
 * the hero's scrap covers it. A stat button click starts a coroutine that takes the scrap and
 * triggers effects, then waits for OnFXFinished. After that call it raises the stat and level,
 * logs the purchase and calls OnUpgradeFinished to save and reprice. The choiceMade flag and the
 * disabled button colliders keep a second purchase from starting while one is in progress.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LevelUpPanelHandler : MonoBehaviour
{
	public HeroInstance hero;
	public GameObject statUpgradeWindow;
	public GameObject statPanel;
	public GameObject fxHandler;
	
	public UILabel titleLabel;
	public UILabel strCostLabel;
	public UILabel witsCostLabel;
	public UILabel healthCostLabel;
	public UILabel strLabel;
	public UILabel witsLabel;
	public UILabel healthLabel;
	public UISprite strButtonSprite;
	public UISprite witsButtonSprite;
	public UISprite healthButtonSprite;
	public UISprite strScrapSprite;
	public UISprite witsScrapSprite;
	public UISprite healthScrapSprite;
	
	public UILabel damageCurrentLabel;
	public UILabel damageNextLabel;
	public UILabel dodgeCurrentLabel;
	public UILabel dodgeNextLabel;
	public UILabel healthCurrentLabel;
	public UILabel healthNextLabel;

	public UIButton increaseAbilityUses;
	public UIButton increaseAbilityLevel;
	public UILabel abilityUsesLabel;
	public UILabel abilityLevelLabel;
	public UILabel abilityUsesNextLabel;
	public UILabel abilityLevelNextLabel;
	public GameObject abilityUsesCostScrapIcon;
	public GameObject abilityLevelCostScrapIcon;
	public UILabel abilityUsesCost;
	public UILabel abilityLevelCost;

	public UISprite classAbilityIcon;

	public UILabel className;

	/// <summary>
	/// Prices of the next stat purchases. UpdateCost sets them and the click handlers and upgrade
	/// coroutines read them. A price keeps its last value once that stat's index passes 50.
	/// </summary>
	private int strCost;
	private int witsCost;
	private int healthCost;

	public TurnHandler turnHandler;
	public TweenScale tweenScale;
	public TweenAlpha tweenAlpha;
	/// <summary>
	/// True while the idle tweens run. OnEnable sets it and OnStop clears it. While it is false,
	/// Update counts tweenTimer up to replay the tweens.
	/// </summary>
	private bool tweenIsPlaying;

	private float tweenTimer = 0.0f;
	/// <summary>
	/// Seconds the panel stays idle after its tweens stop before Update replays them.
	/// </summary>
	private float tweenDelay = 3.0f;
	
	private float closeDelay = 0.3f;

	/// <summary>
	/// An upgrade coroutine sets this and OnFXFinished clears it; the coroutine waits on it before
	/// changing any stat.
	/// </summary>
	private bool fxIsPlaying = false;
	/// <summary>
	/// Blocks a second stat purchase from the moment one starts until OnUpgradeFinished clears it.
	/// </summary>
	private bool choiceMade = false;
	/// <summary>
	/// Seconds since the last accepted stat click. It starts at 2 so the first click gets through,
	/// and Update stops counting once it passes 2.
	/// </summary>
	private float timeSinceLastClick = 2.0f;
	
	void Start()
	{
		// Registers with the hero-tagged object so messages the hero sends to its UI listeners can
		// reach this panel.
		GameObject temp = GameObject.FindGameObjectWithTag( "Hero" ) as GameObject;
		temp.GetComponent<HeroInstance>().uiListeners.Add( this.gameObject );
	}
	
	void OnEnable()
	{
		// Each enable marks the tweens as playing and reopens stat purchases.
		tweenIsPlaying = true;
		choiceMade = false;
	}

	void OnStop()
	{
		tweenIsPlaying = false;
	}
	
	void Update()
	{
		if( !tweenIsPlaying )
		{
			tweenTimer += Time.deltaTime;
			// With the 3 second delay, about 3 seconds after OnStop the tweens are reset and
			// replayed, and the timer starts again from zero.
			if( tweenTimer > tweenDelay )
			{
				ResetTweens();
				tweenTimer = 0.0f;
				tweenAlpha.Play( true );
				tweenScale.Play( true );
				tweenIsPlaying = true;
			}
		}

		if (timeSinceLastClick <= 2) {
			timeSinceLastClick += Time.deltaTime;
		}
	}
	
	public void OnStrengthButtonClick()
	{
		// Clicks within 1 second of the last accepted one are dropped. An accepted click resets
		// the timer even if the purchase is then refused for lack of scrap or because choiceMade
		// is set.
		if (timeSinceLastClick < 1.0f) {
			return;
		}
		
		timeSinceLastClick = 0.0f;
		
		if (!choiceMade && hero.Scrap >= strCost) 
		{
			// choiceMade is set straight away so a later click cannot start a second upgrade while
			// this one waits on the effects.
			StartCoroutine( "UpgradeStrength" );
			choiceMade = true;
		}
	}
	
	public IEnumerator UpgradeStrength()
	{
		// Turns off the colliders on the parents of all three button sprites so none can be
		// clicked while the effects play.
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		
		// Scrap is taken before the effects start, at the price UpdateCost last computed.
		hero.Scrap -= strCost;
		fxHandler.SendMessage( "StrIncrease", SendMessageOptions.DontRequireReceiver );
		GameObject.FindGameObjectWithTag( "FXHandler" ).SendMessage( "ShowLevelUp", SendMessageOptions.DontRequireReceiver );
		fxIsPlaying = true;
		// Waits frame by frame until OnFXFinished clears the flag; the stat and level change only
		// after that call.
		while( fxIsPlaying )
		{
			yield return null;
		}
		
		// Each strength purchase adds 2, which is the step UpdateCost divides by to find the next
		// price.
		hero.strength += 2;
		hero.level++;
		
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "New Strength", hero.strength.ToString() );
		parameters.Add( "Scrap Spent", strCost.ToString() );
		// Adds the spent cost back to hero.scrap to report the balance before the purchase.
		parameters.Add( "Scrap before purchase", (hero.scrap + strCost).ToString() );
		parameters.Add( "Wits", hero.wits.ToString() );
		parameters.Add( "MaxHealth", hero.MaxHealth.ToString() );
		parameters.Add("Hero Level", hero.level.ToString());
		parameters.Add("Last Distance Achieved", PlayerPrefs.GetInt("LastDistanceAchieved").ToString());
		parameters.Add("Highest Distance Achieved", PlayerPrefs.GetInt("leaderboard_distance").ToString());
		parameters.Add("GlobalVarsVersion", SceneLoader.version.ToString());
		FlurryReporter.LogEvent( "Training - Added Strength", parameters, false);
		
		// Saves, notifies the hero and reprices, which also clears choiceMade so another purchase
		// can be made.
		OnUpgradeFinished();
	}


	public void OnWitsButtonClick()
	{
		if (timeSinceLastClick < 1.0f) {
			return;
		}
		
		timeSinceLastClick = 0.0f;

		// Same debounce and gate as the strength button, priced by witsCost.
		if (!choiceMade && hero.Scrap >= witsCost) 
		{
			StartCoroutine( "UpgradeWits" );
			choiceMade = true;
		}
	}
	
	public IEnumerator UpgradeWits()
	{
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		
		hero.Scrap -= witsCost;
		fxHandler.SendMessage( "WitsIncrease", SendMessageOptions.DontRequireReceiver );
		GameObject.FindGameObjectWithTag( "FXHandler" ).SendMessage( "ShowLevelUp", SendMessageOptions.DontRequireReceiver );
		fxIsPlaying = true;
		while( fxIsPlaying )
		{
			yield return null;
		}
		
		// Wits also rise by 2 per purchase, matching the divide by 2 in UpdateCost.
		hero.wits += 2;
		hero.level++;
		
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "New Wits", hero.wits.ToString() );
		parameters.Add( "Scrap Spent", witsCost.ToString() );
		parameters.Add( "Scrap before purchase", (hero.scrap + witsCost).ToString() );
		parameters.Add( "Strength", hero.strength.ToString() );
		parameters.Add( "MaxHealth", hero.MaxHealth.ToString() );
		parameters.Add("Hero Level", hero.level.ToString());
		parameters.Add("Last Distance Achieved", PlayerPrefs.GetInt("LastDistanceAchieved").ToString());
		parameters.Add("Highest Distance Achieved", PlayerPrefs.GetInt("leaderboard_distance").ToString());
		parameters.Add("GlobalVarsVersion", SceneLoader.version.ToString());
		FlurryReporter.LogEvent( "Training - Added Wits", parameters, false);
		
		OnUpgradeFinished();
	}
	
	
	public void OnHealthButtonClick()
	{
		if (timeSinceLastClick < 1.0f) {
			return;
		}
		
		timeSinceLastClick = 0.0f;

		if (!choiceMade && hero.Scrap >= healthCost) 
		{
			StartCoroutine( "UpgradeHealth" );
			choiceMade = true;
		}
	}
	
	public IEnumerator UpgradeHealth()
	{
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = false;
		
		hero.Scrap -= healthCost;
		fxHandler.SendMessage( "HealthIncrease", SendMessageOptions.DontRequireReceiver );
		GameObject.FindGameObjectWithTag( "FXHandler" ).SendMessage( "ShowLevelUp", SendMessageOptions.DontRequireReceiver );
		fxIsPlaying = true;
		while( fxIsPlaying )
		{
			yield return null;
		}
		
		// Max health rises by 5 and current health is set to the new maximum.
		hero.maxHealth += 5;
		hero.Health = hero.maxHealth;
		
		hero.level++;
		
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "New Health", hero.MaxHealth.ToString() );
		parameters.Add( "Scrap Spent", healthCost.ToString() );
		parameters.Add( "Scrap before purchase", (hero.scrap + healthCost).ToString() );
		parameters.Add( "Strength", hero.strength.ToString() );
		parameters.Add( "Wits", hero.wits.ToString() );
		parameters.Add("Hero Level", hero.level.ToString());
		parameters.Add("Last Distance Achieved", PlayerPrefs.GetInt("LastDistanceAchieved").ToString());
		parameters.Add("Highest Distance Achieved", PlayerPrefs.GetInt("leaderboard_distance").ToString());
		parameters.Add("GlobalVarsVersion", SceneLoader.version.ToString());
		FlurryReporter.LogEvent( "Training - Added Health", parameters, false);
		
		OnUpgradeFinished();
	}
	
	
	private void OnUpgradeFinished()
	{
		// Asks the SceneLoader-tagged object to save the global data and then the hero;
		// DontRequireReceiver means a missing handler raises no error.
		GameObject.FindGameObjectWithTag( "SceneLoader" ).SendMessage( "SaveGlobalData", SendMessageOptions.DontRequireReceiver );
		GameObject.FindGameObjectWithTag( "SceneLoader" ).SendMessage( "SaveHero", SendMessageOptions.DontRequireReceiver );
		hero.OnHeroChanged();
		hero.OnInventoryChanged( -1 );
		
		// choiceMade is cleared before repricing so the refreshed buttons can be bought from
		// again.
		choiceMade = false;
		UpdateCost();
	}
	
	
	/// <summary>
	/// Waits closeDelay seconds, then hides the window and tells the stat panel the level-up is
	/// done, turning its collider back on. It then resets the idle tweens and releases the turn
	/// lock and the hero's isLevelingUp flag.
	/// </summary>
	public IEnumerator CloseLevelWindow( float closeDelay )
	{
		yield return new WaitForSeconds( closeDelay );
		
		statUpgradeWindow.SetActive( false );
		statPanel.SendMessage( "OnLevelUpFinish", SendMessageOptions.DontRequireReceiver );
		statPanel.collider.enabled = true;
		
		ResetTweens();
		tweenTimer = 0.0f;
		
		turnHandler.lockTurn = false;
		GameObject temp = GameObject.FindGameObjectWithTag( "Hero" ) as GameObject;
		temp.GetComponent<HeroInstance>().isLevelingUp = false;
	}
	
	private void ResetTweens()
	{
		// Each tween is reset and enabled only if it is assigned.
		if( tweenAlpha ) 
		{
			tweenAlpha.Reset();
			tweenAlpha.enabled = true;
		}
		if( tweenScale )
		{
			tweenScale.Reset();
			tweenScale.enabled = true;
		}
	}
	
	
	public void ShowLevelUpWindow()
	{
		// All three buttons are turned on first so that UpdateCost, run next, can turn off just
		// the ones the hero cannot afford.
		healthButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		strButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		witsButtonSprite.transform.parent.transform.GetComponent<BoxCollider>().enabled = true;
		

		UpdateCost();
		choiceMade = false;
		statUpgradeWindow.SetActive( true );
		statPanel.SendMessage( "OnLevelUp", SendMessageOptions.DontRequireReceiver );
		// The stat panel's own collider stays off while the window is open; CloseLevelWindow turns
		// it back on.
		statPanel.collider.enabled = false;



		if( TutorialManagerLogic.instance != null )
		{
			TutorialManagerLogic.ShowTutorialMessage("HUBLevel_TrainingWindow");
		}
	}
	
	void OnHeroInventoryChanged()
	{
		UpdateCost();
	}

	private int useCost
	{
		get
		{
			// Price of one more ability use is 250 per current maximum, so with 2 uses the third
			// costs 500.
			return 250 * hero.maxAbilityUses;
		}
	}

	private int levelCost
	{
		get
		{
			// Price of the next ability level is 250 times the level after the purchase, so going
			// from level 3 to 4 costs 1000.
			return 250 * (hero.abilityLevel + 1);
		}
	}

	private void UpdateCost()
	{
		if (hero != null)
		{
			// index is the number of strength purchases plus one. With base 10 and strength 14, (4
			// / 2) + 1 = 3, so strCost[3] is the price.
			int index = hero._strength - hero._baseStrength;
			index = (index / 2) + 1;
			// Past 50 the next-damage row is hidden and strCost is not recomputed.
			if( index > 50 )
			{
				damageNextLabel.transform.parent.transform.gameObject.SetActive( false );
			}
			else
			{
				damageNextLabel.transform.parent.transform.gameObject.SetActive( true );

				// An index outside the hero's strCost list falls back to the last entry, so the
				// final price repeats for later purchases; the list must hold at least one entry.
				if( index < 0 || index >= hero.strCost.Count ) {
					strCost = hero.strCost[hero.strCost.Count - 1];
				}
				else {
					strCost = hero.strCost[index];
				}
				
				// An unaffordable upgrade has its button collider turned off and its label, button
				// and scrap icon dimmed to 0.3 alpha; otherwise all are restored.
				if (hero.Scrap < strCost)
				{
					strButtonSprite.transform.parent.transform.collider.enabled = false;
					strLabel.alpha = 0.3f;
					strButtonSprite.alpha = 0.3f;
					strScrapSprite.alpha = 0.3f;
				}
				else
				{
					strButtonSprite.transform.parent.transform.collider.enabled = true;
					strLabel.alpha = 1.0f;
					strButtonSprite.alpha = 1.0f;
					strScrapSprite.alpha = 1.0f;
				}
				
				strCostLabel.text = strCost.ToString();
				damageNextLabel.text = hero.GetBaseDamageRangeString( 2.0f );
			}
			damageCurrentLabel.text = hero.GetBaseDamageRangeString();
		
		
			// Wits use the same pricing as strength: wits over base wits, in steps of 2, index
			// into the hero's witsCost list.
			index = hero._wits - hero._baseWits;
			index = (index / 2) + 1;
			if( index > 50 )
			{
				dodgeNextLabel.transform.parent.transform.gameObject.SetActive( false );
			}
			else
			{
				
				if ( index < 0 || index >= hero.witsCost.Count) {
					witsCost = hero.witsCost[hero.witsCost.Count - 1];
				}
				else
				{
					witsCost = hero.witsCost[index];
				}
				
				if (hero.Scrap < witsCost)
				{
					witsButtonSprite.transform.parent.transform.collider.enabled = false;
					witsLabel.alpha = 0.3f;
					witsButtonSprite.alpha = 0.3f;
					witsScrapSprite.alpha = 0.3f;
				}
				else
				{
					witsButtonSprite.transform.parent.transform.collider.enabled = true;
					witsLabel.alpha = 1.0f;
					witsButtonSprite.alpha = 1.0f;
					witsScrapSprite.alpha = 1.0f;
				}
				
				witsCostLabel.text = witsCost.ToString();
				dodgeNextLabel.text = string.Format("{0:0.0}", hero.nextDodge);
			}
			// Dodge values show one decimal place, so 12.345 reads as 12.3.
			dodgeCurrentLabel.text = string.Format("{0:0.0}", hero.baseDodge);

			
			// Health rises by 5 per purchase; the index counts purchases from the maximum.
			index = hero.MaxHealth - hero._baseMaxHealth;
			// With base 100 and maximum 115, (15 / 5) + 1 = 4, so healthCost[4] is the price.
			index = (index / 5) + 1;
			if( index > 50 )
			{
				healthNextLabel.transform.parent.transform.gameObject.SetActive( false );
			}
			else
			{
				if( index < 0 || index >= hero.healthCost.Count ) {
					healthCost = hero.healthCost[hero.healthCost.Count - 1];
				}
				else {
					healthCost = hero.healthCost[index];
				}

				
				if (hero.Scrap < healthCost)
				{
					healthButtonSprite.transform.parent.transform.collider.enabled = false;
					healthLabel.alpha = 0.3f;
					healthButtonSprite.alpha = 0.3f;
					healthScrapSprite.alpha = 0.3f;
				}
				else
				{
					healthButtonSprite.transform.parent.transform.collider.enabled = true;
					healthLabel.alpha = 1.0f;
					healthButtonSprite.alpha = 1.0f;
					healthScrapSprite.alpha = 1.0f;
				}
				
				healthCostLabel.text = healthCost.ToString();
				// The preview adds 5 to the maximum, which the purchase also heals to.
				healthNextLabel.text = (hero.MaxHealth + 5).ToString();
			}
			// The current label shows the hero's present health, not the maximum.
			healthCurrentLabel.text = hero.Health.ToString();
			className.text = " - " + Localization.instance.Get(hero.classData.name + "_class_name");

			abilityUsesCost.text = useCost.ToString();
			abilityLevelCost.text = levelCost.ToString();

			string abilityLevelLabelText = string.Empty;
			string abilityLevelCurrentText = string.Empty;
			string abilityLevelNextText = string.Empty;
			// Each class fills a label word and its current and next ability values from classData
			// at index abilityLevel. A class not listed here leaves all three strings empty. The
			// next value is read only below level 4, so the tables need entries for levels 0 to 4.
			switch (hero.classData.charClassType)
			{
			case ClassData.CharClassType.Assassin:
				abilityLevelLabelText = Localization.instance.Get("class_ability_word_turns");
				abilityLevelCurrentText = hero.classData.buffs[hero.abilityLevel].duration.ToString();
				if (hero.abilityLevel < 4) {
					abilityLevelNextText = hero.classData.buffs[hero.abilityLevel + 1].duration.ToString();
				}
				break;
			case ClassData.CharClassType.Emissary:
				abilityLevelLabelText = Localization.instance.Get("stats_fate")+":";
				abilityLevelCurrentText = ((StatChangeEffect)hero.classData.buffs[hero.abilityLevel].effects[0]).fateChange.ToString();
				if (hero.abilityLevel < 4) {
					abilityLevelNextText = ((StatChangeEffect)hero.classData.buffs[hero.abilityLevel + 1].effects[0]).fateChange.ToString();
				}
				break;
			case ClassData.CharClassType.Exile:
				abilityLevelLabelText = Localization.instance.Get("BeastInjured_1_verb") + ":";
				abilityLevelCurrentText = ((HealthChangeEffect)hero.classData.abilityEffect[hero.abilityLevel]).healthChangeAmount.ToString();
				if (hero.abilityLevel < 4) {
					abilityLevelNextText = ((HealthChangeEffect)hero.classData.abilityEffect[hero.abilityLevel + 1]).healthChangeAmount.ToString();
				}
				break;
			case ClassData.CharClassType.Renegade:
				abilityLevelLabelText = Localization.instance.Get("stats_str")+":";
				abilityLevelCurrentText = ((StatChangeEffect)hero.classData.buffs[hero.abilityLevel].effects[0]).strengthChange.ToString();
				if (hero.abilityLevel < 4) {
					abilityLevelNextText = ((StatChangeEffect)hero.classData.buffs[hero.abilityLevel + 1].effects[0]).strengthChange.ToString();
				}
				break;
			case ClassData.CharClassType.Robot:
				abilityLevelLabelText = Localization.instance.Get("class_ability_word_cost");
				// Discounts are stored as fractions and shown as percents, so 0.25 shows as 25%.
				abilityLevelCurrentText = (hero.classData.robotClassDiscounts[hero.abilityLevel] * 100) + "%";
				if (hero.abilityLevel < 4) {
					abilityLevelNextText = (hero.classData.robotClassDiscounts[hero.abilityLevel + 1] * 100) + "%";
				}
				break;
			}
			abilityLevelLabel.text = abilityLevelLabelText + " " + abilityLevelCurrentText;
			// From level 4 on no next value is shown, matching the cap of 4.
			abilityLevelNextLabel.text = hero.abilityLevel > 3 ? string.Empty : abilityLevelNextText;

			abilityUsesLabel.text = Localization.instance.Get("training_window_uses") + ": " + hero.maxAbilityUses;
			// Uses cap at 5, so no next value is shown once the maximum reaches 5.
			abilityUsesNextLabel.text = hero.maxAbilityUses > 4 ? string.Empty : "" + (hero.maxAbilityUses + 1);
			// Each ability button is enabled only when it is below its cap and the hero's scrap
			// covers its price.
			increaseAbilityLevel.isEnabled = hero.abilityLevel < 4 && levelCost <= hero.Scrap ? true : false;
			increaseAbilityUses.isEnabled = hero.maxAbilityUses < 5 && useCost <= hero.Scrap ? true : false;

			float alpha = 0.3f;
			if (hero.abilityLevel < 4 && levelCost <= hero.Scrap) {
				alpha = 1.0f;
			}
			// The button's child sprites are dimmed to 0.3 alpha by the same test that disables
			// the button.
			foreach (Transform level in increaseAbilityLevel.transform) {
				UISprite spriteLevel = level.gameObject.GetComponent<UISprite>();
				if (spriteLevel != null) {
					spriteLevel.alpha = alpha;
				}
			}

			alpha = 0.3f;
			if (hero.maxAbilityUses < 5 && useCost <= hero.Scrap) {
				alpha = 1.0f;
			}
			foreach (Transform use in increaseAbilityUses.transform) {
				UISprite spriteUse = use.gameObject.GetComponent<UISprite>();
				if (spriteUse != null) {
					spriteUse.alpha = alpha;
				}
			}

			// At the cap the cost label and its scrap icon are hidden.
			if (hero.abilityLevel >= 4) {
				abilityLevelCost.gameObject.SetActive(false);
				abilityLevelCostScrapIcon.SetActive(false);
			}
			else {
				abilityLevelCost.gameObject.SetActive(true);
				abilityLevelCostScrapIcon.SetActive(true);
			}

			if (hero.maxAbilityUses >= 5) {
				abilityUsesCost.gameObject.SetActive(false);
				abilityUsesCostScrapIcon.SetActive(false);
			}
			else {
				abilityUsesCost.gameObject.SetActive(true);
				abilityUsesCostScrapIcon.SetActive(true);
			}

			classAbilityIcon.spriteName = hero.classData.abilityIconSpriteName;
		}
	}

	public void CloseWindow()
	{
		// Starts the close with no delay.
		StartCoroutine( "CloseLevelWindow", 0 );
	}
	
	public void OnFXFinished()
	{
		// Releases the waiting upgrade coroutine, then plays the stat-up sound.
		fxIsPlaying = false;
		
		AudioManager.TriggerEvent( "Play_UIStatUp", gameObject );
	}
	
	/// <summary>
	/// Clamped to 5 here although the panel stops offering it at 4. Cost is taken before the
	/// increment, so it is charged at the price the panel shows.
	/// </summary>
	private void IncreaseAbilityLevel()
	{
		hero.Scrap -= levelCost;
		hero.abilityLevel++;
		hero.abilityLevel = hero.abilityLevel <= 5 ? hero.abilityLevel : 5;
		OnUpgradeFinished();
	}
	
	private void IncreaseAbilityUses()
	{
		// Uses are refilled to the new maximum; cost is taken before the increment, at the price
		// the panel shows.
		hero.Scrap -= useCost;
		hero.maxAbilityUses++;
		hero.maxAbilityUses = hero.maxAbilityUses <= 5 ? hero.maxAbilityUses : 5;
		
		hero.abilityUses = hero.maxAbilityUses;

		OnUpgradeFinished();
	}
}
