// Stand-in for Prime31 Google In-App Billing: GoogleIABManager, the events the store answers with.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// The store's answers. GoogleIAB raises only the failure events: no store here ever reports
	/// whether billing is supported, an inventory, a purchase or a consumption.
	/// </summary>
	public class GoogleIABManager : MonoBehaviour
	{
#pragma warning disable 0067 // events the code listens to that nothing here raises
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
#pragma warning restore 0067
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, int> purchaseFailedEvent;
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
	}
}
