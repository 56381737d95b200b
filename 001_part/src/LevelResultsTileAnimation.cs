/*
 * Loops a decorative tile across the screen. Init caches components and registers ResetTween as
 * the tween's finish callback, so each finished tween re-randomizes the tile and plays again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelResultsTileAnimation : MonoBehaviour {
	private tk2dSprite sprite;
	private TweenPosition tweenPos;
	
	private List<Vector3> tileScale = new List<Vector3>{
		new Vector3(0.5f, 0.5f, 0.5f), Vector3.one
	};
	
	private List<int> tileDepth = new List<int>{
		20, 40
	};
	
	private float baseDepth;
	
	private List<Color> tileColor = new List<Color>{
		new Color(1f, 1f, 1f, 0.5f), Color.white
	};
	
	private float loopDuration = 3f;
	
	public bool tweenFromBottom = true;
	
	public void Init() {
		sprite = GetComponent<tk2dSprite>();
		tweenPos = GetComponent<TweenPosition>();
		
		tweenPos.eventReceiver = gameObject;
		tweenPos.callWhenFinished = "ResetTween";
		tweenPos.duration = loopDuration;
		
		baseDepth = transform.localPosition.z;
		
		ResetTween();
	}
	
	void ResetTween() {
		tweenPos.Reset();
		Randomize();
		PlayTween();
	}
	
	void Randomize() {
		// 0 or 1, since the int Range excludes its upper bound. Index 0 gives a half-size,
		// half-transparent tile at depth 20; index 1 gives a full-size, opaque tile at depth 40.
		int tileSetting = Random.Range(0, tileScale.Count);
		
		sprite.SetSprite(Random.Range(0, sprite.Collection.Count));
		sprite.color = tileColor[tileSetting];
		transform.localScale = tileScale[tileSetting];
		// Integer division then times 10 snaps x to multiples of 10; a width of 800 gives -400 to
		// 390.
		transform.localPosition = new Vector3((Random.Range(-Screen.width/20, Screen.width/20))*10, 
												(-Screen.height/2)-200, 
												tileDepth[tileSetting]+baseDepth);
		tweenPos.from = transform.localPosition;
		tweenPos.to = new Vector3(transform.localPosition.x,
								 (Screen.height/2)+200, 
								  tileDepth[tileSetting]+baseDepth);
		tweenPos.delay = Random.Range(0f, 1.5f);
	}
	
	void PlayTween() {
		tweenPos.Play(tweenFromBottom);
	}
}
