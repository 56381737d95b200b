/*
 * Runs the daily present panel. Initialize fills in the crystal reward and the optional item
 * reward, lays them out, and stores which object and method to notify. Clicking Open plays the
 * reveal; clicking OK hides the panel and sends the stored message. PlayAnimation disables the
 * Open collider, replays the label and button tweens, and pops three presents in turn. It then
 * reveals the rewards behind starbursts that grow in, hold and fade out. showItemReward, set in
 * Initialize, tells PlayAnimation whether the item side gets its own starburst, so Initialize must
 * run before each opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardPanelHandler : MonoBehaviour
{
	/// <summary>
	/// PlayAnimation pops indices 0 to 2, so at least three present objects are required.
	/// </summary>
	public GameObject[] presentObjects;
	private string callbackFunction = string.Empty;
	public TweenAlpha presentArrivalAlpha;
	public GameObject openButton;
	public GameObject okButton;
	public TweenAlpha nextPresentAlpha;
	public GameObject starburstPrefab;
	/// <summary>
	/// The starbursts are kept after a reveal so the next PlayAnimation can destroy them before it
	/// makes new ones.
	/// </summary>
	private GameObject crystalStarburst;
	private GameObject itemStarburst;
	public Transform crystalParent;
	public Transform itemParent;
	public UILabel crystalLabel;
	public tk2dSprite crystalSprite;
	public tk2dSprite itemSprite;
	public UILabel itemLabel;
	private GameObject callbackObj;
	private bool showItemReward;
	
	private Vector3 starburstScale = new Vector3(0.75f, 0.75f, 0.75f);
	
	/// <summary>
	/// Item may be null; then only crystals show (the item parent is hidden), centered with their
	/// slide tween disabled. With an item the crystals sit at x -100 beside it.
	/// </summary>
	public void Initialize(int crystalAmount, ItemInstance item, GameObject callbackObj, string callbackFunction) {
		gameObject.SetActive(true);
		
		// When the sprite and label are not assigned in the inspector, the first matching child
		// components are used, and later calls reuse them.
		if (crystalSprite == null) {crystalSprite = crystalParent.GetComponentInChildren<tk2dSprite>();}
		if (crystalLabel == null) {crystalLabel = crystalParent.GetComponentInChildren<UILabel>();}
		crystalLabel.text = Localization.instance.Get("dailyreward_crystal");
		// The localized text must contain the "[crystalAmounts]" placeholder; an amount of 50
		// replaces it with "50".
		crystalLabel.text = crystalLabel.text.Replace("[crystalAmounts]", crystalAmount.ToString());

		presentArrivalAlpha.GetComponent<UILabel>().text = Localization.instance.Get("dailyreward_arrive");
		nextPresentAlpha.GetComponent<UILabel>().text = Localization.instance.Get("dailyreward_nextpresent");
		if (item != null){
			itemParent.gameObject.SetActive(true);
			if (itemSprite == null) {itemSprite = itemParent.GetComponentInChildren<tk2dSprite>();}
			itemSprite.SetSprite(item.itemData.spriteName);
			if (itemLabel == null) {itemLabel = itemParent.GetComponentInChildren<UILabel>();}
			itemLabel.text = Localization.instance.Get(item.itemData.refID + "_name");
			// Only x and y are changed; the crystal's existing z depth is kept.
			crystalParent.transform.localPosition = new Vector3(-100, 0, crystalParent.transform.localPosition.z);
			showItemReward = true;
		} else {
			showItemReward = false;
			itemParent.gameObject.SetActive(false);
			// The crystal's position tween is turned off so the crystals stay centered at x 0.
			crystalParent.GetComponent<TweenPosition>().enabled = false;
			crystalParent.transform.localPosition = new Vector3(0, 0, crystalParent.transform.localPosition.z);
		}
		// Re-enabled on each Initialize because PlayAnimation disables it, which stops a second
		// click from starting another reveal midway.
		openButton.collider.enabled = true;
		okButton.SetActive(false);

		this.callbackFunction = callbackFunction;
		this.callbackObj = callbackObj;
	}
	
	private void OnOpenClick() {
		StartCoroutine("PlayAnimation");
	}
	
	private void OnOkClick() {
		gameObject.SetActive(false);
		// The panel hides first and then notifies the caller; with DontRequireReceiver, a method
		// name that no component handles is ignored rather than raising an error.
		callbackObj.SendMessage(callbackFunction, SendMessageOptions.DontRequireReceiver);
	}
	
	private IEnumerator PlayAnimation() {
		SmoothMoves.BoneAnimation crystalBoneAnim = null;
		SmoothMoves.BoneAnimation itemBoneAnim = null;
		// The last present's starbursts are dropped before new ones are made.
		if (crystalStarburst != null) {Destroy(crystalStarburst);}
		if (itemStarburst != null) {Destroy(itemStarburst);}
		crystalStarburst = Instantiate(starburstPrefab) as GameObject;
		crystalStarburst.transform.parent = crystalParent;
		// Each starburst starts fully transparent at 0.01 scale so it can grow and fade in after
		// the presents open.
		crystalStarburst.GetComponent<SmoothMoves.BoneAnimation>().SetMeshColor(new Color32(1, 1, 1, 0));
		crystalStarburst.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		crystalStarburst.transform.localPosition = new Vector3(0, 40f, -5f);
		
		// The reward parents stay hidden while the presents pop and are shown again just before
		// the starbursts grow.
		crystalParent.gameObject.SetActive(false);
		crystalBoneAnim = crystalStarburst.GetComponent<SmoothMoves.BoneAnimation>();
		
		if (showItemReward) {
			itemStarburst = Instantiate(starburstPrefab) as GameObject;
			itemStarburst.transform.parent = itemParent;
			itemStarburst.GetComponent<SmoothMoves.BoneAnimation>().SetMeshColor(new Color32(1, 1, 1, 0));
			itemStarburst.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			itemStarburst.transform.localPosition = new Vector3(0, 0f, -5f);
			
			itemParent.gameObject.SetActive(false);
			itemBoneAnim = itemStarburst.GetComponent<SmoothMoves.BoneAnimation>();
		}
		
		Debug.Log ("Playing animation");
		
		presentArrivalAlpha.Reset();
		presentArrivalAlpha.Play(true);
		
		openButton.BroadcastMessage("Reset");
		openButton.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		openButton.collider.enabled = false;
		
		nextPresentAlpha.gameObject.SetActive(true);
		nextPresentAlpha.Reset();
		nextPresentAlpha.Play(true);
		
		okButton.gameObject.SetActive(true);
		okButton.BroadcastMessage("Reset");
		okButton.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		
		float t = 0;
		for (int i = 0; i < 3; i++) {
			t = 0;
			// Each present's scale target is set to 2 before its tweens replay; one starts about
			// every 0.17 s, near 0.17, 0.34 and 0.51 s.
			presentObjects[i].GetComponent<TweenScale>().to = new Vector3(2f, 2f, 2f);
			while (t < 0.17f) {
				t += Time.deltaTime;
				yield return null;
			}
			presentObjects[i].BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
			presentObjects[i].BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			
		}
		Color color = Color.white;
		Vector3 scale = Vector3.one;
		t = 0;
		
		crystalParent.gameObject.SetActive(true);
		if (showItemReward) {
			itemParent.gameObject.SetActive(true);
		}
		// t rises by deltaTime / 0.2, so it reaches 1 in about 0.2 s while alpha goes from 0 to 1
		// and scale from 0.01 to 0.75.
		while (t < 1){
			yield return null;
			t += Time.deltaTime / 0.2f;
			color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, t);
			scale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 0.01f), starburstScale, t);
			crystalStarburst.transform.localScale = scale;
			crystalBoneAnim.SetMeshColor(color);
			if (showItemReward) {
				itemStarburst.transform.localScale = scale;
				itemBoneAnim.SetMeshColor(color);
			}
			
		}
		t = 0;
		// Holds the full starburst for about one second.
		while (t < 1){
			yield return null;
			t += Time.deltaTime;
		}
		t = 0;
		// Fades out over about 0.2 s while the starburst grows from 0.75 to 1; at t 0.5 the alpha
		// is 0.5 and the scale 0.875.
		while (t < 1){
			yield return null;
			t += Time.deltaTime / 0.2f;
			color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, 1 - t);
			scale = Vector3.Lerp(starburstScale, Vector3.one, t);
			crystalStarburst.transform.localScale = scale;
			crystalBoneAnim.SetMeshColor(color);
			if (showItemReward) {
				itemStarburst.transform.localScale = scale;
				itemBoneAnim.SetMeshColor(color);
			}
		}
	}
	
}
