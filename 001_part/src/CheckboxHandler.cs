/*
 * Toggles a checkmark sprite on each click, or sets it directly through SetCheckbox.
 */
using UnityEngine;

public class CheckboxHandler : MonoBehaviour {
	public UISprite checkmark;
	
	void OnClick() {
		checkmark.enabled = !checkmark.enabled;
	}	
	
	public void SetCheckbox(bool isChecked) {
		checkmark.enabled = isChecked;
	}
}
