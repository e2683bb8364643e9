using System.Collections.Generic;
using Prime31;

namespace GameCore.UI
{
	/// <summary>
	/// Follows a purchase from the store's events to the server's answer: every step is written to
	/// UILogList under the Purchase tag.
	/// </summary>
	public static class PurchaseMonitor
	{
		public static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Write("inventory: " + Count(purchases) + " purchases, " + Count(skus) + " products");
		}

		public static void queryInventoryFailedEvent(string error)
		{
			Write("inventory failed: " + error);
		}

		public static void PurchaseStart(string sku)
		{
			Write("purchase started: " + sku);
		}

		public static void PurchaseCompleteEvent(GooglePurchase purchase)
		{
			Write("purchase paid: " + purchase.productId);
		}

		public static void PurchaseFailedEvent(string error, int response)
		{
			Write("purchase failed: " + error + " (" + response + ")");
		}

		public static void PurchaseRestore(GooglePurchase purchase)
		{
			Write("purchase restored: " + purchase.productId);
		}

		public static void PurchaseProcessStart(GooglePurchase purchase)
		{
			Write("purchase sent to the server: " + purchase.productId);
		}

		public static void PurchaseConsumeSucceededEvent(GooglePurchase purchase)
		{
			Write("purchase consumed: " + purchase.productId);
		}

		public static void PurchaseConsumeFailedEvent(string error)
		{
			Write("consume failed: " + error);
		}

		public static void PurchaseFinish(string productId)
		{
			Write("purchase finished: " + productId);
		}

		/// <summary>
		/// fatal marks an error after which the purchase is dropped (the product is consumed unpaid).
		/// </summary>
		public static void PurchaseSendError(string productId, string error, bool fatal = false)
		{
			Write((fatal ? "purchase dropped: " : "purchase not confirmed: ") + productId + ": " + error);
		}

		static void Write(string text)
		{
			UILogList.Log("PurchaseMonitor: " + text, UILogList.Tag.Purchase, true);
		}

		static int Count<T>(List<T> list)
		{
			return list == null ? 0 : list.Count;
		}
	}
}
