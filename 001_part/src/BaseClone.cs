/*
 * One carousel entry. Initialize snaps it to a spot's position, scale, alphas and tint, using a
 * bone animation when one exists and a plain sprite otherwise, and shows the lock sprite for
 * locked clones. LerpToTarget plays the position, scale and alpha tweens between two spots and
 * fades the tint by hand each frame. It sets index to the destination spot before the motion
 * starts. Clicks and drags go to the parent transform by SendMessage, so the carousel component
 * must sit on the clone's parent.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class BaseClone : MonoBehaviour {
	
	public CloneState defaultState = CloneState.Available;
	
	public CloneState state = CloneState.Available;
	
	public GameObject animPrefab;
	
	public CloneData data;
	
	public int index;
	
	[HideInInspector]
	public bool isLerping = false;
	
	protected float t = 0f;
	
	protected bool isUsingBoneAnim = true;
	
	protected  TweenPosition tweenPos;
	protected TweenScale tweenScale;
	protected TweenAlpha tweenLightAlpha;
	protected TweenAlpha tweenCircleAlpha;
	
	protected BoneAnimation boneAnim;
	protected UISprite cloneSprite;
	protected UISprite lockSprite;
	
	protected UIButtonScale buttonScale;

	public virtual void Initialize(CloneTweenData tweenData, int index) {
		
		this.index = index;
		
		// A bone animation is created only for available clones and only once, so re-initializing
		// keeps the existing one and locked clones use the sprite.
		if(this.animPrefab && boneAnim == null && state == CloneState.Available) {
			GameObject go = Instantiate(this.animPrefab) as GameObject;
			go.transform.parent = this.transform;
			go.transform.localPosition = new Vector3(0, -85f, -2f);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.layer = LayerMask.NameToLayer("UI2D");
			boneAnim = go.GetComponent<BoneAnimation>();
			boneAnim.updateColors = true;
			this.isUsingBoneAnim = true;
		}
		
		
		
		tweenPos = this.GetComponent<TweenPosition>();
		tweenScale = this.GetComponent<TweenScale>();
		tweenLightAlpha = this.transform.Find("SelectionLight").GetComponent<TweenAlpha>();
		tweenCircleAlpha = this.transform.Find("SelectionCircle").GetComponent<TweenAlpha>();
		
		buttonScale = this.GetComponent<UIButtonScale>();
		
		Transform t = this.transform.Find("CloneSprite");
		if(t != null) {
			cloneSprite = t.GetComponent<UISprite>();	
		}
		
		// Without a bone animation the sprite is shown black at the spot's alpha; the final step
		// below then sets its color to cloneColor.
		if(boneAnim == null) {
			if(cloneSprite != null) {
				cloneSprite.enabled = true;
				cloneSprite.color = new Color(0f, 0f, 0f, tweenData.cloneColor.a);
			}
			
			isUsingBoneAnim = false;
		} else {
			
			if(cloneSprite != null) {
				cloneSprite.enabled = false;
			}
			
			boneAnim.Play("Front Idle");
		}
		
		this.transform.localPosition = tweenData.position;
		this.transform.localScale = tweenData.scale;
		// Hover and press scaling targets whichever visual is in use, so the button effect scales
		// the character rather than the whole clone.
		if(buttonScale != null) {
			
			if(boneAnim != null) {
				buttonScale.tweenTarget = boneAnim.transform;
			} else if(cloneSprite != null) {
				buttonScale.tweenTarget = cloneSprite.transform;
			}
			
			buttonScale.ResetMScale();
			buttonScale.hover = new Vector3(1.1f, 1.1f, 1.1f);
			buttonScale.pressed = new Vector3(1.1f, 1.1f, 1.1f);
		}
		
		tweenLightAlpha.GetComponent<UISprite>().alpha = tweenData.lightAlpha;
		tweenCircleAlpha.GetComponent<UISprite>().alpha = tweenData.circleAlpha;
		
		data.currentID = data.defaultID;
		
		Transform l = this.transform.Find("LockSprite");
		if(l != null) {
			lockSprite = l.GetComponent<UISprite>();
		}
		
		// The lock sprite's alpha starts at the circle's alpha and, while lerping, follows the
		// circle tween.
		if(state == CloneState.Locked) {
			if(lockSprite != null) {
				lockSprite.enabled = true;
				lockSprite.alpha = tweenCircleAlpha.alpha;
			}
		} else {
			if(lockSprite != null) {
				lockSprite.enabled = false;
			}
		}
		
		if(isUsingBoneAnim) {
			boneAnim.SetMeshColor(tweenData.cloneColor);
		} else {
			cloneSprite.color = tweenData.cloneColor;
		}
	}
	
	private void OnClick() {
		// DontRequireReceiver keeps a click silent when the parent has no MoveCarouselToIndex
		// handler.
		this.transform.parent.SendMessage("MoveCarouselToIndex", this.index, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnDrag(Vector2 delta) {
		this.transform.parent.SendMessage("MoveCarouselByDelta", delta.x, SendMessageOptions.DontRequireReceiver);
	}
	
	public IEnumerator LerpToTarget(CloneTweenData startData, CloneTweenData endData, float duration, int index) {
		
		// index takes the destination spot at once, so CurrentClone reports the new selection
		// while the tween is still running.
		this.index = index;
		
		this.t = 0;
		this.isLerping = true;
		
		this.tweenPos.from = startData.position;
		this.tweenPos.to = endData.position;
		this.tweenPos.duration = duration;
		this.tweenPos.Reset();
		
		this.tweenScale.from = startData.scale;
		this.tweenScale.to = endData.scale;
		this.tweenScale.duration = duration;
		this.tweenScale.Reset();
		
		if(this.buttonScale != null) {
			this.buttonScale.hover = new Vector3(1.1f, 1.1f, 1.1f);
			this.buttonScale.pressed = new Vector3(1.1f, 1.1f, 1.1f);
			// Button scaling stays off for the whole move and is re-enabled after the loop, so
			// hover scaling does not fight the scale tween.
			this.buttonScale.enabled = false;
		}
		
		this.tweenCircleAlpha.from = startData.circleAlpha;
		this.tweenCircleAlpha.to = endData.circleAlpha;
		this.tweenCircleAlpha.Reset();
		this.tweenLightAlpha.from = startData.lightAlpha;
		this.tweenLightAlpha.to = endData.lightAlpha;
		this.tweenLightAlpha.Reset();
		this.tweenCircleAlpha.duration = this.tweenLightAlpha.duration = duration;
		this.tweenCircleAlpha.Play(true);
		this.tweenLightAlpha.Play(true);
		tweenPos.Play(true);
		tweenScale.Play(true);
		
		Color32 startColor = (Color32)startData.cloneColor;
		Color32 endColor = (Color32)endData.cloneColor;
		
		while(isLerping) {
			
			yield return null;
			
			// Color.Lerp clamps its factor, so with duration 5 the tint is halfway at t = 2.5 and
			// stays at endColor once t passes 5.
			t += Time.deltaTime;
			
			if(isUsingBoneAnim) {
				boneAnim.SetMeshColor(Color.Lerp((Color)startColor, (Color)endColor, t/duration));
			} else {
				// For sprites only alpha is interpolated; red, green and blue come from the
				// sprite's current color each frame.
				Color32 spriteColor = cloneSprite.color;
				startColor = new Color32(spriteColor.r, spriteColor.g, spriteColor.b, startColor.a);
				endColor = new Color32(spriteColor.r, spriteColor.g, spriteColor.b, endColor.a);
				cloneSprite.color = Color.Lerp((Color)startColor, (Color)endColor, t/duration);
			}
			
			if(state == CloneState.Locked) {
				lockSprite.alpha = tweenCircleAlpha.alpha;
			}
			
			// The loop also ends early if isLerping is cleared from outside.
			if(t >= duration) {
				isLerping = false;
			}
		}
		
		if(buttonScale) {
			buttonScale.enabled = true;
		}
	}
}
