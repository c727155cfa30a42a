// Stand-in for the iPhone native plug-in bridge (AdMob banner and the in-app purchase medal shop).
// The native plug-in itself is not rebuilt here: nothing is shown and nothing is ever sold.
// Calls are recorded and logged (Debug.Log) so they can be observed; a test may queue a purchase with SetPurchaseForTest.

/// <summary>
/// iPhone native bridge stand-in, global namespace like the game's callers expect.
/// </summary>
public static class iPhone
{
	private static bool hasPendingPurchase;
	private static int pendingPurchase;

	/// <summary>Unit id passed to the last Admob call, or null.</summary>
	public static string LastAdmobUnitId { get; private set; }

	/// <summary>True once MedalShop has been called.</summary>
	public static bool MedalShopOpened { get; private set; }

	/// <summary>Arguments of the last MedalShop call.</summary>
	public static bool LastMedalShopEnglish { get; private set; }
	public static string[] LastMedalShopProductIds { get; private set; }

	/// <summary>Shows an AdMob banner on device; here it only records the unit id.</summary>
	public static void Admob(string unitId)
	{
		LastAdmobUnitId = unitId;
		UnityEngine.Debug.Log("iPhone.Admob " + unitId);
	}

	/// <summary>Opens the medal shop on device; here it only remembers that it was opened.</summary>
	public static void MedalShop(bool english, string[] productIds)
	{
		MedalShopOpened = true;
		LastMedalShopEnglish = english;
		LastMedalShopProductIds = productIds;
		UnityEngine.Debug.Log("iPhone.MedalShop opened");
	}

	/// <summary>
	/// 0 while open (never here), &gt;0 medals bought, &lt;0 closed with nothing bought.
	/// Answers -1 at once unless SetPurchaseForTest queued a count, which is returned once.
	/// </summary>
	public static int MedalShopIsEnd()
	{
		if (hasPendingPurchase)
		{
			hasPendingPurchase = false;
			return pendingPurchase;
		}
		UnityEngine.Debug.Log("iPhone.MedalShopIsEnd -1 (closed, nothing bought)");
		return -1;
	}

	/// <summary>Test hook: the next MedalShopIsEnd() returns medals once.</summary>
	public static void SetPurchaseForTest(int medals)
	{
		hasPendingPurchase = true;
		pendingPurchase = medals;
	}
}
