/*
 * Drives one shop entry. Init fills the labels and sprites from an IAPItemData and prepares extras
 * by type: hidden crystal effects, costume and unlock animations, or the starter-pack countdown.
 * OnBuyClick sends "BuyItem" with the refID to the target, and ShowPurchaseAnim then runs a
 * coroutine while IsAnimating stays true until FinishAnimation. Crystal-style animations finish
 * inside their coroutine, while the costume one finishes when its bone animation raises
 * "UnlockEnd". The starter-pack timer in data.timer counts down in seconds while enabled, loses
 * the time spent disabled, and is written to PlayerPrefs on pause or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class IAPItemHandler : MonoBehaviour {
	
	/// <summary>
	/// Init sets this at its end, so OnEnable skips the timer catch-up before data exists.
	/// </summary>
	private bool init = false;
	
	public List<GameObject> listeners = new List<GameObject>();
	public IAPItemData data;
	public UILabel titleLabel;
	public UILabel priceLabel;
	public UILabel descLabel;
	public GameObject ribbonObject;
	public UILabel ribbonLabel;
	public UILabel timerLabel;
	
	public UISprite separatorSprite;
	public UISprite backgroundSprite;
	public UISprite itemSprite;
	public List<UISprite> animSprites = new List<UISprite>();
	public List<GameObject> animSpriteObjs = new List<GameObject>();
	public UISprite lightSprite;
	public GameObject buyButton;
	public GameObject soldOutParent;
	public GameObject target;
	
	public GameObject crystalFXPrefab;
	public Transform crystalParent;
	
	public GameObject costumePrefab;
	public GameObject costumeInstance;
	
	public GameObject unlockPrefab;
	public GameObject unlockInstance;
	
	public string currency = "$";
	
	public List<ScrapFXLogic> crystalFXList = new List<ScrapFXLogic>();
	private bool isAnimating = false;
	
	private float updateTime = 0;
	/// <summary>
	/// Time.time at the last OnDisable of a starter pack, which OnEnable uses to work out how long
	/// the entry was disabled.
	/// </summary>
	private float lastTime;
	
	/// <summary>
	/// The item sprite's position, saved before the purchase animation moves it and restored by
	/// ResetItemSprite.
	/// </summary>
	private Vector3 origPos;
	
	public bool IsAnimating
	{
		get{ return isAnimating; }
	}
	
	public void Init(IAPItemData data, GameObject target, string currency, GameObject animTarget)
	{
		this.data = data;
		this.currency = currency;
		titleLabel.text = Localization.instance.Get(data.name + "_name");
		priceLabel.text = currency + " " + this.data.price;
		descLabel.text = Localization.instance.Get(data.name + "_desc");
		// An empty ribbonDesc hides the ribbon; otherwise the ribbon text comes from the
		// "<name>_ribbon" key, not from ribbonDesc.
		if(this.data.ribbonDesc == string.Empty)
			ribbonObject.SetActive(false);
		else ribbonLabel.text = Localization.instance.Get(data.name + "_ribbon");
		itemSprite.spriteName = this.data.spriteName;
		itemSprite.MakePixelPerfect();
		for(int i = 0; i < animSprites.Count; i++)
		{
			animSprites[i].spriteName = this.data.spriteName;
			animSprites[i].MakePixelPerfect();
			animSprites[i].enabled = false;
		}
		this.target = target;
		
		// Sets the effect count by crystal amount: 100 or less gives 5, 500 or 1000 gives 10, and
		// 1001 gives 20 smaller effects at scale 20.
		int numCrystalFX = 5;
		float crystalScale = 40;
		if(this.data.crystalAmount > 1000){
			numCrystalFX = 20;
			crystalScale = 20;
		} else if (this.data.crystalAmount > 100){
			numCrystalFX = 10;
		}

		switch(this.data.type){
		case IAPItemType.Crystal:
			
			for(int i = 0; i < numCrystalFX; i++)
			{
				GameObject fx= null;
				fx = Instantiate(crystalFXPrefab) as GameObject;
				fx.transform.parent = crystalParent;
				fx.transform.localScale = Vector3.one;
				// Integer Random.Range excludes its max, so x runs from -70 to 19 and y from -70
				// to 69.
				fx.transform.localPosition = new Vector3(Random.Range(-70, 20), Random.Range(-70, 70), 0);
				ScrapFXLogic fxLogic = fx.GetComponent<ScrapFXLogic>();
				fxLogic.destinationObject = animTarget;
				fxLogic.scale = crystalScale;
				
				// Only the first effect reports to the target.
				if(i == 0)
					fxLogic.listener = target;
				
				crystalFXList.Add(fxLogic);
				// The effects stay inactive until StartCrystalAnim switches them on one by one.
				fx.SetActive(false);
			}
			// Rotates crystalParent so its local x axis points at animTarget; a target straight
			// above, at direction (0, 10), gives 90 degrees.
			Vector3 direction = crystalParent.parent.InverseTransformPoint(animTarget.transform.position);
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			crystalParent.transform.localEulerAngles = new Vector3(0,0,angle);
			
			break;
			
		case IAPItemType.Costume:
			
			if(data.animPrefab == null){
				Debug.LogError("Costume prefab is null!");
				break;
			}
			else {
				costumePrefab = data.animPrefab;
				costumeInstance =  Instantiate(costumePrefab) as GameObject;
				costumeInstance.transform.parent = transform.Find("Animations");
				// The -1 x scale mirrors the costume horizontally.
				costumeInstance.transform.localScale = new Vector3(-1,1,1);
				costumeInstance.transform.localPosition = new Vector3(0, 45, -55);
				costumeInstance.layer = LayerMask.NameToLayer("UI2D");
				// Routes bone-animation trigger events to animationTrigger, which ends the costume
				// purchase on "UnlockEnd".
				costumeInstance.GetComponent<BoneAnimation>().RegisterUserTriggerDelegate(animationTrigger);
				// An owned costume idles in place of the item sprite; otherwise it stays hidden
				// until StartCostumeAnim.
				if(data.alreadyPurchased)
				{
					costumeInstance.GetComponent<BoneAnimation>().Play("Idle");
					itemSprite.enabled = false;
				} else{
					
					costumeInstance.SetActive(false);
				}
				
				if(unlockPrefab == null){
					Debug.LogError("Unlock prefab is null!");
					break;
				}
				else {
					unlockInstance =  Instantiate(unlockPrefab) as GameObject;
					unlockInstance.transform.parent = transform.Find("Animations");
					unlockInstance.transform.localScale = new Vector3(-1,1,1);
					unlockInstance.transform.localPosition = new Vector3(0, 45, -50);
					unlockInstance.layer = LayerMask.NameToLayer("UI2D");
					unlockInstance.SetActive(false);
				}
			}
			break;
		case IAPItemType.StarterPack:
			
			timerLabel.enabled = true;
			// UpdateTimer subtracts one second before drawing, as it does on each tick.
			UpdateTimer();
			break;
		}
		init = true;
	}
	
	void OnEnable()
	{
		if(init && data.type == IAPItemType.StarterPack){
			// Catches up on time spent disabled: disabled at Time.time 100 and re-enabled at 130
			// takes 30 seconds off.
			data.timer -= Time.time - lastTime;
			UpdateItem();
			UpdateTimer();
		}
	}
	
	void OnDisable()
	{
		if(data.type == IAPItemType.StarterPack){
			lastTime = Time.time;
		}
	}
	
	void Update()
	{
		// Runs for any item with time left: deltaTime builds up, and each full second triggers one
		// UpdateTimer, which subtracts one second.
		if(data.timer > 0){
			updateTime += Time.deltaTime;
			if(updateTime >= 1){
				UpdateTimer();
				updateTime = 0;
			}
		}
	}
	
	public void OnBuyClick()
	{
		target.SendMessage("BuyItem", data.refID, SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShowPurchaseAnim()
	{
		isAnimating = true;
		
		// Companion, CrystalDoubler and StarterPack share the crystal coroutine but have no
		// crystal effects, since Init builds those only for Crystal.
		switch(data.type){
			case IAPItemType.Crystal:
				StartCoroutine("StartCrystalAnim");
				break;
			case IAPItemType.Costume:
				StartCoroutine("StartCostumeAnim");
				break;
			case IAPItemType.Companion:
			case IAPItemType.CrystalDoubler:
			case IAPItemType.StarterPack:
				StartCoroutine("StartCrystalAnim");
				break;
		}
	}
	
	private IEnumerator StartCrystalAnim()
	{
		origPos = itemSprite.transform.localPosition;
		// A z of -80 and a depth of 30 raise the sprite above the rest during the animation;
		// ResetItemSprite restores origPos and depth 16.
		itemSprite.transform.localPosition = new Vector3(origPos.x, origPos.y, -80);
		itemSprite.depth = 30;
		TweenScale lightScale = lightSprite.GetComponent<TweenScale>();
		TweenAlpha lightAlpha = lightSprite.GetComponent<TweenAlpha>();
		lightScale.Reset();
		lightAlpha.Reset();
		lightSprite.enabled = true;
		lightScale.Play(true);
		lightAlpha.Play(true);
		
		// Runs over the shorter of the two lists and starts each burst 0.25 s apart; after the
		// second burst, the light fades by playing its alpha tween backward.
		for(int i = 0; i < animSprites.Count && i < animSpriteObjs.Count; i++)
		{
			animSpriteObjs[i].SetActive(true);
			animSprites[i].enabled = true;
			TweenScale animScale = animSpriteObjs[i].GetComponent<TweenScale>();
			TweenAlpha animAlpha = animSpriteObjs[i].GetComponent<TweenAlpha>();
			animScale.Reset();
			animAlpha.Reset();
			animScale.Play(true);
			animAlpha.Play(true);
			yield return new WaitForSeconds(0.25f);
			
			if(i == 1)
				lightAlpha.Play(false);
		}
			
		// Crystal items release their effects 0.1 s apart and then wait the prefab's duration,
		// with the first effect having the target as its listener; other types notify the target
		// straight away.
		if(data.type == IAPItemType.Crystal){
			foreach(ScrapFXLogic crystalFX in crystalFXList){
				yield return new WaitForSeconds(0.1f);
				crystalFX.gameObject.SetActive(true);
				crystalFX.enabled = true;
			}
			
			yield return new WaitForSeconds(crystalFXPrefab.GetComponent<ScrapFXLogic>().duration);
		}
		else if(target != null) {
			target.SendMessage("OnFXFinished", SendMessageOptions.DontRequireReceiver);
		}
		
		FinishAnimation();
		ResetItemSprite();
	}
	
	/// <summary>
	/// This coroutine does not finish the animation; animationTrigger does that on "UnlockEnd".
	/// </summary>
	private IEnumerator StartCostumeAnim()
	{
		origPos = itemSprite.transform.localPosition;
		for(int i = 0; i < animSprites.Count && i < animSpriteObjs.Count; i++)
		{
			animSpriteObjs[i].SetActive(true);
			animSprites[i].enabled = true;
			TweenScale animScale = animSpriteObjs[i].GetComponent<TweenScale>();
			TweenAlpha animAlpha = animSpriteObjs[i].GetComponent<TweenAlpha>();
			animScale.Reset();
			animAlpha.Reset();
			animScale.Play(true);
			animAlpha.Play(true);
			yield return new WaitForSeconds(0.25f);
		}
		
		itemSprite.enabled = false;
		costumeInstance.SetActive(true);
		costumeInstance.GetComponent<BoneAnimation>().Play("Unlock");
		unlockInstance.SetActive(true);
		unlockInstance.GetComponent<BoneAnimation>().Play();
	}
	
	private void FinishAnimation()
	{
		isAnimating = false;
		
		for(int i = 0; i < animSprites.Count && i < animSpriteObjs.Count; i++)
		{
			animSpriteObjs[i].SetActive(false);
			animSprites[i].enabled = false;
		}
	}
	
	public void ResetItemSprite()
	{
		itemSprite.transform.localPosition = origPos;
		itemSprite.depth = 16;
	}
	
	/// <summary>
	/// Unity's bool test on target is false for a destroyed object as well as for null.
	/// </summary>
	public void animationTrigger(UserTriggerEvent triggerEvent) {
        switch (triggerEvent.tag) {
        			case "UnlockEnd":
				costumeInstance.GetComponent<BoneAnimation>().Play("Front Idle");
				FinishAnimation();
				ResetItemSprite();
				if(target)
					target.SendMessage("ProcessPurchase", SendMessageOptions.DontRequireReceiver);
				break;
        }
    }
	
	public void UpdateItem()
	{
			titleLabel.text = Localization.instance.Get(data.name + "_name");
			descLabel.text = Localization.instance.Get(data.name + "_desc");
			if(data.ribbonDesc != string.Empty)
				ribbonLabel.text = Localization.instance.Get(data.name + "_ribbon");
		
			// A permanent purchase switches the entry to a greyed sold-out state and shows an
			// owned costume in place of its sprite.
			if(IAPShopHandler.purchasedPermanentItems.Contains(data.refID)){
				UIWidget[] widgets = buyButton.GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widget in widgets){
					widget.alpha = 0.7f;
				}
				priceLabel.text = Localization.instance.Get("store_soldout");
				priceLabel.transform.localScale = new Vector3(21,21,21);
				buyButton.SetActive(false);
				ribbonObject.SetActive(false);
				soldOutParent.SetActive(true);
				separatorSprite.color = 
													backgroundSprite.color = new Color(0.4f,0.4f,0.4f);
				
				if(data.type == IAPItemType.Costume && costumeInstance != null){
					itemSprite.enabled = false;
					costumeInstance.SetActive(true);
					costumeInstance.GetComponent<BoneAnimation>().Play("Front Idle");
				}
				
				if(timerLabel.enabled)
					timerLabel.enabled = false;
			} else {
				priceLabel.text = currency + " " + data.price;
			}
	}
	
	private void UpdateTimer()
	{
		// Subtracts one second per call; reaching zero locks the starter pack and sets the
		// "disableStarterPurchase" preference.
		data.timer--;
		if(data.timer <= 0){
			Debug.Log("Starter pack Timer expired");
			data.timer = 0;
			timerLabel.enabled = false;
			separatorSprite.color = backgroundSprite.color = new Color(0.4f, 0.4f, 0.4f);
			buyButton.SetActive(false);
			ribbonObject.SetActive(false);
			PlayerPrefs.SetInt("disableStarterPurchase", 1);
			
			return;
		}
		
		Debug.Log("timer:" + data.timer);
		
		// Formats the time as H:MM:SS, zero-padding only minutes and seconds: for 3725, hours is
		// 1, (3725 % 3600) / 60 is 2 and 3725 % 60 is 5, giving "1:02:05".
		int hours = (int)(data.timer / 3600);
		float TempMins = ((data.timer % 3600) / 60);
		
		Debug.Log("TempMins : " + TempMins);
		
		int mins =(int)((data.timer % 3600) / 60);
		int secs = (int)data.timer % 60;
		
		string hoursText = hours.ToString();
		string minsText = mins.ToString();
		string secsText = secs.ToString();
		
		if(mins < 10){
			minsText = minsText.Insert(0, "0");
		}
		if(secs < 10){
			secsText = secsText.Insert(0, "0");
		}
		
		timerLabel.text = hoursText + ":" + minsText + ":" + secsText;
		
		data.timer.ToString();
	}
	
	void OnApplicationPause() {
		// Saves the remaining seconds, truncated to an int, under "starterTimerRemaining".
		if(data.type == IAPItemType.StarterPack)
			PlayerPrefs.SetInt("starterTimerRemaining", (int)data.timer);
	}
	
	void OnApplicationQuit() {
		if(data.type == IAPItemType.StarterPack)
			PlayerPrefs.SetInt("starterTimerRemaining", (int)data.timer);
	}
}
