/*
 * A head-selection button that passes its id to ClonePanelHandler.SelectHead on click and shows
 * its state by colour: white when selected or hovered, grey 0.6 otherwise. Initialize finds its
 * Background and HeadSprite children. A coming-soon button gets the coming-soon icon, the
 * ItemGrayBG background and a disabled collider so it ignores clicks. Other buttons get the
 * ItemYellowBG background and an enabled collider.
 */
using UnityEngine;

public class CloneHeadButton : MonoBehaviour {
	
	public ClonePanelHandler clonePanelHandler;
	
	private UIButtonColor buttonColor;
	
	public UISprite backgroundSprite;
	public UISprite headSprite;
	
	public bool isSelected;
	public bool isComingSoon;
	
	public string id = "A";
	
	public void Initialize(string headSpriteName, bool isSelected, bool isComingSoon) {
		this.isSelected = isSelected;
		
		backgroundSprite = transform.Find("Background").GetComponent<UISprite>();
		headSprite = transform.Find("HeadSprite").GetComponent<UISprite>();
		
		if(isComingSoon) {
			headSprite.spriteName = "ComingSoonIcon";
			UpdateButtonColor();
			
			headSprite.MakePixelPerfect();
			
			backgroundSprite.spriteName = "ItemGrayBG";
			backgroundSprite.color = new Color(.6f, .6f, .6f, 1);
			
			collider.enabled = false;
		} else {
			collider.enabled = true;
			
			backgroundSprite.spriteName = "ItemYellowBG"; 
			backgroundSprite.color = new Color(.6f, .6f, .6f, 1); 
		}
		
		// A non-empty name replaces the icon set above, even on a coming-soon button.
		if(headSpriteName != string.Empty) {
			headSprite.spriteName = headSpriteName;
			headSprite.MakePixelPerfect();
		}
		
		
		UpdateButtonColor();
	}
	
	void OnClick() 
	{
		clonePanelHandler.SelectHead(id);
	}	
	
	private void OnHover(bool isOver) {
		if(isOver) {
			
			if(backgroundSprite) {
				backgroundSprite.color = Color.white;
			}
			
			if(headSprite) {
				headSprite.color = Color.white;
			}
			
		} else {
			// Leaving hover returns the button to its selected or unselected colour.
			UpdateButtonColor();
		}
		
		
	}
	
	public void UpdateButtonColor() {
		
		if(isSelected) {
			
			if(backgroundSprite) {
				backgroundSprite.color = Color.white;
			}
			
			if(headSprite) {
				headSprite.color = Color.white;
			}
			
		} else {
			if(backgroundSprite) {
				backgroundSprite.color = new Color(.6f, .6f, .6f, 1);
			}
			
			if(headSprite) {
				headSprite.color = new Color(.6f, .6f, .6f, 1);
			}
		}
	}
}
