/*
 * Base for the panel next to the carousel. Escape calls CloseWindow unless SceneLoader blocks
 * keyboard input, and re-enabling refreshes the current clone once init is true. The base
 * Initialize and UpdateCurrentClone do nothing, and the base CloseWindow only ignores requests
 * while the carousel moves.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class BaseClonePanelHandler : MonoBehaviour {
	
	public BaseCarouselHandler cloneCarousel;
	
	public GameObject cloneTypeParent;
	public GameObject statsParent;
	public UILabel cloneTypeLabel;
	public UILabel cloneLevelLabel;
	public UILabel cloneStrLabel;
	public UILabel cloneWitsLabel;
	public UILabel cloneHealthLabel;
	
	public GameObject selectionLineParent;
	public List<UISprite> selectionLines = new List<UISprite>();
	
	public UILabel abilDescLabel;
	public UILabel descriptionLabel;
	
	public GameObject goButton;
	
	protected bool init = false;
	
	protected virtual void OnEnable() {
		if(init) {
			UpdateCurrentClone();
		}
	}
	
	public virtual void Initialize() {}
	
	void Update() {

		if(SceneLoader.BlockKeyboardInput) {
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			CloseWindow();
		}
		
	}
	
	public virtual void CloseWindow() {	
		
		if(cloneCarousel.isMoving)
		{
			return;
		}
	}
	
	public virtual void UpdateCurrentClone() {}
}
