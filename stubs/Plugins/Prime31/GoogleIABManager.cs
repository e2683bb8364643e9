// Stand-in for Prime31 Google In-App Billing: GoogleIABManager, the events the store answers with.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// The store's answers. GoogleIAB raises only the failure events; the success events are raised
	/// by nothing in the program, only by a test calling the ForTest methods.
	/// </summary>
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
#pragma warning disable 0067 // no store here ever reports that billing is unsupported
		public static event Action<string> billingNotSupportedEvent;
#pragma warning restore 0067
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseQueryInventoryFailed(string error)
		{
			if (queryInventoryFailedEvent != null)
				queryInventoryFailedEvent(error);
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(error, response);
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			if (consumePurchaseFailedEvent != null)
				consumePurchaseFailedEvent(error);
		}

		/// <summary>For tests only: the store reports billing as supported.</summary>
		public static void RaiseBillingSupportedForTest()
		{
			if (billingSupportedEvent != null)
				billingSupportedEvent();
		}

		/// <summary>For tests only: the store reports the inventory.</summary>
		public static void RaiseQueryInventorySucceededForTest(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(purchases, skus);
		}

		/// <summary>For tests only: the store reports a paid purchase.</summary>
		public static void RaisePurchaseSucceededForTest(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(purchase);
		}

		/// <summary>For tests only: the store reports a consumed purchase.</summary>
		public static void RaiseConsumePurchaseSucceededForTest(GooglePurchase purchase)
		{
			if (consumePurchaseSucceededEvent != null)
				consumePurchaseSucceededEvent(purchase);
		}
	}
}
