/*
 * Sends a Google Play purchase receipt to the server and grants gold on success. SendBuy queues a
 * NetSystem request carrying the receipt, signature and product id. When that request finishes,
 * RequestProcess reads the static NetSystem.json. On success it finds the product in the shop
 * list, adds its gold, consumes the product, decrements the purchase counter in PlayerPrefs and
 * reports the purchase as finished. ProcessRequestGoogle covers the same server call as a
 * coroutine over a keyed request queue. It also handles error codes, but it grants no gold.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.UI;
using GameCore.UI.Shop;
using Net;
using UnityEngine;
using MiniJSON;
using Prime31;

namespace GameCore.Net
{
	public class GoldBuyRequest : MonoBehaviour
	{
		public static void SendBuy(string json, string signature, string product_id, bool restore)
		{
			UILogList.Log($"product_id = {product_id}", UILogList.Tag.Purchase);
			// Posts to api/pay/google with the session token; the receipt goes as bill and its
			// signature as sig.
			NetSystem.RequestClass request = new NetSystem.RequestClass("api/pay/google");
			request.AddToken();
			request.AddParamsPost("bill", json);
			request.AddParamsPost("sig", signature);
			request.AddParamsPost("productId", product_id);
			// The lambda captures product_id because the finish handler gets no arguments and must
			// know which product to credit.
			EventDelegate.Add(request.onFinish, new EventDelegate.Callback(() => RequestProcess(product_id)));
			NetSystem.inst.AddRequest(request);
		}

		private static void RequestProcess(string product_id)
		{
			// Nothing happens unless payResult exists and its success flag is true, so a failed
			// payment leaves the product unconsumed here.
			if(NetSystem.json.ContainsKey("payResult"))
			{
				JSONObject jsonPayResult = NetSystem.json.GetObject("payResult");
				if(jsonPayResult.ContainsKey("success") && jsonPayResult.GetBoolean("success"))
				{
					UILogList.Log("Вот тут назначать золото за покупку", UILogList.Tag.Purchase);
					// The first product whose id matches product_id under case-sensitive
					// string.Compare is credited, then the loop stops.
					foreach(UIShop.ProductDataShop productData in UIShop.instance.listOfProducts)
					{
						if(string.Compare(productData.id, product_id) == 0)
						{
							int gold_count = 0;
							// goldCount is a string: if it fails to parse, for example "abc",
							// gold_count stays 0 and 0 gold is added, yet the product is still
							// consumed below.
							int.TryParse(productData.goldCount, out gold_count);
							UILogList.Log($"### ADD GOLD = {productData.goldCount} = {gold_count}", UILogList.Tag.Purchase);
							StoragePlayerDataOperations.AddGold(gold_count);
							TooltipManager.instance.SetSpeachText(TooltipManager.instance.gameObject, $"ПОЛУЧЕНО ЗОЛОТО В РАЗМЕРЕ {gold_count} !!!", 3, TooltipManager.BubbleDir.Up_HorizontalAuto);
							break;
						}
					}
                	UILogList.Log($"consumeProduct = {product_id}", UILogList.Tag.Purchase);
					// Runs on every successful result, even when no shop product matched the id.
					GoogleIAB.consumeProduct(product_id);

					string key = "Player.id_purchase";

					// A missing key reads as 0, so the first decrement stores -1;
					// RestorePaymentRequest restores only when this value is exactly 1.
					int countPlayer = PlayerPrefs.GetInt(key, 0);
                    PlayerPrefs.SetInt(key, countPlayer - 1);
                    PurchaseDataCollector.TrackData(product_id);
                    PurchaseMonitor.PurchaseFinish(product_id);
				}
			}
		}

        private IEnumerator ProcessRequestGoogle(string url, WWWForm form, string product_id, bool restore) {
            Debug.Log(url);
            // Requests are keyed by purchase_ plus the product id; a null instance ends the
            // coroutine without sending anything.
            var www_ = QueueWWW.GetInstance($"purchase_{product_id}", url, form);
            if (www_ == null) {
                Debug.Log("ProcessRequestGoogle уже посылаем запрос с таким ключем");
                yield break;
            }
            // Yields one frame at a time until the request finishes.
            while (www_.processing) {
                yield return 0;
            }

            // Transport errors are reported to PurchaseMonitor and the product stays unconsumed.
            if (!string.IsNullOrEmpty(www_.error)) {
                Debug.Log(www_.error);
                PurchaseMonitor.PurchaseSendError(product_id, www_.error);
                yield break;
            }
            Debug.Log(www_.text);

            var response = JSONObject.Parse(www_.text);
            // A body that does not parse ends the coroutine silently.
            if (response == null) {
                yield break;
            }
            if (response.ContainsKey("payResult")) {
                var jsonPayResult = response.GetObject("payResult");
                if (jsonPayResult.ContainsKey("error")) {
                    var jsonError = jsonPayResult.GetObject("error");
                    int code = jsonError.GetInt("code");
                    // Code 400 is reported as fatal and the product is consumed; other codes are
                    // reported only when they carry a message, and they leave it unconsumed.
                    if (code == 400) {
                        Debug.Log("purchace fatal error");
                        PurchaseMonitor.PurchaseSendError(product_id, "Ошибка 400", true);
                        GoogleIAB.consumeProduct(product_id);
                    } else if (jsonError.ContainsKey("message")) {
                        Debug.Log($"error={jsonError}");
                        PurchaseMonitor.PurchaseSendError(product_id, jsonError.GetString("message"));
                    }
                    yield break;
                }
                else if (jsonPayResult.ContainsKey("success") && jsonPayResult.GetBoolean("success")) {
                    // Same counter decrement and tracking as RequestProcess, but no gold is
                    // granted on this path.
                    string key = "Player.id_purchase";
                    int countPlayer = PlayerPrefs.GetInt(key, 0);
                    PlayerPrefs.SetInt(key, countPlayer - 1);
                    PurchaseDataCollector.TrackData(product_id);
                    PurchaseMonitor.PurchaseFinish(product_id);
                }
            }
        }
	}
}
