// Stand-in for Prime31 Google In-App Billing: no store is reached, so every request answers unpaid.
namespace Prime31
{
	/// <summary>
	/// Calls to the store. There is no store: the inventory query and purchases fail at once through
	/// GoogleIABManager's events, and nothing is ever bought or consumed.
	/// </summary>
	public static class GoogleIAB
	{
		/// <summary>Google's response code for "billing unavailable".</summary>
		public const int billingUnavailable = 3;

		public static void init(string publicKey)
		{
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.RaiseQueryInventoryFailed("Billing unavailable: no store in this build");
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			GoogleIABManager.RaisePurchaseFailed("Billing unavailable: " + sku + " was not bought", billingUnavailable);
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("Billing unavailable: " + sku + " is not owned");
		}
	}
}
