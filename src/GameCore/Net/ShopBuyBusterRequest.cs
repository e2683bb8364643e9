/*
 * Sends a booster purchase to /api/shop/buy_booster with booster_id in the query, waits frame by
 * frame for the reply, then disposes the request without reading its content.
 */
using System.Collections;
using GameCore.Tools;
using GameCore.UI.Shop;
using MiniJSON;
using UnityEngine;

namespace GameCore.Net
{
    public class ShopBuyBusterRequest : MonoBehaviour
    {
        public void Send(int id) {
            string url = "/api/shop/buy_booster";
            url = NetHelper.AddGetParam(url, "booster_id", id.ToString());
            StartCoroutine(ProcessRequest(url));
        }

        IEnumerator ProcessRequest(string url) {
            Debug.Log(url);
            var www = new JSONWWW(url);
            while (www.processing) {
                yield return 0;
            }
            var response = www.GetResponse();
            www.Dispose();
            if (response != null) {
            }
        }
    }
}
