/*
 * Restores Google Play payments. The restore runs only when the Player.id_purchase counter in
 * PlayerPrefs equals 1. It fetches the server's list of payment products and passes their ids to
 * the IAP module in a product data request whose result is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.Shop;
using MiniJSON;
using Prime31;
using UnityEngine;

namespace GameCore.Net
{
    public class RestorePaymentRequest : MonoBehaviour
    {
        public void RestorePayments() {
            string key = "Player.id_purchase";
            // A missing key, 0, or the negative values left by GoldBuyRequest all skip
            // restoration.
            if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1) {
                Debug.Log("Payment restoration process");
                StartCoroutine(ProcessRequest("/api/gold?payment_type=google_play"));
            }
        }

        IEnumerator ProcessRequest(string url) {
            url = JSONWWW.UrlFinalizer(url);
            // Keyed as GP_payment_restore; a null instance ends the coroutine with no request.
            var www_ = QueueWWW.GetInstance("GP_payment_restore", url);
            if (www_ == null) {
                yield break;
            }
            while (www_.processing) {
                yield return 0;
            }
            if (!string.IsNullOrEmpty(www_.error)) {
                Debug.Log(www_.error);
                www_.Dispose();
                yield break;
            }
            JSONObject json = JSONObject.Parse(www_.text);
            www_.Dispose();
            JSONObject response = json.GetObject("response");
            // An error key inside response ends the coroutine with nothing requested.
            if (response.ContainsKey("error")) {
                yield break;
            }
            if (response.ContainsKey("payment_products")) {
                JSONArray jsonPaymentProducts = response.GetArray("payment_products");
                List<string> products = new List<string>();
                // If the array is null, the id list stays empty but RequestProductData is still
                // called with it.
                if (jsonPaymentProducts != null) {
                    foreach (object item in jsonPaymentProducts) {
                        JSONObject jsonProduct = new JSONObject(item);
                        products.Add(jsonProduct.GetString("id"));
                    }
                }
                IAPModule_v02.RequestProductData(products.ToArray(), DoNothing);
            }
        }

        /// <summary>
        /// Completion callback for RequestProductData; the product list it receives is discarded.
        /// </summary>
        void DoNothing(List<IAPProduct> list) {
        }
    }
}
