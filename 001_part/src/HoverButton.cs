/*
 * A pop-up action button. InitializeButton looks up the HoverButtonData that matches an action
 * type and takes its method name, icon and localized label from it. OnClick plays a confirm sound
 * and sends that method name to the target. Hovering shows the label parent, and enabling the
 * button hides it again.
 */
using UnityEngine;

public class HoverButton : MonoBehaviour {

	public GameObject target;
	public ButtonActionType actionType;
	public string functionName;
	public UISprite iconSprite;
	public UISprite backgroundSprite;
	public UILabel label;
	public GameObject labelParent;
	public HoverButtonDataManager hoverButtonDataManager;
	
	private bool isOver = false;
	
	private bool isUsable = true;
	
	public bool IsOver
	{
		get {
			return isOver;
		}
	}
	
	public void InitializeButton(GameObject target, ButtonActionType actionType, bool isUsable = true)
	{
		this.target = target;
		this.isUsable = isUsable;
		this.actionType = actionType;
		// An entry for actionType must exist, because Find returns null when nothing matches and
		// the lines below dereference the result.
		HoverButtonData dataList = hoverButtonDataManager.buttonDataList.Find(
			delegate(HoverButtonData b){
				return b.actionType == actionType;
			}
		);
		functionName = dataList.functionName;
		iconSprite.spriteName = dataList.spriteName;
		iconSprite.MakePixelPerfect();
		label.text = Localization.instance.Get(dataList.refID + "_name");
		
		gameObject.SetActive(true);
		
		// Greys the button out and blocks clicks only when the item is unusable and the entry
		// requires usability.
		if(!isUsable && dataList.onlyAllowIfUsable){
			backgroundSprite.color = iconSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
			collider.enabled = false;
		} else {
			backgroundSprite.color = iconSprite.color = new Color(1, 1, 1, 1);
			collider.enabled = true;
		}
	}
	
	void OnEnable()
	{
		labelParent.SetActive(false);
	}
	
	void OnHover (bool isOver) 
	{
		this.isOver = isOver;
		if(isOver)
		{
			if(!labelParent.activeSelf)
				labelParent.SetActive(true);
		} else {
			labelParent.SetActive(false);
		}
	}
	
	public void OnClick()
	{
		AudioManager.TriggerEvent("Play_UIConfirmHeavy");
		target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
