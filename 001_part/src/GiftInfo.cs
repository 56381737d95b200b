using System.Collections.Generic;

/// <summary>
/// A gift offered to every player through the global variables: the refID of the item given. An
/// empty refID means there is no gift.
/// </summary>
public class GiftInfo
{
	public string giftedItemRefID = string.Empty;

	/// <summary>
	/// Reads the game's brace text, e.g. "{giftedItemRefID : Sword01}".
	/// </summary>
	public static GiftInfo DeserializeFromString(string serializedGift)
	{
		Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedGift);
		GiftInfo giftInfo = new GiftInfo();
		giftInfo.giftedItemRefID = elements["giftedItemRefID"];
		return giftInfo;
	}
}
