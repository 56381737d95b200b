using UnityEngine;

/// <summary>
/// The real-money shop's panel on the UI root: it stays active to receive ShowIAPWindow and opens
/// the window, whose IAPShopHandler lists the offers the first time it is shown.
/// </summary>
public class IAPShopPanel : MonoBehaviour
{
	public GameObject window;

	/// <summary>
	/// Sent by the UI root's ShowIAPShop with the name of what opened the shop.
	/// </summary>
	public void ShowIAPWindow(string source)
	{
		window.SetActive(true);
	}
}
