/*
 * HoverButtonData derives every string from the action's enum name: for Drop, refID is
 * "hoverbutton_Drop", name and functionName are "Drop", and spriteName is "ItemHover_Drop". The
 * manager is a ScriptableObject whose constructor seeds one entry for each of nine actions, and
 * HoverButton searches these entries by actionType.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HoverButtonData
{
	public ButtonActionType actionType;
	public string refID;
	public string name;
	public string functionName;
	public string spriteName;
	/// <summary>
	/// The constructor leaves this false, so seeded entries stay clickable even when the item is
	/// unusable.
	/// </summary>
	public bool onlyAllowIfUsable;
	
	public HoverButtonData(ButtonActionType actionType)
	{
		string s = actionType.ToString();
		this.actionType = actionType;
		refID = "hoverbutton_"+s;
		name = s;
		functionName = s;
		spriteName = "ItemHover_"+s;
	}
}

public class HoverButtonDataManager : ScriptableObject {

	public List<HoverButtonData> buttonDataList;
	
	public HoverButtonDataManager()
	{
		List<HoverButtonData> list = new List<HoverButtonData>();
		
		list.Add(new HoverButtonData(ButtonActionType.Use));
		list.Add(new HoverButtonData(ButtonActionType.Wield));
		list.Add(new HoverButtonData(ButtonActionType.Wear));
		list.Add(new HoverButtonData(ButtonActionType.Remove));
		list.Add(new HoverButtonData(ButtonActionType.Drop));
		list.Add(new HoverButtonData(ButtonActionType.Throw));
		list.Add(new HoverButtonData(ButtonActionType.Take));
		list.Add(new HoverButtonData(ButtonActionType.PutBack));
		list.Add(new HoverButtonData(ButtonActionType.Recycle));
		
		buttonDataList = list;
	}
}
