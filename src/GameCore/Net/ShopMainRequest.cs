/*
 * Issues shop API calls: loading the shop and buying boosters, cards, abilities and premium time.
 * Each public method builds a query URL and starts ProcessRequest. ProcessRequest adds the market
 * parameter, waits for the reply, disposes it, clears in_process and calls the stored end action.
 * Only Send sets that action, and it stays stored afterwards, so later purchase calls also invoke
 * it.
 */
using System;
using System.Collections;
using GameCore.Data;
using GameCore.Tools;
using GameCore.UI.Shop;
using MiniJSON;
using UnityEngine;

namespace GameCore.Net
{
	public class ShopMainRequest : MonoBehaviour
	{
		/// <summary>
		/// Static, so one flag is shared by every instance: it is set when any request starts and
		/// cleared when any request finishes.
		/// </summary>
		public static bool in_process;
		Action end_action;
		public void Send()
		{
			// Loads the shop with no completion action, replacing any action stored earlier with
			// null.
			Send(null);
		}

		public void Send(Action action)
		{
			end_action = action;
			StartCoroutine(ProcessRequest("/api/shop", JSONWWW.Options.None));
		}

		public void SendBuyBuster(int id)
		{
			string url = "/api/shop/buy_booster";
			url = NetHelper.AddGetParam(url, "booster_id", id.ToString());
			StartCoroutine(ProcessRequest(url, JSONWWW.Options.WithUniqueIdSend));
		}

		public void SendBuyBusters(int id)
		{
			string url = "/api/shop/buy_boosters";
			url = NetHelper.AddGetParam(url, "booster_id", id.ToString());
			StartCoroutine(ProcessRequest(url, JSONWWW.Options.WithUniqueIdSend));
		}

		public void SendTrainCard(int card_id, bool price_in_gold, bool x100)
		{
			string url = "/api/shop/buy_card";
			url = NetHelper.AddGetParam(url, "card_id", card_id.ToString());
			// Booleans are sent lowercased, so true is sent as "true" rather than "True".
			url = NetHelper.AddGetParam(url, "addition", price_in_gold.ToString().ToLower());
			url = NetHelper.AddGetParam(url, "x100", x100.ToString().ToLower());
			StartCoroutine(ProcessRequest(url, JSONWWW.Options.WithUniqueIdSend));
		}

		public void SendBuyAbility(int type_id, bool price_in_gold)
		{
			string url = "/api/shop/buy_ability";
			url = NetHelper.AddGetParam(url, "type_id", type_id.ToString());
			url = NetHelper.AddGetParam(url, "addition", price_in_gold.ToString().ToLower());
			StartCoroutine(ProcessRequest(url, JSONWWW.Options.WithUniqueIdSend));
		}

		public void SendBuyPremium(int id, int hours)
		{
			string url = "/api/shop/buy_premium";
			url = NetHelper.AddGetParam(url, "premiumId", id.ToString());
			url = NetHelper.AddGetParam(url, "hours", hours.ToString());
			StartCoroutine(ProcessRequest(url, JSONWWW.Options.WithUniqueIdSend));
		}

		IEnumerator ProcessRequest(string url, JSONWWW.Options option)
		{
			in_process = true;
			// Android sends google; every other platform, the editor included, sends appstore.
			string market = Application.platform == RuntimePlatform.Android ? "google" : "appstore";
			url = NetHelper.AddGetParam(url, "market", market);
			// Purchase calls pass WithUniqueIdSend; the plain shop load passes None.
			var www = new JSONWWW(url, null, option);
			while(www.processing)
			{
				yield return 0;
			}
			var response = www.GetResponse();
			www.Dispose();
			in_process = false;
			// end_action runs after in_process is cleared, so it sees the flag as false.
			if (end_action != null)
			{
				end_action();
			}
		}
	}
}
