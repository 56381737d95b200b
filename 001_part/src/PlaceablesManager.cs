using System.Collections.Generic;

/// <summary>
/// Keeps the placeable togglers of the scene so rewards can switch hub features on by refID.
/// Togglers register themselves in Awake; destroyed ones are dropped on the next update.
/// </summary>
public static class PlaceablesManager
{
	public static List<PlaceableToggler> Placeables = new List<PlaceableToggler>();

	/// <summary>
	/// Makes every toggler with this refID available.
	/// </summary>
	public static void UpdatePlaceable(string refID)
	{
		Placeables.RemoveAll(placeable => placeable == null);

		foreach(PlaceableToggler placeable in Placeables)
		{
			if(placeable.refID == refID)
			{
				placeable.SetState(true);
			}
		}
	}
}
