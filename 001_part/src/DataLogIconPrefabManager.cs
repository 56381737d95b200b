/*
 * Drives the visuals of one data-log slot. SetIcon chooses the background sprite and glow from the
 * entry status, tints the sprite black while undiscovered and white otherwise, then applies the
 * selected layout. The NGUI overload sets up NGUIIcon and then reuses the first overload with an
 * empty sprite name, so only background, glow and layout are applied there. A click reports the
 * stored refID to the DataLogUI-tagged object, asks it to reset icons, then marks this slot
 * selected.
 */
using UnityEngine;

public class DataLogIconPrefabManager : MonoBehaviour
{
	public tk2dSprite sprite;
	public GameObject iconObject;
	public UISprite bgSprite;
	public GameObject bgObject;
	public GameObject arrow;
	private string refID;
	public UISprite NGUIIcon;
	
	public GameObject newEntryGlowPrefab;

	public void SetIcon (DataLogEntry.DataEntryStatus status, ItemType itemType, string newSprite, bool selected, string refid)
	{
		this.refID = refid;
		switch(status)
		{
			case DataLogEntry.DataEntryStatus.undiscovered:
				if (selected)
				{
					bgSprite.spriteName = "DatalogSlotBgON";
				} else {
					bgSprite.spriteName = "DatalogSlotBgOFF";
				}

				newEntryGlowPrefab.SetActive (false);
				break;
		
			// Newly discovered entries always get the "new" background, whatever the selected
			// argument says.
			case DataLogEntry.DataEntryStatus.newlyDiscovered:
				bgSprite.spriteName = "DatalogSlotBgNew";
				iconObject.SetActive(true);
				newEntryGlowPrefab.SetActive (true);
				break;
		
			case DataLogEntry.DataEntryStatus.discovered:
				if (selected)
				{
					bgSprite.spriteName = "DatalogSlotBgON";
				} else {
					bgSprite.spriteName = "DatalogSlotBgOFF";
				}
				iconObject.SetActive(true);
				
				newEntryGlowPrefab.SetActive (false);
				break;
		}
		// An empty sprite name hides the sprite instead of setting it, which the NGUI overload
		// relies on.
		if (newSprite == string.Empty)
		{
			sprite.gameObject.SetActive(false);
		} 
		else
		{
			sprite.SetSprite(newSprite);
			if (status == DataLogEntry.DataEntryStatus.undiscovered)
			{
				sprite.color = Color.black;
			} 
			else
			{
				sprite.color = Color.white;
			}
		}
		Selected(selected);
	}

	public void SetIcon (DataLogEntry.DataEntryStatus status, ItemType itemType, string spriteName, bool selected, string refid,
	                     bool isNGUIIcon)
	{
		this.refID = refid;

		NGUIIcon.spriteName = spriteName;

		NGUIIcon.MakePixelPerfect ();
		// The icon is shown at half its pixel-perfect size.
		NGUIIcon.transform.localScale *= 0.5f;
		NGUIIcon.gameObject.SetActive (true);

		switch(status)
		{
		case DataLogEntry.DataEntryStatus.undiscovered:
			NGUIIcon.gameObject.SetActive (true);
			NGUIIcon.color = Color.black;
			break;
			
		case DataLogEntry.DataEntryStatus.newlyDiscovered:
			NGUIIcon.gameObject.SetActive (true);
			NGUIIcon.color = Color.white;
			break;
			
		case DataLogEntry.DataEntryStatus.discovered:
			NGUIIcon.gameObject.SetActive (true);
			NGUIIcon.color = Color.white;
			break;
		}

		// Without this call nothing from the outside world is visible.
		SetIcon(status, itemType, string.Empty, selected, refid);

		//.. and after wash the sprite can be deactivate.
		sprite.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Selection shows the arrow and shifts the icon and background right by 12 units, and the NGUI
	/// icon by 24; deselection returns them all to the origin.
	/// </summary>
	private void Selected (bool isSelected)
	{
		if(isSelected)
		{
			arrow.SetActive(true);
			iconObject.transform.localPosition = new Vector3(12f, 0f, -5f);
			NGUIIcon.gameObject.transform.localPosition = new Vector3(24f, 0f, -5f);
			bgObject.transform.localPosition = new Vector3(12f, 0f, 0f);
		}
		else
		{
			arrow.SetActive(false);
			iconObject.transform.localPosition = new Vector3(0f, 0f, -5f);
			NGUIIcon.gameObject.transform.localPosition = new Vector3(0f, 0f, -5f);
			bgObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}
	
	public void IconClicked ()
	{
		// SendMessage runs the receivers immediately, so Selected(true) runs after ResetIcons and
		// this slot's selected layout is applied last.
		GameObject.FindGameObjectWithTag("DataLogUI").SendMessage("IconClicked", refID, SendMessageOptions.DontRequireReceiver);
		GameObject.FindGameObjectWithTag("DataLogUI").SendMessage("ResetIcons", SendMessageOptions.DontRequireReceiver);
		Selected(true);
	}
}
