/*
 * Requests the shop endpoint with the current market and a chosen currency, logs the reply text or
 * the error, and disposes the request on both paths.
 */
using System.Collections;
using GameCore.Tools;
using GameCore.UI.Shop;
using MiniJSON;
using UnityEngine;

namespace GameCore.Net
{
    public class ShopSetCurrencyRequest : MonoBehaviour
    {
        public void Send(string currency) {
            string url = "/api/shop";
            // Android sends google; any other platform sends appstore.
            string market = Application.platform == RuntimePlatform.Android ? "google" : "appstore";
            url = NetHelper.AddGetParam(url, "market", market);
            url = NetHelper.AddGetParam(url, "currency", currency);
            StartCoroutine(ProcessRequest(url));
        }

        private IEnumerator ProcessRequest(string url) {
            Debug.Log($"ShopSetCurrencyRequest, url = {url}");
            // Keyed as shop_set_currency; a null instance ends the coroutine before any request is
            // made.
            var www = QueueWWW.GetInstance("shop_set_currency", url);
            if (www == null) {
                yield break;
            }
            while (www.processing) {
                yield return 0;
            }
            // On error only the message is logged; the reply itself is not parsed on either path.
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.Log($"ShopSetCurrencyRequest error : {www.error}");
                www.Dispose();
                yield break;
            }
            Debug.Log(www.text);
            www.Dispose();
        }
    }
}
