using UnityEngine;

/// <summary>
/// The gift window: shows the gifted item's name and picture, and closes on OK.
/// </summary>
public class GiftItemPanelManager : MonoBehaviour
{
	public UILabel itemNameLabel;
	public tk2dSprite itemSprite;

	public void SetInfo(GiftInfo giftInfo, string spriteName)
	{
		itemNameLabel.text = Localization.instance.Get(giftInfo.giftedItemRefID + "_name");
		itemSprite.SetSprite(spriteName);
	}

	private void OnOkClick()
	{
		gameObject.SetActive(false);
	}
}
