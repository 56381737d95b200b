/*
 * A plain record for one data-log entry. Both constructors fill the display fields and start the
 * entry as undiscovered. They differ in parameter order, and only the second sets animated; the
 * first leaves it false.
 */
using UnityEngine;

public class DataLogEntry
{
	/// <summary>
	/// The status decides how DataLogIconPrefabManager.SetIcon tints and highlights the entry's
	/// slot.
	/// </summary>
	public enum DataEntryStatus {
		undiscovered, 
		newlyDiscovered,
		discovered
	};
	
	public string refID;
	public string spriteName;
	public string name;
	public string description;
	public int rating;
	public DataEntryStatus status;
	public int kills;
	[HideInInspector]
	public bool animated;
	[HideInInspector]
	public GameObject entryPrefab;
	
	public DataLogEntry(string newRefID, string newName, string newDescription, string newSpriteName, int newRating)
	{
		refID = newRefID;
		name = newName;
		description = newDescription;
		spriteName = newSpriteName;
		rating = newRating;
		status = DataLogEntry.DataEntryStatus.undiscovered;
	}
	
	/// <summary>
	/// Note the parameter order: rating comes before the sprite name here, unlike the other
	/// constructor.
	/// </summary>
	public DataLogEntry(string newRefID, string newName, string newDescription, int newRating, bool isAnimated, string newSpriteName)
	{
		refID = newRefID;
		name = newName;
		description = newDescription;
		spriteName = newSpriteName;
		rating = newRating;
		animated = isAnimated;
		status = DataLogEntry.DataEntryStatus.undiscovered;
	}
}
