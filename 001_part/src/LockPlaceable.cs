/*
 * Gate that a hero opens with a matching key item or, lacking one, through the hero class's hacker
 * ability. Awake spawns the animation child that the other methods drive, so it must run before
 * SetGlyph, OnEnable or any interaction. Opening goes from OnInteract to OnFXFinished, which
 * starts the OnActivate coroutine. That coroutine blocks turns while it enables the listeners one
 * by one, and the animation's End trigger then destroys the gate. isActivated is set when
 * OnActivate starts, and from then on OnInteract ignores further interactions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Shattered Planet/Placeables/Lock Object")]
[RequireComponent(typeof(PlaceableObjectInstance))]
public class LockPlaceable : MonoBehaviour
{
	public ItemData key;
	public List<GameObject> listeners = new List<GameObject>();
	public List<GameObject> locks = new List<GameObject>();
	
	public SmoothMoves.BoneAnimation boneAnim;
	public bool playingAnimation = false;
	public string sfxName;
	
	public GameObject animPrefab;
	
	private bool isActivated = false;
	
	private void Awake()
	{
		// The spawned animation is parented with zero local offset and unit scale, so it sits
		// exactly on the gate and follows its scale.
		GameObject animObj = Instantiate(animPrefab) as GameObject;
		animObj.transform.parent = transform;
		animObj.transform.localPosition = Vector3.zero;
		animObj.transform.localScale = Vector3.one;
		boneAnim = animObj.GetComponent<SmoothMoves.BoneAnimation>();
		// Registering here is what lets animationTrigger receive user trigger events such as End.
		boneAnim.RegisterUserTriggerDelegate(animationTrigger);
		boneAnim.Play("Idle");
	}
	
	private void OnEnable(){
		boneAnim.Play("Idle");
	}
	
	public void SetGlyph(string glyphName){
		// Restoring first undoes any earlier swap, so repeated calls do not stack, and a glyph
		// name matching no case leaves the default textures. Each case replaces the same
		// GlyphGate_Cyan texture, so the cyan case changes nothing after the restore.
		boneAnim.RestoreTextures();
		switch (glyphName)
		{
		    case "GlyphKeyCyan":
		        boneAnim.SwapTexture("Enemies_atlas", "GlyphGate_Cyan", "Enemies_atlas", "GlyphGate_Cyan");
		        break;
		    case "GlyphKeyGreen":
		        boneAnim.SwapTexture("Enemies_atlas", "GlyphGate_Cyan", "Enemies_atlas", "GlyphGate_Green");
		        break;
			case "GlyphKeyIndigo":
		        boneAnim.SwapTexture("Enemies_atlas", "GlyphGate_Cyan", "Enemies_atlas", "GlyphGate_Indigo");
		        break;
			case "GlyphKeyMagenta":
		        boneAnim.SwapTexture("Enemies_atlas", "GlyphGate_Cyan", "Enemies_atlas", "GlyphGate_Magenta");
		        break;
		    case "GlyphKeyOrange":
		        boneAnim.SwapTexture("Enemies_atlas", "GlyphGate_Cyan", "Enemies_atlas", "GlyphGate_Orange");
		        break;
		}
		boneAnim.Play("Idle");
	}
	
	private IEnumerator OnActivate()
	{
		isActivated = true;
		
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().TurnHandler.lockTurn = true;
		
		boneAnim.Play("Activate");
		
		if(sfxName != string.Empty){
			AudioManager.TriggerEvent(sfxName, gameObject);
		}
		
		foreach(GameObject listener in listeners)
		{
			// The wait comes before each listener, so with three listeners the last one appears
			// after about 0.6 seconds, and turns stay locked the whole time.
			yield return new WaitForSeconds(0.2f);
			listener.SetActive(true);
		}
		
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().TurnHandler.lockTurn = false;
	}
	
	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero" && !isActivated)
		{
			HeroInstance hero = interactor.GetComponent<HeroInstance>();
			ItemInstance heldKey = hero.inventory.Find(item => item.itemData == key);
			if(heldKey != null)
			{
				// The gate takes the interacting hero's movement mask before opening, in both the
				// key and hacker branches.
				GetComponent<PlaceableObjectInstance>().movementMask = interactor.GetComponent<MovingObject>().movementMask;
				// The slot index is read before RemoveFromInventory, because afterwards the key is
				// no longer in the list and IndexOf would return -1.
				int keyPosition = hero.inventory.IndexOf(heldKey);
				// This branch does not start OnActivate itself; the gate opens only once
				// OnFXFinished is called, and UseItem is given this gameObject.
				GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().UseItem(keyPosition, transform.position, transform.localScale, gameObject);
				hero.RemoveFromInventory(heldKey);
				int lockCounter = PlayerPrefs.GetInt("LockCounter");
				// Pre-increment stores and reports the new total; a missing key reads as 0, so the
				// first lock saves 1.
				PlayerPrefs.SetInt("LockCounter", ++lockCounter);
				SocialPlatformManager spm = GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>();
				spm.ReportStat(lockCounter, "glyph_opened");
				// The same count is scaled per achievement: with 25 locks opened, the 1000
				// achievement gets 2 (integer division), the 100 achievement 25 and the 10
				// achievement 250.
				spm.ReportAchievement(lockCounter/10, "achv_lock_1000");
				spm.ReportAchievement(lockCounter, "achv_lock_100");
				spm.ReportAchievement(lockCounter*10, "achv_lock_10");
				TutorialManagerLogic.SetTutorialMessageAsFinished("TutorialLevel_Locked_Door");
			}
			else if(hero.classData.hackerAbility)
			{
				GetComponent<PlaceableObjectInstance>().movementMask = interactor.GetComponent<MovingObject>().movementMask;
				// Hacker heroes skip the key and the item effect and go straight to activation.
				OnFXFinished();
			}
			else
			{
				// Without a key or the ability, the gate only shows the localized locked text and,
				// when a tutorial manager exists, the locked-door tutorial.
				GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage(Localization.instance.Get("worldText_locked"), transform.position, false);
				if(TutorialManagerLogic.instance != null)
				{
					TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Locked_Door");
				}
			}
		}
	}
	
	public void OnFXFinished()
	{
		StartCoroutine("OnActivate");
	}
	
	public void animationTrigger (SmoothMoves.UserTriggerEvent triggerEvent)
	{
		// The gate removes itself only when the animation fires a user trigger tagged End.
		if (triggerEvent.tag == "End")
		{
			Destroy(gameObject);
		}
	}
}
