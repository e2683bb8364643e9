/*
 * Sends analytics events to the api/tracker endpoint and signals new sessions through api/main.
 * Send throttles each event id to one accepted call per 0.25 seconds of real time and logs it. It
 * skips the network when NetSystem has no token. SendShop and SendNewSession skip the throttle and
 * logging. Every request carries the token and completes through a cached callback to the empty
 * Operations method.
 */
using System;
using System.Collections.Generic;
using GameCore;
using GameCore.UI;
using MiniJSON;
using UnityEngine;

namespace Net
{
	public class StatisticRequest : MonoBehaviour
	{
		/// <summary>
		/// Side of the match, sent as param1 with the game result: 0 the survivors (Role.Survivor), 1 the maniac.
		/// </summary>
		public const int SIDE_SUBJ = 0;
		public const int SIDE_OBJ = 1;

		/// <summary>
		/// Event ids of the game result. Ids 4, 5, 8, 12 and 14 are sent as bare numbers elsewhere.
		/// </summary>
		public const int GAME_S_WIN = 1;
		public const int GAME_S_LOSE = 2;

		/// <summary>
		/// Event ids of successful abilities; SERVERCOMMANDTYPE holds 3 and 6.
		/// </summary>
		public static class StatisticKey
		{
			public const int FreeSuccess = 7;
			public const int FreeSelfSuccess = 9;
			public const int HealSuccess = 10;
			public const int HealSelfSuccess = 11;
			public const int RepairSuccess = 13;
		}

		/// <summary>
		/// Real time of the last accepted Send for each event id; rejected calls do not update it,
		/// so a burst is measured from its first accepted call.
		/// </summary>
		private static Dictionary<int, float> lastSendTimes = new Dictionary<int, float>();

		public static void Send(int id)
		{
			// Omitted parameters are sent as 0.
			Send(id, 0, 0);
		}

		public static void Send(int id, int param_1)
		{
			Send(id, param_1, 0);
		}

        private static Action trackerCallback;
        private static Action shopTrackerCallback;
        private static Action sessionCallback;

        public static void Send(int id, int param_1, int param_2)
		{
            float timeNow = Time.realtimeSinceStartup;
            // Worked example: id 7 sent at 10.00 s is accepted, again at 10.20 s it is dropped,
            // and at 10.30 s it is accepted, since 0.30 is not under 0.25.
            if (lastSendTimes.ContainsKey(id) && (timeNow - lastSendTimes[id]) < 0.25f)
            {
                Debug.LogError("Dont send double message");
                return;
            }

            // The time is stored before the token check, so a call dropped for lack of a token
            // still blocks the same id for 0.25 s.
            if (!lastSendTimes.ContainsKey(id))
            {
                lastSendTimes.Add(id, timeNow);
            }
            else
            {
                lastSendTimes[id] = timeNow;
            }
            UILogList.Log("Track statistick = " + id.ToString() + " // " + System.DateTime.Now.ToLongTimeString(), UILogList.Tag.None);
            // Event 14 is logged a second time under the Purchase tag.
            if (id == 14)
                UILogList.Log("14 = Track statistick = " + id.ToString() + " // " + System.DateTime.Now.ToLongTimeString(), UILogList.Tag.Purchase);

            if (NetSystem.token == null) {
                return;
            }
            string url = "api/tracker";
			// Each callback delegate is created once and reused; all three point to Operations.
			if(trackerCallback == null) trackerCallback = new Action(Operations);
            NetSystem.RequestClass request = new NetSystem.RequestClass(url, null, trackerCallback);
            request.AddToken();
            // Values are added as GET parameters: Send(7) gives eventId 7, param1 0, param2 0.
            request.AddParamsGet("eventId", id.ToString());
            request.AddParamsGet("param1", param_1.ToString());
            request.AddParamsGet("param2", param_2.ToString());
            NetSystem.inst.AddRequest(request);
        }

        /// <summary>
        /// Same tracker request as Send, but with no duplicate throttle and no logging.
        /// </summary>
        public static void SendShop(int id, int param_1, int param_2) {
            if (NetSystem.token == null) {
                return;
            }
            string url = "api/tracker";
			if(shopTrackerCallback == null) shopTrackerCallback = new Action(Operations);
            NetSystem.RequestClass request = new NetSystem.RequestClass(url, null, shopTrackerCallback);
            request.AddToken();
            request.AddParamsGet("eventId", id.ToString());
            request.AddParamsGet("param1", param_1.ToString());
            request.AddParamsGet("param2", param_2.ToString());
            NetSystem.inst.AddRequest(request);
        }

        /// <summary>
        /// Requests api/main with start=1; unlike Send and SendShop, there is no token check before
        /// queuing.
        /// </summary>
        public static void SendNewSession() {
            string url = "api/main";
			if(sessionCallback == null) sessionCallback = new Action(Operations);
            NetSystem.RequestClass request = new NetSystem.RequestClass(url, null, sessionCallback);
            request.AddToken();
            request.AddParamsGet("start", "1");
            NetSystem.inst.AddRequest(request);
        }

        public static void Operations()
		{
		}
	}
}
