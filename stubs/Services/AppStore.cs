// Stand-in for the app store that real-money purchases go through: AppStore, which records each request and charges nothing.
using System.Collections.Generic;

/// <summary>
/// The store a real-money purchase asks. No payment can happen here: a purchase is unpaid
/// (false) unless a test has called SetPaidForTest(true).
/// </summary>
public static class AppStore
{
	private static bool paidForTest;

	/// <summary>Every product id asked for, in order.</summary>
	public static readonly List<string> PurchaseRequests = new List<string>();

	public static void SetPaidForTest(bool paid)
	{
		paidForTest = paid;
	}

	/// <summary>
	/// Asks the store for the product; true when it was paid.
	/// </summary>
	public static bool Purchase(string productId)
	{
		PurchaseRequests.Add(productId);
		return paidForTest;
	}
}
