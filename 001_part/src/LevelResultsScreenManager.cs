/*
 * Runs the end-of-level results screen. Start fills the distance and area labels from the object
 * tagged "Hero" and spawns a copy of the hero's animation, plus a crab when the hero is not
 * falling. It then runs overlapping lerp coroutines: the background fades, the window scales up
 * and, with a companion, the companion fades in, followed by a starburst. Every lerp adds the
 * shared timeSkip to its elapsed time, and Start subtracts it from its waits, so one mouse click
 * fast-forwards the whole sequence before the onward button appears.
 */
using System.Collections;
using UnityEngine;

public class LevelResultsScreenManager : MonoBehaviour {
	
	// UI Objects
	public LevelResultsTileAnimation[] tileAnims;
	/// <summary>
	/// Set in Start and the Instantiate methods and read by the lerp coroutines, so each must exist
	/// before its coroutine starts.
	/// </summary>
	private GameObject window;
	private GameObject hero;
	private GameObject crab;
	private GameObject companionAnim;
	private GameObject starburst;
	private GameObject background;
	
	// Anchor UI elements
	public UIPanel companionPanel;
	public UILabel distanceLabel;
	public UILabel[] companionNameLabels;
	public UILabel[] companionBonusLabels;
	public UILabel exploredAreaLabel;
	public UILabel totalAreaLabel;
	public GameObject onwardButton;
	public GameObject playHavenFreeUserContent;
	public GameObject playHavenPayingUserContent;
	
	private HeroInstance heroInstance;
	
	// Animation Prefabs
	public GameObject heroPrefab;
	public GameObject crabPrefab;
	public GameObject companionAnimPrefab;
	public GameObject starburstPrefab;
	public GameObject particleObject;
	
	public GameObject ratePanel;
	
	#region setup
	/// <summary>
	/// Zero until the first mouse click, then 1 for the rest of the screen.
	/// </summary>
	private float timeSkip = 0;
	/// <summary>
	/// Local positions under the window's CenterPanel. Without a companion, Start adds
	/// animNoCompanionOffset to the hero and crab ones, e.g. heroAnimNormalPos x goes from 130 to
	/// 0.
	/// </summary>
	private Vector3 heroAnimNormalPos = new Vector3(130, -162f, -20f);
	private Vector3 heroAnimFallStartPos = new Vector3(230, 500f, -20f);
	private Vector3 heroAnimFallEndPos = new Vector3(30, -1200f, -20f);
	private Vector3 heroAnimHoverStartPos = new Vector3(130, -131f, -20f);
	private Vector3 heroAnimHoverEndPos = new Vector3(130, -193f, -20f);
	private Vector3 animNoCompanionOffset = new Vector3(-130, 0, 0);
	
	private Vector3 crabAnimPos = new Vector3(57f, -171f, -20f);
	private Vector3 companionAnimStartPos = new Vector3(100, -130f, -20f);
	private Vector3 companionAnimEndPos = new Vector3(100, -175f, -20f);
	private Vector3 starburstPos = new Vector3(100, -120f, -10f);
	
	private Vector3 heroScale = new Vector3(2f, 2f, 2f);
	private Vector3 crabScale = new Vector3(1.5f, 1.5f, 1.5f);
	/// <summary>
	/// The negative x mirrors the companion horizontally.
	/// </summary>
	private Vector3 companionScale = new Vector3(-1f, 1f, 1f);
	private Vector3 starburstScale = new Vector3(0.75f, 0.75f, 0.75f);
		
	/// <summary>
	/// Transparent black, the starting tint for both the companion and starburst fades.
	/// </summary>
	private Color companionStartColor = new Color(0, 0, 0, 0f);
	private Color windowStartColor = new Color(1, 1, 1, 0f);
	
	private Vector3 startWindowScale = new Vector3(.1f, .1f, .1f);
	private Vector3 endWindowScale = Vector3.one;
	
	/// <summary>
	/// Seconds per lerp. Start also waits the window, companion and starburst durations in turn, so
	/// with no click the companion stages end about 1.75 s (0.5 + 0.5 + 0.75) after the window
	/// starts growing.
	/// </summary>
	private float backgroundDuration = 1f;
	private float windowDuration = .5f;
	private float companionDuration = .5f;
	private float starburstDuration = .75f;
	
	/// <summary>
	/// A coroutine, so the staged WaitForSeconds steps below run across frames.
	/// </summary>
	private IEnumerator Start() {
		heroInstance = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		
		// Hide companion panel if no companion
		if (heroInstance.companion == null || heroInstance.companion.instance == null) {
			companionPanel.enabled = false;
			heroAnimNormalPos += animNoCompanionOffset;
			crabAnimPos += animNoCompanionOffset;
			heroAnimFallStartPos += animNoCompanionOffset;
			heroAnimFallEndPos += animNoCompanionOffset;
			heroAnimHoverStartPos += animNoCompanionOffset;
			heroAnimHoverEndPos += animNoCompanionOffset;
		}
		
		// Set text
		float dist = heroInstance.levelDepth-1;
		// The key is set and Localize sent before the placeholder is replaced, because localizing
		// rewrites the label text and would wipe out a value substituted earlier.
		distanceLabel.GetComponent<UILocalize>().key = "result_distance";
		distanceLabel.SendMessage("Localize", SendMessageOptions.DontRequireReceiver); 
		distanceLabel.text = distanceLabel.text.Replace("[distance]", dist.ToString());
		
		exploredAreaLabel.GetComponent<UILocalize>().key = "result_explored";
		exploredAreaLabel.SendMessage("Localize", SendMessageOptions.DontRequireReceiver);
		exploredAreaLabel.text = exploredAreaLabel.text.Replace("[area]", heroInstance.discoveredTiles + "m²"); 
		
		totalAreaLabel.GetComponent<UILocalize>().key = "result_total";
		totalAreaLabel.SendMessage("Localize", SendMessageOptions.DontRequireReceiver);
		totalAreaLabel.text = totalAreaLabel.text.Replace("[area]", heroInstance.totalTiles + "m²"); 
		
		// Get references to textures
		window = transform.Find("Camera/Anchor (Center)/Window").gameObject;
		background = transform.Find("Background").gameObject;
		
		// Play background Animation
		StartCoroutine("LerpBackground");
		// Instantiate Hero and Pet
		InstantiateHero();
		if(heroInstance.isFalling) {
			// Play fall animation
			StartCoroutine("LerpHeroFall");
			// Falling flips the tile tweens and points the particles the other way.
			foreach (LevelResultsTileAnimation anim in tileAnims) {
				anim.tweenFromBottom = true;
				anim.Init();
			}
			particleObject.transform.localEulerAngles = new Vector3(-90, 0, 0);
			particleObject.transform.localPosition = new Vector3(0, -400, 10);
		}
		else {
			// Normal animation
			InstantiateCrab();
			foreach (LevelResultsTileAnimation anim in tileAnims) {
				anim.tweenFromBottom = false;
				anim.Init();
			}
			particleObject.transform.localEulerAngles = new Vector3(90, 0, 0);
			particleObject.transform.localPosition = new Vector3(0, 400, 10);
		}
				
		StartCoroutine("LerpWindow");
		// After a click, timeSkip is 1, so 0.5 - 1 = -0.5 and this wait ends almost at once.
		yield return new WaitForSeconds(windowDuration-timeSkip);
		
		// Only with a companion do the companion and starburst stages run; otherwise the stinger
		// and button follow the window wait directly.
		if (heroInstance.companion != null && heroInstance.companion.instance != null) {
			// The companion's spawned look comes from its prefab's EnemyAnimationManager, and its
			// name comes from a localization key built from refID.
			companionAnimPrefab = heroInstance.companion.prefab.GetComponent<EnemyAnimationManager>().EnemyAnimationPrefab;
			// Only the first name label gets text, then all are switched on, so the array needs at
			// least one entry.
			companionNameLabels[0].text = Localization.instance.Get(heroInstance.companion.prefab.GetComponent<EnemyInstance>().refID+"_name");
			foreach (UILabel label in companionNameLabels) {
				label.gameObject.SetActive(true);
			}
			InstantiateCompanion();
			StartCoroutine("LerpCompanion");
			yield return new WaitForSeconds(companionDuration-timeSkip);
			
			InstantiateStarburst();
			StartCoroutine("LerpStarburst");
			yield return new WaitForSeconds(starburstDuration-timeSkip);
		}
		
		AudioManager.TriggerEvent("Play_StingerHooray", AudioManager.instance.gameObject);
		
		// The button appears only after every staged wait has passed.
		onwardButton.SetActive(true);
	}
	
	private void Update() {
		// Never reset, so one click speeds up all remaining lerps and waits.
		if(Input.GetMouseButtonDown(0)){
			timeSkip = 1f;
		}
	}
	
	void LoadNextLevel() {
		// Loads the scene named by the SceneLoader found on the object tagged "SceneLoader".
		Application.LoadLevel(GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().nextLevelName);
	}
	#endregion
	#region coroutines
	/// <summary>
	/// Three phases: a 0.5 s drop into the hover spot, a 1 s slow sink while hovering, then a 0.5 s
	/// fall far below the window.
	/// </summary>
	private IEnumerator LerpHeroFall() {
		
		float fallTime = 0;
		float fallDuration = .5f;
		
		float hoverDuration = 1.0f;
						
		while(fallTime < fallDuration){
			// Lerp clamps its fraction to 1, so overshooting still lands exactly on the target.
			// With timeSkip at 1, each phase finishes in one frame.
			fallTime += Time.deltaTime+timeSkip;
			
			hero.transform.localPosition = Vector3.Lerp(heroAnimFallStartPos, heroAnimHoverStartPos, fallTime/fallDuration);
			
			yield return null;
		}
		
		fallTime = 0;
		while(fallTime < hoverDuration){
			fallTime += Time.deltaTime+timeSkip;
			
			hero.transform.localPosition = Vector3.Lerp(heroAnimHoverStartPos, heroAnimHoverEndPos, fallTime/hoverDuration);
			
			yield return null;
		}
		
		fallTime = 0;
		while(fallTime < fallDuration){
			fallTime += Time.deltaTime+timeSkip;
			
			hero.transform.localPosition = Vector3.Lerp(heroAnimHoverEndPos, heroAnimFallEndPos, fallTime/fallDuration);
			
			yield return null;
		}
	}
	
	private IEnumerator LerpBackground() {
		float backgroundTime = 0;
		
		while(backgroundTime < backgroundDuration){
			backgroundTime += Time.deltaTime+timeSkip;
			
			// Fades from transparent white to opaque black over one second.
			background.GetComponent<tk2dSprite>().color = Color.Lerp(windowStartColor, Color.black, backgroundTime/backgroundDuration);
			
			yield return null;
		}
	}
	
	private IEnumerator LerpWindow() {
		float windowTime = 0f;
		
		while(windowTime < windowDuration) {
			windowTime += Time.deltaTime+timeSkip;
			
			// Grows the window from a tenth of its size to full size.
			window.transform.localScale = Vector3.Lerp(startWindowScale, endWindowScale, windowTime/windowDuration);
			
			yield return null;
		}
	}
	
	private IEnumerator LerpCompanion() {
		float companionTime = 0f;
		SmoothMoves.BoneAnimation boneAnim = companionAnim.GetComponent<SmoothMoves.BoneAnimation>();
		
		while(companionTime < companionDuration) {
			companionTime += Time.deltaTime+timeSkip;
			
			// Fades the companion in from transparent black while sliding it down 45 units.
			boneAnim.SetMeshColor(Color.Lerp(companionStartColor, Color.white, companionTime/companionDuration));
			companionAnim.transform.localPosition = Vector3.Lerp(companionAnimStartPos, companionAnimEndPos, companionTime/companionDuration);
			
			
			yield return null;
		}
	}
	
	private IEnumerator LerpStarburst() {
		float starburstTime = 0f;
		SmoothMoves.BoneAnimation boneAnim = starburst.GetComponent<SmoothMoves.BoneAnimation>();
		
		while(starburstTime < starburstDuration) {
			starburstTime += Time.deltaTime+timeSkip;
			
			// Fades only the colour; the starburst stays where InstantiateStarburst placed it.
			boneAnim.SetMeshColor(Color.Lerp(companionStartColor, Color.white, starburstTime/starburstDuration));
			
			yield return null;
		}
	}
	
	#endregion
	
	#region animation

	private void InstantiateHero() {
		// This local shadows the hero field. Below, "hero" is the HeroAnimationManager and
		// "this.hero" is the spawned copy.
		HeroAnimationManager hero = heroInstance.GetComponent<HeroAnimationManager>();
		// The prefab is reloaded from Resources by the name of the hero's animation prefab.
		heroPrefab = Resources.Load("Animations/"+hero.HeroAnimationPrefab.name) as GameObject;
		
		this.hero = Instantiate((GameObject)heroPrefab, 
								this.transform.position, 
								Quaternion.identity) as GameObject;
		// Parenting comes before setting localPosition and localScale, so those values are
		// relative to CenterPanel.
		this.hero.transform.parent = this.transform.Find("Camera/Anchor (Center)/Window/CenterPanel").transform;
		
		if(heroInstance.isFalling) {
			this.hero.transform.localPosition = heroAnimFallStartPos;
		}
		else {
			this.hero.transform.localPosition = heroAnimNormalPos;
		}
		
		this.hero.transform.localScale = heroScale;	
		this.hero.layer = LayerMask.NameToLayer("UI2D");
		
		// A polymorphed hero only gets PlayIdleAnimation and skips the texture swaps and named
		// animations below.
		if(heroInstance.GetComponent<HeroAnimationManager>().isPolymorphed) {
			this.hero.SendMessage("PlayIdleAnimation", SendMessageOptions.DontRequireReceiver);
		}
		else {
			SmoothMoves.BoneAnimation boneAnim = this.hero.GetComponent<SmoothMoves.BoneAnimation>();
			// Each swap replaces the prefab's default-ID part with the current-ID part from the
			// same atlas. Torso and front hair are swapped only when the manager uses them.
			if(hero.useTorso) {
				boneAnim.SwapTexture(hero.atlasName, "F_torso"+hero.defaultID, 
				                     hero.atlasName, "F_torso"+hero.currentID);
			}
			boneAnim.SwapTexture(hero.atlasName, "F_head"+hero.defaultID, 
			                     hero.atlasName, "F_head"+hero.currentID);		
			boneAnim.SwapTexture(hero.atlasName, "B_head"+hero.defaultID, 
			                     hero.atlasName, "B_head"+hero.currentID);
			if(hero.useFrontHair) {
				boneAnim.SwapTexture(hero.atlasName, "F_hair"+hero.defaultID, 
				                     hero.atlasName, "F_hair"+hero.currentID);
			}
			boneAnim.SwapTexture(hero.atlasName, "B_hair"+hero.defaultID, 
			                     hero.atlasName, "B_hair"+hero.currentID);
			
			// Armor and weapon sprites go into "empty" slots of fixed atlases, only when the item
			// amount is above zero.
			if(heroInstance.armor.amount > 0) {
				ArmorData armorData = (ArmorData)heroInstance.armor.itemData;
				
				boneAnim.SwapTexture("HatF_atlas", "empty", 
							   armorData.aniAtlasNameFront, armorData.aniSpriteName);
				boneAnim.SwapTexture("HatB_atlas", "empty", 
							   armorData.aniAtlasNameBack, armorData.aniSpriteName);
			}
			
			if(heroInstance.weapon.amount > 0) {
				WeaponData weaponData = (WeaponData)heroInstance.weapon.itemData;
				
				boneAnim.SwapTexture("Weapon_atlas", "empty", 
				                     weaponData.aniAtlasName, weaponData.aniSpriteName);
			}
			
			// Matches the pose to the tile and particle direction chosen in Start.
			if(heroInstance.isFalling) {
				this.hero.GetComponent<SmoothMoves.BoneAnimation>().Play("Front Fall");
			}
			else {
				this.hero.GetComponent<SmoothMoves.BoneAnimation>().Play("Victory");
			}
		}
	}
	
	private void InstantiateCrab() {
		this.crab = Instantiate((GameObject)crabPrefab, 
								this.transform.position, 
								Quaternion.identity) as GameObject;
		// The crab shares CenterPanel with the hero, so the no-companion offset keeps them
		// aligned.
		this.crab.transform.parent = this.transform.Find("Camera/Anchor (Center)/Window/CenterPanel").transform;
		
		crab.transform.localPosition = crabAnimPos;
		crab.transform.localScale = crabScale;	
		crab.layer = LayerMask.NameToLayer("UI2D");
		
		this.crab.GetComponent<SmoothMoves.BoneAnimation>().Play("Victory");
	}
	
	private void InstantiateCompanion() {
		this.companionAnim = Instantiate((GameObject)companionAnimPrefab, 
								this.transform.position, 
								Quaternion.identity) as GameObject;
		// The companion and starburst go under CompanionPanel, which Start disables when there is
		// no companion.
		this.companionAnim.transform.parent = this.transform.Find("Camera/Anchor (Center)/Window/CompanionPanel").transform;
		
		companionAnim.transform.localPosition = companionAnimStartPos;
		companionAnim.transform.localScale = companionScale;	
		companionAnim.layer = LayerMask.NameToLayer("UI2D");
		companionAnim.GetComponent<SmoothMoves.BoneAnimation>().Play("Front Idle");
	}
	
	private void InstantiateStarburst() {
		this.starburst = Instantiate((GameObject)starburstPrefab, 
								this.transform.position, 
								Quaternion.identity) as GameObject;
		this.starburst.transform.parent = this.transform.Find("Camera/Anchor (Center)/Window/CompanionPanel").transform;
		
		starburst.transform.localPosition = starburstPos;
		starburst.transform.localScale = starburstScale;	
		starburst.layer = LayerMask.NameToLayer("UI2D");
	}
	#endregion
}
