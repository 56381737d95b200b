/*
 * Runs a carousel that slides clones across a fixed row of spot markers, and the clone at spot 4
 * counts as selected. Clicks and drags on clones arrive through SendMessage and become a signed
 * step count. MoveCarousel then moves every clone one spot per step, and isMoving blocks new
 * requests until it ends. offset is the spot of clones[0]; it changes only after all steps finish,
 * just after the panel handler is told to refresh the current clone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseCarouselHandler : MonoBehaviour {
	
	protected List<BaseClone> clones = new List<BaseClone>();
	
	public BaseClonePanelHandler clonePanelHandler;

	public float duration = 10f;
	
	public List<CloneTweenData> spots = new List<CloneTweenData>();
	
	public List<GameObject> clonePrefabs = new List<GameObject>();
	
	public int offset;
	
	public BaseClone startClone;
	
	public bool isMoving = false;
	private bool sectionFinished;
	
	public BaseClone CurrentClone {
		// Null when no clone sits at spot 4.
		get { return clones.Find(clone => clone.index == 4); }
	}
	
	public int GetClonePositionInList(BaseClone clone) {
		if(clones.Contains(clone)) {
			return clones.IndexOf(clone);
		} else {
			return 0;
		}
	}
	
	public int GetCloneCount() {
		return clones.Count;
	}
	
	public virtual void InitializeClones() {}
	
	private void MoveLeft() {
		
		if(isMoving) return;
		
		// A left move shifts each clone up one spot; with 9 spots and 5 clones, offset 3 passes
		// (3+5<9), but offset 4 would push the last clone past spot 8.
		if(offset + clones.Count < spots.Count) {
			StartCoroutine("MoveCarousel", 1);
		}
	}
	
	private void MoveRight() {
		
		if(isMoving) return;
		
		// A right move is allowed only while clones[0] stays at spot 0 or above and the last clone
		// at spot 4 or above, so a clone stays selected.
		if(offset - 1 >= 0 && offset - 1 + clones.Count - 1 >= 4) {
			StartCoroutine("MoveCarousel", -1);
		}
	}
	
	public void MoveCarouselToIndex(int index) {
		
		if(isMoving) return;
		
		// With spot 4 current, clicking a clone at spot 6 gives -2: two right steps that bring
		// that clone to spot 4.
		int amount = CurrentClone.index - index;
		
		StartCoroutine("MoveCarousel", amount);
	}
	
	public void MoveCarouselToCloneIndex(int cloneIndex) {
		
		if(isMoving) return;
		
		int index = clones[cloneIndex].index;
		
		int amount = CurrentClone.index-index;
		
		StartCoroutine("MoveCarousel", amount);
	}
	
	private void MoveCarouselByDelta(float xDelta) {
		
		if(isMoving) return;
		
		if(xDelta < 0f) {
			MoveRight();
		} else if(xDelta > 0f) {
			MoveLeft();
		}
	}
	
	
	/// <summary>
	/// The coroutine for moving the carousel.
	/// </summary>
	/// <param name="amount">The amount to move by. Postive is left, negative is right.</param>
	/// <returns></returns>
	private IEnumerator MoveCarousel(int amount) {
		
		for(int i = 0; i < clonePanelHandler.selectionLines.Count; i++) {
			TweenAlpha tweenAlpha = clonePanelHandler.selectionLines[i].GetComponent<TweenAlpha>();
			tweenAlpha.Reset();
			tweenAlpha.Play(true);
		}
		
		Debug.LogWarning("Move amount: " + amount);
		this.isMoving = true;
		
		int baseUnit = (amount > 0) ? 1 : -1;
		
		// Each step lasts duration/|amount| seconds; amount -2 with duration 10 gives two 5-second
		// steps, and clone 0 at offset 3 goes from spot 3 to 2, then from 2 to 1.
		for(int i = 1; i <= Mathf.Abs(amount); i++) {
			
			for(int j = 0; j < this.clones.Count; j++) {
				
				this.clones[j].StopAllCoroutines();
				this.clones[j].isLerping = false;
				
				// A clone whose start or end spot for this step falls outside spots is left where
				// it is.
				if(j + offset + baseUnit*i < spots.Count && j + offset + baseUnit*i >= 0 && j + offset + baseUnit*i - baseUnit < spots.Count && j + offset + baseUnit*i - baseUnit >= 0) {
					StartCoroutine(clones[j].LerpToTarget( spots[j + offset + baseUnit*i - baseUnit], spots[j + offset + baseUnit*i], this.duration/Mathf.Abs(amount), j + offset + baseUnit*i ));
				}
				
			}
			
			// Started before the wait loop because it clears sectionFinished before its first
			// yield, so the loop waits for this step rather than reading the previous step's flag.
			StartCoroutine("WaitTillMoveSectionFinish", amount);
			
			while(!sectionFinished) {
				yield return null;
			}
		}
		
		this.clonePanelHandler.UpdateCurrentClone();
		
		this.offset += amount;
		
		this.isMoving = false;
	}
	
		
	private IEnumerator WaitTillMoveSectionFinish(int amount) {
		
		this.sectionFinished = false;
		
		yield return new WaitForSeconds(this.duration/Mathf.Abs(amount));
		
		this.sectionFinished = true;
	}
		
		
		
	private IEnumerator WaitTillMoveFinish() {
		
		isMoving = true;
		
		yield return new WaitForSeconds(duration);
		
		isMoving = false;
		
	}
		
	public virtual void UpdateCloneState(string refID) {
		
		BaseClone clone = clones.Find(c => c.data.refID == refID);
		
		if(clone) {
			clone.state = CloneState.Available;
		}
	}
}
