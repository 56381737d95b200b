/*
 * Base behaviour for a lingering effect that sits on a map tile and affects whatever stands on it.
 * OnEnter applies the effect list and sends each buff through an "AddBuff" message, then marks the
 * effect as entered. OnStay reapplies them only while that mark is clear, and Tick clears it each
 * turn, so an occupant is hit at most once per turn. Tick also counts down, fades the sprite, and
 * asks GroundEffectManager to remove the effect at zero. BlastOutward animates the spawn from the
 * manager-set start location to the tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GroundEffect : MonoBehaviour {

	public List<Effect> effects;

	public List<BuffData> buffs;

	public GameObject source;

	public int maxDuration;

	[MovementMask]
	public MovementMode movementMask;

	public int currentTurnsLeft;

	[HideInInspector] public Vector3 startLocation;
	[HideInInspector] public Vector3 endLocation;

	/// <summary>
	/// Reset by every Tick; it stops OnStay from applying effects again in the turn the target
	/// entered.
	/// </summary>
	protected bool hasBeenEntered = false;

	protected GameObject stayingObject;

	public bool isProcessingTick = false;

	public string soundName;

	bool isBlasting;

	// Use this for initialization
	void Start () {
		currentTurnsLeft = maxDuration;
	}

	public virtual void OnEnter(GameObject target) {
		foreach (var effect in effects) {
			effect.OnEffectApplied(target, null);
		}

		foreach (var buff in buffs) {
			target.SendMessage("AddBuff", new BuffInstance(buff, target, source), SendMessageOptions.DontRequireReceiver);
		}

		hasBeenEntered = true;

		stayingObject = target;

		AudioManager.TriggerEvent (soundName, gameObject);
	}
																							
	public virtual void OnStay(GameObject target) {
		if (stayingObject != target) {
			stayingObject = target;
		}

		// An occupant that stays put is affected again on its first OnStay after each Tick.
		if (!hasBeenEntered) {
			foreach (var effect in effects) {
				effect.OnEffectApplied(stayingObject, source);
			}

			foreach (var buff in buffs) {
				stayingObject.SendMessage("AddBuff", new BuffInstance(buff, target, source), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
																							
	public virtual void OnExit(GameObject target) {
		stayingObject = null;
	}

	public virtual void Tick() {
		isProcessingTick = true;
		hasBeenEntered = false;

		currentTurnsLeft--;

		if (currentTurnsLeft <= 0) {
			isProcessingTick = false;
			GameObject.FindGameObjectWithTag("Map").GetComponent<GroundEffectManager>().DestroyGroundEffect(this);
		}

		// Alpha runs from 1 down to 0.25. Example: maxDuration 4 and 2 turns left gives 0.5, so
		// alpha is 0.25 + 0.375 = 0.625.
		float normalizedAlpha = (float)currentTurnsLeft / (float)maxDuration;

		tk2dSprite sprite = GetComponent<tk2dSprite> ();
		if (sprite != null) {
			sprite.color = new Color (1, 1, 1, 0.25f + normalizedAlpha * 0.75f);
		}

		isProcessingTick = false;
	}
	
	public virtual void Extinguish() {
		GameObject.FindGameObjectWithTag("Map").GetComponent<GroundEffectManager>().DestroyGroundEffect(this);
	}

	public void BlastOutward() {
		if (isBlasting == true) {
			return;
		}

		StartCoroutine ("blast");
	}

	public IEnumerator blast() {
	
		float t = 0;
		float speed = 0.3f;

		while(t < 1) {
			// Speed grows from 0.1 to 0.8 as t rises, and t advances by deltaTime / speed, so the
			// motion starts fast and slows near the end. For instance, a 0.016 s frame at t = 0
			// adds 0.16.
			speed = Mathf.Lerp (0.1f, 0.8f, t);

			t += Time.deltaTime / speed;
			transform.position = Vector3.Lerp (startLocation, endLocation, t);
			transform.localScale = Vector3.Lerp (new Vector3 (0.1f, 0.1f, 0.1f), new Vector3 (1, 1, 1), t);

			yield return null;
		}

		// The loop's last step can overshoot t = 1; Lerp clamps, and this also pins the final
		// scale at exactly 1.
		transform.localScale = new Vector3 (1, 1, 1);
	}


}
