/*
 * Switches a placeable between an available and an unavailable look, registering itself in
 * PlaceablesManager.Placeables on Awake. Start sets it unavailable unless SetState has already
 * run.
 */
using UnityEngine;

public class PlaceableToggler : MonoBehaviour {
	public string refID;
	public tk2dSpriteCollectionData activeSpriteData;
	public string activeSpriteName;
	public tk2dSpriteCollectionData inactiveSpriteData;
	public string inactiveSpriteName;
	private tk2dSprite sprite;
	
	public bool init = false;
	
	void Awake(){
		this.sprite = GetComponent<tk2dSprite>();
		PlaceablesManager.Placeables.Add(this);
    }
	
	// Use this for initialization
	void Start () {
		if(!this.init)
			SetState(false);
	}
	
	public void SetState(bool isAvailable){
		if(!this.init)
			this.init = true;
		if(isAvailable){
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
			if(activeSpriteData != null && inactiveSpriteName != string.Empty)
				this.sprite.SetSprite(this.activeSpriteData, this.activeSpriteName);	
		}else{
			// When unavailable and no inactive sprite is configured, the object is hidden instead.
			if(inactiveSpriteData != null && inactiveSpriteName != string.Empty){
				this.sprite.SetSprite(this.inactiveSpriteData, this.inactiveSpriteName);
			}else{
				if(gameObject.activeSelf)
					gameObject.SetActive(false);
			}
		}
	}
}
