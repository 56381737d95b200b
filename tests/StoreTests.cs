/*
 * Checks the real-money shop with the test store set to refuse payment: a purchase request reaches
 * the store, but no permanent item is recorded and the offer is not marked as bought.
 */
using UnityEngine;
using Xunit;

/// <summary>The real-money shop's own rule: a purchase the store did not take payment for grants nothing.</summary>
public class StoreTests
{
	[Fact]
	public void UnpaidPurchaseIsAskedOfTheStoreAndGrantsNothing()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		AppStore.SetPaidForTest(false);
		// The purchased list is static, so it is cleared first; otherwise items from earlier tests
		// would remain in it.
		IAPShopHandler.purchasedPermanentItems.Clear();
		IAPItemData offer = ScriptableObject.CreateInstance<IAPItemData>();
		offer.refID = "starterpack";
		offer.type = IAPItemType.StarterPack;
		offer.crystalAmount = 100;
		GameObject shopObject = new GameObject("IAPShop");
		// The object is made inactive before the component is added, so Unity does not wake the
		// shop until the offer has been placed in its list.
		shopObject.SetActive(false);
		IAPShopHandler shop = shopObject.AddComponent<IAPShopHandler>();
		shop.items.Add(offer);

		shop.BuyItem("starterpack");

		Assert.Contains("starterpack", AppStore.PurchaseRequests);
		Assert.Empty(IAPShopHandler.purchasedPermanentItems);
		Assert.False(offer.alreadyPurchased);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
