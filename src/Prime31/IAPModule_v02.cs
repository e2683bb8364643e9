/*
 * Wraps the Google Play billing plugin behind static calls and event handlers. The static
 * constructor attaches handlers to GoogleIABManager's billing, inventory, purchase and consume
 * events, starts billing through init, then sets is_awaken. It runs before the first use of any
 * member, so a read of is_awaken by PurchaseDataCollector is itself what starts billing, and that
 * read already sees true. Inventory replies go to the handler stored by RequestProductData and
 * restore owned purchases. New and restored purchases are reported to PurchaseMonitor and
 * forwarded to the game server.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameCore.UI;

namespace Prime31
{
    public static class IAPModule_v02
    {
        /// <summary>
        /// Replaced as a whole by each successful inventory query.
        /// </summary>
        public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

        /// <summary>
        /// Holds only the last handler passed to RequestProductData; a handler from an earlier
        /// pending request is overwritten.
        /// </summary>
        private static Action<List<IAPProduct>> _productListReceivedAction;
        private static Action<bool, string> _purchaseCompletionAction;
        private static Action<string> _purchaseRestorationAction;
        private static string public_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        public static List<string> product_sku_buffer;
        public static bool is_awaken = false;
        public static bool is_billing_supported = false;
        private static List<GooglePurchase> sku_data_cache = null;

        static IAPModule_v02()
		{
			GoogleIABManager.billingNotSupportedEvent += (error) =>
			{
			    UILogList.Log(string.Format("billing Not Supported Event = error = {0}", error), UILogList.Tag.Purchase, true);
                Debug.Log("billingNotSupportedEvent, error = " + error);
			};
			
			GoogleIABManager.billingSupportedEvent += () =>
			{
                UILogList.Log("billing Supported Event !!!", UILogList.Tag.Purchase, true);
				Debug.Log("billingSupportedEvent");
			    // This flag gates PurchaseDataCollector.IsPaymentAvailable; it stays false if the
			    // billing check fails or has not answered yet.
			    is_billing_supported = true;
			};
			
			GoogleIABManager.queryInventorySucceededEvent += (purchases, skus) =>
			{
                UILogList.Log("query Inventory Succeeded Event", UILogList.Tag.Purchase, true);
				Debug.Log("queryInventorySucceededEvent");
                androidPurchasedItems = purchases;
				
				if (_productListReceivedAction != null)
				{
					// With no stored handler, or with an empty sku list, nothing is delivered and
					// the requester's callback is not called for this query.
					if (skus != null && skus.Count > 0) 
					{
						//everyone likes IAPProducts so map it over the GoogleSkuInfos
						List<IAPProduct> products = new List<IAPProduct>();
						foreach (var sku in skus)
							products.Add(new IAPProduct(sku));
						
						_productListReceivedAction(products);
					}
				}

                UILogList.Log("purchaseList count = " + purchases.Count, UILogList.Tag.Purchase, true);
				Debug.Log("purchaseList.count = " + purchases.Count);
				foreach (var purchase in purchases)
				{
                    UILogList.Log("RESTORE PURCHASES !", UILogList.Tag.Purchase, true);
                    // Owned purchases are sent to the server again with restore set, through the
                    // same path as a new purchase.
                    PurchaseMonitor.PurchaseRestore(purchase);
                    ProcessGooglePurchase(purchase, true);
                    break;
				}
                PurchaseMonitor.queryInventorySucceededEvent(purchases, skus);
                UILogList.Log("query Inventory Succeeded Event Finished", UILogList.Tag.Purchase, true);
			};
			
			GoogleIABManager.queryInventoryFailedEvent += (error) =>
			{
                UILogList.Log("query Inventory Failed Event = error = " + error, UILogList.Tag.Purchase, true);
				Debug.Log("queryInventoryFailedEvent, error = " + error);
                PurchaseMonitor.queryInventoryFailedEvent(error);
			};

			GoogleIABManager.purchaseSucceededEvent += (purchase) =>
			{
                UILogList.Log("purchase Succeeded Event", UILogList.Tag.Purchase, true);
				Debug.Log("purchaseSucceededEvent");
                PurchaseMonitor.PurchaseCompleteEvent(purchase);
                var purchase_key = string.Format("{0}_purchase", "Player.id");
                var _count = PlayerPrefs.GetInt(purchase_key, 0);
                // Counts completed purchases on this device in PlayerPrefs.
                PlayerPrefs.SetInt(purchase_key, _count + 1);
                ProcessGooglePurchase(purchase, false);
			};
			
			GoogleIABManager.purchaseFailedEvent += (error, response) =>
			{
                UILogList.Log("purchaseFailedEvent, error = " + error + ", int_param = " + response, UILogList.Tag.Purchase, true);
				Debug.Log("purchaseFailedEvent, error = " + error + ", int_param = " + response);
                PurchaseMonitor.PurchaseFailedEvent(error, response);
			};
			
			GoogleIABManager.consumePurchaseSucceededEvent += (purchase) =>
			{
                UILogList.Log("consumePurchaseSucceededEvent", UILogList.Tag.Purchase, true);
				Debug.Log("consumePurchaseSucceededEvent");
                PurchaseMonitor.PurchaseConsumeSucceededEvent(purchase);
			};
			
			GoogleIABManager.consumePurchaseFailedEvent += (error) =>
			{
                UILogList.Log("consumePurchaseFailedEvent, error = " + error, UILogList.Tag.Purchase, true);
				Debug.Log("consumePurchaseFailedEvent, error = " + error);
                PurchaseMonitor.PurchaseConsumeFailedEvent(error);
			};
            // Handlers are attached before init, so events raised once billing starts find them in
            // place.
            init();
            is_awaken = true;
        }

        public static void init()
        {
            GoogleIAB.init(public_key);

            // don't automatically send signatures to our server for verification
            GoogleIAB.setAutoVerifySignatures(false);
        }
		

		public static void RequestProductData(string[] product_ids, Action<List<IAPProduct>> completionHandler )
		{
            IAPModule_v02._productListReceivedAction = completionHandler;
            // Keeps a copy of the requested ids in a public list.
            product_sku_buffer = new List<string>(product_ids);
            GoogleIAB.queryInventory( product_ids );
        }


        public static void PurchaseProduct(string sku, string payload)
        {
            // Records the start with PurchaseMonitor before handing the sku and payload to the
            // store.
            PurchaseMonitor.PurchaseStart(sku);
			GoogleIAB.purchaseProduct(sku, payload);
		}

        public static void ProcessGooglePurchase(GooglePurchase purchase, bool restore)
        {
            PurchaseMonitor.PurchaseProcessStart(purchase);
            // Sends the store's raw receipt JSON and signature, which init tells the plugin not to
            // verify, along with the product id and the restore flag.
            GameCore.Net.GoldBuyRequest.SendBuy(purchase.originalJson, purchase.signature, purchase.productId, restore);
        }
	}
}
