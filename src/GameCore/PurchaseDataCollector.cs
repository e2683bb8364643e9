/*
 * Fetches the shop catalogue from the game server, then asks the store for prices and keeps them
 * per product id. Update polls CollectData while the price table is empty. The server reply goes
 * to ProcessRequest, which fills the shop UI list and calls RequestProductData with
 * DrawPurchaseList as the callback, and DrawPurchaseList writes prices into existing entries. The
 * static methods reach the single instance set in Awake. GetData falls back to prices saved by
 * PurchaseDataCache when live ones are missing.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace GameCore
{
    public class PurchaseDataCollector : MonoBehaviour
    {
        public class ProductData
        {
            /// <summary>
            /// Shared by all products: it is taken once per store price reply, or restored from the
            /// saved cache.
            /// </summary>
            public static string currency_code;
            public float price;

            public string price_string
            {
                get { return GetPriceString(currency_code, this.price); }
            }
        }

        Dictionary<string, ProductData> data = new Dictionary<string, ProductData>();
        /// <summary>
        /// Loaded lazily from PlayerPrefs on the first GetData miss; a null result is retried on
        /// later misses.
        /// </summary>
        Dictionary<string, ProductData> data_cache;

        PurchaseDataCache purchase_data_cache = new PurchaseDataCache();
        float update_interval = 30;
        float update_timer;
        int try_count;

        /// <summary>
        /// Set in Awake, so until then the static methods return defaults or do nothing.
        /// </summary>
        static PurchaseDataCollector instance;

        private void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (global::Net.NetSystem.token == null) return;
            if (!Prime31.IAPModule_v02.is_awaken) return;
            // Polls only while no prices are held. The timer starts at 0, so the first request
            // goes out on the first eligible frame and then every 30 seconds; e.g. with 0.02 s
            // frames the timer drops to -0.02 and is reset to 29.98.
            if (data == null || data.Count <= 0)
            {
                update_timer -= Time.deltaTime;
                if (update_timer < 0)
                {
                    update_timer += update_interval;
                    CollectData();
                    try_count++;
                }
            }
        }

        public static void ClearData()
        {
            if (instance == null) return;
            instance.data = new Dictionary<string, ProductData>();
            // Zeroing the timer makes Update send a new request on its next eligible frame.
            instance.update_timer = 0;
        }

        public static void TrackData(string id) { TrackData(id, string.Empty); }


        public static void TrackData(string id, string transaction_id)
        {
            // Needs a live entry and a known currency; cached prices are not used here.
            if (instance != null && instance.data != null && instance.data.ContainsKey(id) && ProductData.currency_code != null)
            {
                GameCore.UI.UILogList.Log("Traking purchase = " + id + " = " + transaction_id, UI.UILogList.Tag.Purchase, true);
                 
                int playerId = global::Net.NetSystem.playerId;
                AppsFlyer.setCustomerUserID(playerId.ToString());
                Dictionary<string, string> action = new Dictionary<string, string>();
                action.Add("af_currency", ProductData.currency_code);
                // Revenue is reported as 70% of the stored price, formatted with the current
                // culture; e.g. 99 becomes "69.3".
                action.Add("af_revenue", (instance.data[id].price * 0.7f).ToString());
                action.Add("af_quantity", "1");
                AppsFlyer.trackRichEvent("af_purchase", action);
                Debug.Log("track data for facebook");
            }
            else
            {
                Debug.LogError("Traking data fail");
            }
        }

        public static ProductData GetData(string id)
        {
            // Live prices win; a zero or negative price counts as missing and falls through to the
            // cache.
            if (instance != null && instance.data != null && instance.data.ContainsKey(id) && instance.data[id].price > 0)
            {
                Debug.Log(string.Format("PurchaseDataCollector.GetData: {0} success", id));
                return instance.data[id];
            }
            if (instance != null)
            {
                if (instance.data_cache == null)
                    instance.data_cache = instance.purchase_data_cache.Get();
                if (instance.data_cache != null && instance.data_cache.ContainsKey(id) && instance.data_cache[id].price > 0)
                {
                    return instance.data_cache[id];
                }
            }
            return null;
        }

        public static bool IsPaymentAvailable(List<string> product_ids)
        {
            if (product_ids == null || product_ids.Count == 0)
            {
                Debug.Log("ids empty");
                return false;
            }
            if (!Prime31.IAPModule_v02.is_billing_supported)
            {
                Debug.Log("billing not supported");
                return false;
            }
            // Unlike GetData, only live store data counts here, so cached prices never enable
            // payment.
            if (instance == null || instance.data == null || instance.data.Count == 0)
            {
                Debug.Log("no purchase data");
                return false;
            }
            foreach (var id in product_ids)
            {
                if (!instance.data.ContainsKey(id))
                {
                    Debug.Log(string.Format("no data for item {0}", id));
                    return false;
                }

                // Every requested id must exist with a positive price; the first failure returns
                // false.
                if (instance.data[id].price <= 0f)
                {
                    Debug.Log(string.Format("price to low for item {0}", id));
                    return false;
                }
            }
            Debug.Log("purchase ok");
            return true;
        }

        public static int GetTryCount()
        {
            if (instance == null) return 0;
            return instance.try_count;
        }

        public static void CollectDataStatic()
        {
            if (instance != null)
            {
                instance.CollectData();
            }
        }

        public void CollectData()
        {
            if (global::Net.NetSystem.token == null) return;

            // Any platform other than iPhone asks for the Google market catalogue.
            string market = Application.platform == RuntimePlatform.IPhonePlayer ? "appstore" : "google";
            var rc = new global::Net.NetSystem.RequestClass("api/shop", "shop", ProcessRequest);
            rc.AddToken();
            rc.AddParamsGet("market", market);
            rc.AddParamsGet("currency", "RUB");
            // ProcessRequest handles the reply and reads it from the shared NetSystem.json.
            global::Net.NetSystem.inst.AddRequest(rc);
        }

        void ProcessRequest()
        {
            var json = global::Net.NetSystem.json;
            JSONObject node = json;

            if (node.ContainsKey("goldPrices"))
            {
                JSONArray products = node.GetArray("goldPrices");

                List<string> sku_ids = new List<string>();
                // The shop list is rebuilt from scratch for each reply, one entry per goldPrices
                // item.
                GameCore.UI.Shop.UIShop.instance.listOfProducts.Clear();
                
                foreach (object item in products)
                {
                    JSONObject obj = new JSONObject(item);
                    GameCore.UI.Shop.UIShop.instance.listOfProducts.Add(new UI.Shop.UIShop.ProductDataShop(obj));
                }

                GameCore.UI.Shop.UIShop.instance.UpdateVisiability();

                // IAPModule_v02 keeps only the latest completion handler, so DrawPurchaseList is
                // the callback for this query.
                Prime31.IAPModule_v02.RequestProductData(sku_ids.ToArray(), DrawPurchaseList);
            }
        }

        void DrawPurchaseList(List<Prime31.IAPProduct> list)
        {
            Debug.Log(string.Format("DrawPurchaseList list.count = {0}", list != null ? list.Count : 0));
            if (list != null && list.Count > 0)
            {
                // The first product's currency is applied to all products.
                ProductData.currency_code = list[0].currencyCode;
                Debug.LogFormat("currency code = " + list[0].currencyCode);
                for (int i = 0; i < list.Count; i++)
                {
                    // Only ids already present in data get a price; unknown ones are logged and
                    // skipped.
                    if (data.ContainsKey(list[i].productId) && data[list[i].productId] != null)
                    {
                        Debug.Log(string.Format("id={0}, price={1}, currency_code={2}", list[i].productId, list[i].price, ProductData.currency_code));
                        // Replaces the store's display string with a plain number so it can be
                        // parsed below.
                        list[i].price = ConvertPriceToNumber(list[i].price_amount_micros); 
                        Debug.Log(string.Format("id={0}, price={1}, currency_code={2}", list[i].productId, list[i].price, ProductData.currency_code));

                        // Decimal ToString and float.TryParse both use the current culture, so the
                        // separator matches; an entry that still fails to parse is removed.
                        if (!float.TryParse(list[i].price, out data[list[i].productId].price))
                        {
                            Debug.Log(string.Format("PurchaseDataCollector error: can't parse price value for {0}", list[i].productId));
                            data.Remove(list[i].productId);
                        }
                        else
                        {
                            Debug.Log(string.Format("price = {0}", data[list[i].productId].price));
                        }
                    }
                    else
                    {
                        Debug.Log(string.Format("DrawPurchaseList: cant find id {0}", list[i].productId));
                    }
                }
            }
        }

        string ConvertPriceToNumber(long price)
        {
            // Micros are millionths of the currency unit, and decimal division keeps them exact;
            // e.g. 149990000 gives 149.99.
            return ((decimal)price / 1000000).ToString();
        }

        public static string GetPriceString(string cur_code, float value)
        {
            Debug.Log(string.Format("GetPriceString, value = {0}", value));
            return string.Empty;
        }

        public void RunPurchceTest(List<string> list)
        {
        }
    }
}
