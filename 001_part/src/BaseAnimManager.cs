/*
 * Drives a unit's SmoothMoves bone animation from a four-way facing. The SetFacing overloads pick
 * the facing from a movement vector or a map coordinate. The Play methods then choose a Front or
 * Back clip and mirror the bone transform horizontally for the right-hand facings. Walk, idle,
 * special and death share oldAnimName, so a walk clip restarts only when the previous call played
 * something else. Once a death starts, playingDeathAnim blocks further walk, idle and special
 * calls. Knockback, teleport, fall and the elemental deaths run as coroutines that move, scale or
 * replace the visible rig, then report OnAnimationFinished or OnDeathAnimationFinished to the same
 * GameObject by SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseAnimManager : MonoBehaviour {
	
	/// <summary>
	/// Not assigned here; SetAlpha waits for it to be non-null, but the Play methods dereference it
	/// directly, so it must be set before they run.
	/// </summary>
	protected SmoothMoves.BoneAnimation boneAnimation;
	
	[HideInInspector]
	public Facing facing;
	
	[HideInInspector]
	public bool playingDeathAnim = false;
	
	/// <summary>
	/// Changes at once, even when SetAlpha applies the colour frames later.
	/// </summary>
	public bool isInvisible;
	
	/// <summary>
	/// Spawned by the matching death coroutine; each needs a BoneAnimation and a legacy Animation
	/// with a clip, whose length sets how long the coroutine waits.
	/// </summary>
	public GameObject deathFirePrefab;
	public GameObject deathBlightPrefab;
	public GameObject deathPoisonPrefab;
	public GameObject deathCapturePrefab;
	public GameObject deathIcePrefab;

	public tk2dSprite shadow;
	
	/// <summary>
	/// Animation of the most recently spawned death effect, used to route its user triggers to
	/// animationTrigger.
	/// </summary>
	protected SmoothMoves.BoneAnimation tempBoneAnimation;
	
	/// <summary>
	/// When false, idle and death use the single clips Idle and Death with no mirroring.
	/// </summary>
	public bool useFacing = true;
	
	
	/// <summary>
	/// Applied only when the walk clip is restarted, so a new value shows on the next walk that
	/// follows a different animation.
	/// </summary>
	public float moveAnimSpeed = 1.0f;
	

	
	/// <summary>
	/// Holds a real walk clip name or one of the tags idle, special or death; walk compares against
	/// it to avoid restarting a running cycle.
	/// </summary>
	public string oldAnimName = string.Empty;
	
	static Dictionary<string,int> hl;
	
	
	/// <summary>
	/// Positive y means Back, negative y Front, positive x Right; for example (1, -1) gives
	/// FrontRight. A purely vertical move takes its side from the sign of localScale.x. A purely
	/// horizontal move keeps the current Back or Front half and changes only the side.
	/// </summary>
	public void SetFacing(Vector3 direction)
	{
		//don't update facing if there is no distance
		if(direction.sqrMagnitude < 0.01f) {
			return;
		}
		
		if(direction.x > 0 && direction.y > 0) {
			facing = Facing.BackRight;
		}
		else if(direction.x > 0 && direction.y < 0) {
			facing = Facing.FrontRight;
		}
		else if(direction.x < 0 && direction.y > 0) {
			facing = Facing.BackLeft;
		}
		else if(direction.x < 0 && direction.y < 0) {
			facing = Facing.FrontLeft;
		}
		
		else if(direction.x == 0 && direction.y > 0) {
			if(transform.localScale.x > 0) {
				facing = Facing.BackLeft;
			}
			else {
				facing = Facing.BackRight;
			}
		}
		else if(direction.x == 0 && direction.y < 0) {
			if(transform.localScale.x > 0) {
				facing = Facing.FrontLeft;
			}
			else {
				facing = Facing.FrontRight;
			}
		}
		else if(direction.x > 0 && direction.y == 0) {
			// Facing BackLeft and moving (1, 0), for example, gives BackRight.
			if(facing == Facing.BackLeft || facing == Facing.BackRight) {
				facing = Facing.BackRight;
			}
			else {
				facing = Facing.FrontRight;
			}
		}
		else if(direction.x < 0 && direction.y == 0) {
			if(facing == Facing.BackLeft || facing == Facing.BackRight) {
				facing = Facing.BackLeft;
			}
			else {
				facing = Facing.FrontLeft;
			}
		}
	}
	
	/// <summary>
	/// The x axis is tested first, so for a coordinate that differs in both axes only x decides. An
	/// equal coordinate leaves facing unchanged.
	/// </summary>
	public void SetFacing(MapCoordinate coord)
	{
		MapCoordinate myCoords = GetComponent<LocatableObject>().location;
		
		if(coord.x > myCoords.x) {
			facing = Facing.FrontRight;
		}
		else if(coord.x < myCoords.x) {
			facing = Facing.BackLeft;
		}
		else if(coord.y > myCoords.y) {
			facing = Facing.BackRight;
		}
		else if(coord.y < myCoords.y) {
			facing = Facing.FrontLeft;
		}
	}
	
	public void BecomeInvisible() {
		StartCoroutine("SetAlpha", 0f);
		isInvisible = true;
	}
	
	public void BecomeVisible() {
		StartCoroutine("SetAlpha", 1f);
		isInvisible = false;
	}
	
	/// <summary>
	/// Polls once per frame until boneAnimation is assigned, then tints the whole mesh white with
	/// the given alpha, so a request made before setup still applies.
	/// </summary>
	public IEnumerator SetAlpha(float alpha) {
		while(boneAnimation == null) {
			yield return null;
		}
		boneAnimation.SetMeshColor(new Color(1,1,1,alpha));
	} 
	
	/// <summary>
	/// Right-hand facings use an x scale of -1 to mirror the rig horizontally.
	/// </summary>
	public virtual void PlayWalkAnimation()
	{
		if(playingDeathAnim) return;
		
		string animName = string.Empty;
		
		switch(facing) {
		case Facing.BackRight:
			animName = "Back Walk";
			boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case Facing.FrontRight:
			animName = "Front Walk";
			boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case Facing.BackLeft:
			animName = "Back Walk";
			boneAnimation.transform.localScale = new Vector3(1, 1, 1);
			break;
		case Facing.FrontLeft:
			animName = "Front Walk";
			boneAnimation.transform.localScale = new Vector3(1, 1, 1);
			break;
		}
		// Repeated calls leave a running walk untouched; after idle, special or death the stored
		// name differs, so the walk restarts with moveAnimSpeed.
		if(animName != oldAnimName){
			boneAnimation[animName].speed = moveAnimSpeed;
			boneAnimation.Play(animName);
		}
		oldAnimName = animName;
	}
	
	/// <summary>
	/// Cross-fades instead of playing outright; storing the tag idle makes the next walk call
	/// restart its clip.
	/// </summary>
	public virtual void PlayIdleAnimation()
	{
		//don't transition out of death
		if(playingDeathAnim) return;
		
		if(useFacing) {
			switch(facing) {
			case Facing.BackRight:
				boneAnimation.CrossFade("Back Idle");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.FrontRight:
				boneAnimation.CrossFade("Front Idle");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.BackLeft:
				boneAnimation.CrossFade("Back Idle");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			case Facing.FrontLeft:
				boneAnimation.CrossFade("Front Idle");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			}
		} else {
			boneAnimation.CrossFade("Idle");
		}
		oldAnimName = "idle";
		
		
	}
	
	/// <summary>
	/// Restarts the Special clip on every call, since it does not compare against oldAnimName.
	/// </summary>
	public virtual void PlaySpecialAnimation()
	{
		if(playingDeathAnim) return;
		
		string animName = string.Empty;
		
		switch(facing) {
		case Facing.BackRight:
			animName = "Back Special";
			boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case Facing.FrontRight:
			animName = "Front Special";
			boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case Facing.BackLeft:
			animName = "Back Special";
			boneAnimation.transform.localScale = new Vector3(1, 1, 1);
			break;
		case Facing.FrontLeft:
			animName = "Front Special";
			boneAnimation.transform.localScale = new Vector3(1, 1, 1);
			break;
		}
		boneAnimation.Play(animName);
		
		oldAnimName = "special";
	}
	
	/// <summary>
	/// Starts the knock back.  Should only be used for player attacks, USE SPECIAL if possible instead.
	/// </summary>
	public void StartKnockback(){
		// Uses the hero's facing, not this unit's, so the push follows the direction the hero
		// faces; this needs an object tagged Hero with a HeroAnimationManager.
		StartCoroutine("KnockBack", GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroAnimationManager>().facing);
	}
	
	/// <summary>
	/// Waits 0.3 s, then moves 30 units along x and 21 along y over 0.1 s, then returns over 0.1 s.
	/// It ends snapped to zero rather than originalPos.
	/// </summary>
	public IEnumerator KnockBack(Facing direction)
	{
		float t = 0.0f;
		float amount = 30;
		float duration = 0.2f;
		float delay = 0.3f;
		
		
		// Both endpoints are fixed before the delay starts.
		Vector3 originalPos = boneAnimation.transform.localPosition;
		Vector3 destPos = Vector3.zero;
		switch(direction) {
		case Facing.BackRight:
			destPos = boneAnimation.transform.localPosition + new Vector3(amount, amount * 0.7f, 0);
			break;
		case Facing.FrontRight:
			destPos = boneAnimation.transform.localPosition + new Vector3(amount, -amount * 0.7f, 0);
			break;
		case Facing.BackLeft:
			destPos = boneAnimation.transform.localPosition + new Vector3(-amount, amount * 0.7f, 0);
			break;
		case Facing.FrontLeft:
			destPos = boneAnimation.transform.localPosition + new Vector3(-amount, -amount * 0.7f, 0);
			break;
		}
		
		// With t advancing by deltaTime / 0.3, this waits about 0.3 s without moving.
		while(t < 1f) {
			t += Time.deltaTime / delay;
			yield return 0;
		}
		t = 0f;
		//enemy forward
		while(t < 0.5f) {
			t += Time.deltaTime / duration;
			boneAnimation.transform.localPosition = Vector3.Lerp(originalPos, destPos, t * 2);
			yield return 0;
		}
		//enemy back
		while(t < 1f) {
			t += Time.deltaTime / duration;
			boneAnimation.transform.localPosition = Vector3.Lerp(destPos, originalPos, t * 2 - 1);
			yield return 0;
		}
		boneAnimation.transform.localPosition = Vector3.zero;
		SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void PlayTeleportAnimation(bool playForward)	{
		StartCoroutine("Teleport", playForward);
	}
	
	/// <summary>
	/// Stretches up to 100 units, narrows and fades over 0.5 s. When playForward is false, t starts
	/// at duration and runs back to 0, so the unit reappears.
	/// </summary>
	IEnumerator Teleport(bool playForward) {
		
		Vector3 startPos = boneAnimation.transform.localPosition;
		
		
	    float t = 0f;
		float xScale = 1f;
		float yScale = 1f;
	    float duration = 0.5f;
		
		
		// Starting at duration and subtracting time replays the same curves in reverse.
		if(!playForward) {
			t = duration;
		}
	    while(playForward ? t < duration : t > 0f)
	    {
			// Lerp clamps its parameter, so each property has its own span. Width reaches 0.01 at
			// 0.25 s. Height stays 1 until 0.125 s and reaches 2 at 0.375 s. The 100-unit rise
			// ends at 0.25 s, and alpha reaches 0 at about 0.33 s.
			xScale = Mathf.Lerp(1f, 0.01f, t / duration * 2);
			yScale = Mathf.Lerp(1f, 2f, t / duration * 2 - .5f);
			
			// The stretched scale is blended in again by t / duration, so its full effect shows
			// only near the end, and z heads toward 0.
			boneAnimation.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(xScale, yScale, 0f), t/duration);
			boneAnimation.transform.localPosition = Vector3.Lerp(startPos, startPos + new Vector3(0f, 100f, 0f), t * 2 / duration);
			boneAnimation.SetMeshColor(Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t * 1.5f / duration));
			
	       	if(playForward) {
				t += Time.deltaTime;
			}
			else {
				t -= Time.deltaTime;
			}
	        yield return null;
	    }
	
	
		Debug.Log("Teleport finished");
		SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}

	
	public virtual void PlayDeathAnimation()
	{
		// Set before the clip is chosen, so walk, idle and special calls are refused from this
		// point on.
		playingDeathAnim = true;
		if(useFacing) {
			switch(facing) {
			case Facing.BackRight:
				boneAnimation.Play ("Back Death");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.FrontRight:
				boneAnimation.Play ("Front Death");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.BackLeft:
				boneAnimation.Play ("Back Death");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			case Facing.FrontLeft:
				boneAnimation.Play ("Front Death");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			}
		} else {
			boneAnimation.CrossFade("Death");
		}
		oldAnimName = "death";
	}
	
	/// <summary>
	/// Each elemental death stops and hides the unit's own rig, then hands over to a coroutine that
	/// shows a separate effect prefab in its place.
	/// </summary>
	public virtual void PlayDeathFireAnimation()
	{
		boneAnimation.enabled = false;
		boneAnimation.renderer.enabled = false;
		StartCoroutine("Burn");
	}
	
	public virtual void PlayDeathBlightAnimation()
	{
		boneAnimation.enabled = false;
		boneAnimation.renderer.enabled = false;
		StartCoroutine("Blight");
	}
	
	public virtual void PlayDeathPoisonAnimation()
	{
		boneAnimation.enabled = false;
		boneAnimation.renderer.enabled = false;
		StartCoroutine("Poison");
	}
	
	/// <summary>
	/// Setting the flag first makes Fall end with OnDeathAnimationFinished.
	/// </summary>
	public virtual void PlayDeathFallAnimation()
	{
		playingDeathAnim = true;
		StartCoroutine("Fall");
	}
	
	public virtual void PlayDeathCaptureAnimation()
	{
		boneAnimation.enabled = false;
		boneAnimation.renderer.enabled = false;
		StartCoroutine("Capture");
	}
	
	public virtual void PlayDeathIceAnimation()
	{
		boneAnimation.enabled = false;
		boneAnimation.renderer.enabled = false;
		StartCoroutine("Freeze");
	}

	/// <summary>
	/// Spawns the effect as a sibling under the same parent at this unit's local position, routes
	/// its triggers here, and waits the length of its clip before reporting the death finished.
	/// </summary>
	IEnumerator Burn() {
		
		GameObject deathFireAnim = Instantiate(deathFirePrefab) as GameObject;
		deathFireAnim.transform.parent = transform.parent;
		deathFireAnim.transform.localScale = Vector3.one;
		deathFireAnim.transform.localPosition = transform.localPosition;

		tempBoneAnimation = deathFireAnim.GetComponent<SmoothMoves.BoneAnimation>();
		tempBoneAnimation.RegisterUserTriggerDelegate(animationTrigger);		
		
		playingDeathAnim = true;
		float t = 0f;
	    // Accumulates frame time against the clip length instead of querying whether the clip is
	    // still playing.
	    while(t < deathFireAnim.animation.clip.length)
	    {
			t += Time.deltaTime;
	        yield return null;
	    }
	
		
		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Works like Burn, except no trigger delegate is registered, so only the elapsed clip length
	/// ends it.
	/// </summary>
	IEnumerator Blight() {
		
		GameObject deathBlightAnim = Instantiate(deathBlightPrefab) as GameObject;
		deathBlightAnim.transform.parent = transform.parent;
		deathBlightAnim.transform.localScale = Vector3.one;
		deathBlightAnim.transform.localPosition = transform.localPosition;

		tempBoneAnimation = deathBlightAnim.GetComponent<SmoothMoves.BoneAnimation>();
		playingDeathAnim = true;
		
		float t = 0f;
	    while(t < deathBlightAnim.animation.clip.length)
	    {
			t += Time.deltaTime;
	        yield return null;
	    }
	
		
		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator Poison() {
		
		GameObject deathPoisonAnim = Instantiate(deathPoisonPrefab) as GameObject;
		deathPoisonAnim.transform.parent = transform.parent;
		deathPoisonAnim.transform.localScale = Vector3.one;
		deathPoisonAnim.transform.localPosition = transform.localPosition;

		tempBoneAnimation = deathPoisonAnim.GetComponent<SmoothMoves.BoneAnimation>();
		tempBoneAnimation.RegisterUserTriggerDelegate(animationTrigger);		
		playingDeathAnim = true;
		
		float t = 0f;
	    while(t < deathPoisonAnim.animation.clip.length)
	    {
			t += Time.deltaTime;
	        yield return null;
	    }
	
		
		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator Capture() {
		
		GameObject deathCaptureAnim = Instantiate(deathCapturePrefab) as GameObject;
		deathCaptureAnim.transform.parent = transform.parent;
		deathCaptureAnim.transform.localScale = Vector3.one;
		deathCaptureAnim.transform.localPosition = transform.localPosition;

		tempBoneAnimation = deathCaptureAnim.GetComponent<SmoothMoves.BoneAnimation>();
		tempBoneAnimation.RegisterUserTriggerDelegate(animationTrigger);		
		playingDeathAnim = true;
		
		float t = 0f;
	    while(t < deathCaptureAnim.animation.clip.length)
	    {
			t += Time.deltaTime;
	        yield return null;
	    }
	
		
		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	
	/// <summary>
	/// Without the death flag set, Fall ends with OnAnimationFinished.
	/// </summary>
	public virtual void PlayFallAnimation()
	{
		StartCoroutine("Fall");
	}
	
	protected virtual IEnumerator Fall()
	{
		Debug.Log("iterating through fall");
		// Requires a child named Shadow, otherwise this throws.
		transform.Find("Shadow").gameObject.SetActive(false);
		boneAnimation.gameObject.layer = LayerMask.NameToLayer("Ground");
		Vector3 targetPos = boneAnimation.transform.localPosition - (new Vector3(0, 500f, 0));
		Vector3 curPos = boneAnimation.transform.localPosition;
		
		float velocity = 0f;
		// Accelerates at 400 units/s² up to 600 units/s. The cap comes after about 1.5 s and 450
		// units, and the last 50 units take roughly 0.08 s more.
		while(curPos.y > targetPos.y) {
			curPos -= new Vector3(0, Time.deltaTime * velocity, 0);
			velocity += Time.deltaTime * 400;
			if(velocity > 600) {
				velocity = 600f;
			}
			boneAnimation.transform.localPosition = curPos;
			yield return null;
		}
		// Snaps to the exact target, because the last frame usually overshoots it.
		boneAnimation.transform.localPosition = targetPos;
		
		if(playingDeathAnim) {
			SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
		}
		else {
			SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// There is no landing motion; completion is reported at once so waiting callers continue.
	/// </summary>
	public virtual void PlayLandAnimation()
	{
		SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator Freeze() {
		
		// The ice death follows the same sequence as Burn, using the ice prefab.
		GameObject deathIceAnim = Instantiate(deathIcePrefab) as GameObject;
		deathIceAnim.transform.parent = transform.parent;
		deathIceAnim.transform.localScale = Vector3.one;
		deathIceAnim.transform.localPosition = transform.localPosition;

		tempBoneAnimation = deathIceAnim.GetComponent<SmoothMoves.BoneAnimation>();
		tempBoneAnimation.RegisterUserTriggerDelegate(animationTrigger);		
		playingDeathAnim = true;
		
		float t = 0f;
	    while(t < deathIceAnim.animation.clip.length)
	    {
			t += Time.deltaTime;
	        yield return null;
	    }
	
		
		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	
	/// <summary>
	/// Turns the end-of-clip trigger tags into the two completion messages; other tags are ignored.
	/// </summary>
	public virtual void animationTrigger(SmoothMoves.UserTriggerEvent triggerEvent) {
		//sometimes with deaths, animation triggers are fired after object is destroyed
		if(this == null || gameObject == null) {
			return;
		}
		switch(triggerEvent.tag) {
		case "AttackEnd":
		case "SpecialEnd":
		case "TeleportEnd":
			SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
			break;
		case "DeathEnd":		
			SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
			break;
		default:
			break;
		}
	}
	
}
