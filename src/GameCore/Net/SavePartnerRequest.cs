using UnityEngine;
using GameCore.Common;
using System.Collections.Generic;
using GameCore.Tools;
using System;
using Net;

namespace GameCore.Net
{
	public class SavePartnerRequest : MonoBehaviour
	{
		public SavePartnerRequest ()
		{
		}

		static public void Send (string appsflyer_data, AppsFlyerDataManager.CallbackStates AF_state)
		{
			string path = "api/auth/savePartner";
			string caption = "apsflyer";

			NetSystem.RequestClass request =
				new NetSystem.RequestClass (path, caption, ProcessRequest);

			request.AddToken ();
			request.AddParamsPost (CookFormData(appsflyer_data, AF_state));

			NetSystem.inst.AddRequest( request );
		}

		static private void ProcessRequest ()
		{
			Debug.LogError("APSFLYER FINISHED = SavePartnerRequest = " + NetSystem.json);
		}

		public static Dictionary<string, string> CookFormData (string appsflyer_data, AppsFlyerDataManager.CallbackStates AF_state)
		{
			Dictionary<string, string> result = new Dictionary<string, string> ();
			
			result.Add ("deviceId", SystemInfo.deviceUniqueIdentifier);

			// adv device
			result.Add ("advertising_id", AdvertIdHelper.AdvertisingId);

			string market = string.Empty;

			// MARKET
#if UNITY_IOS
			// iOS - PLATFORM
			market = "apple";
#elif UNITY_ANDROID
			market = "google";
#endif

			// MARKET
			result.Add("market", market);
			
			result.Add ("systemLanguage", Application.systemLanguage.ToString ());
			
			result.Add ("localTime", StringTools.CookDateTimeString(System.DateTime.Now));

			// appsflyer получены
			if (!string.IsNullOrEmpty (appsflyer_data))
			{
				MiniJSON.JSONObject appsflyer_json;
				if (!string.IsNullOrEmpty (appsflyer_data))
					appsflyer_json = MiniJSON.JSONObject.Parse (appsflyer_data);
				else
				{
					appsflyer_json = null;
				}
				
				// оригинальный пакет
				result.Add ("af_attribution_responce", appsflyer_data);
				
				// интересующие нас данные
				result.Add ("af_status", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_status"));
				result.Add ("af_sub1", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_sub1"));
				result.Add ("af_sub2", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_sub2"));
				
				// OK ---------------------------------------------
				if (AF_state == GameCore.Common.AppsFlyerDataManager.CallbackStates.DataRecieved)
				{
					// DATA RECIEVED - OK
					result.Add ("af_sub3", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_sub3"));
				}
				// неизвестная информация
				else if (AF_state == GameCore.Common.AppsFlyerDataManager.CallbackStates.DataError)
				{
					// DATA ERROR
					result.Add ("af_sub3", "1");
				}
				else
				{
					// НИЗАЧТО НЕ ДОЛЖНО СЮДА ПРОВАЛИТЬСЯ
					result.Add ("af_sub3", "2");
				}
				
				result.Add ("af_sub4", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_sub4"));
				
				if (AF_state == GameCore.Common.AppsFlyerDataManager.CallbackStates.DataRecieved)
				{
					result.Add ("af_sub5", (appsflyer_json == null) ? string.Empty : appsflyer_json.GetString ("af_sub5"));
				}
				else
				{
					result.Add ("af_sub5", "-1");
				}
			}

			string referrer = AdTrackersManager.GetRefferalString();
			if(!string.IsNullOrEmpty(referrer))
			{
				referrer = referrer.Replace(" ", "_");
				
				Dictionary<string, string> gid_dict = ParseReferrerString(referrer);
				
				// реферал
				result.Add("refferal", referrer);
				
				// забиваем utm
				result.Add("utm_source", (!gid_dict.ContainsKey("source"))? string.Empty : gid_dict["source"]);
				result.Add("utm_campaign", (!gid_dict.ContainsKey("campaign"))? string.Empty : gid_dict["campaign"]);
				result.Add("utm_content", (!gid_dict.ContainsKey("content"))? string.Empty : gid_dict["content"]);
				result.Add("utm_term", (!gid_dict.ContainsKey("term"))? string.Empty : gid_dict["term"]);
				result.Add("utm_medium", (!gid_dict.ContainsKey("medium"))? string.Empty : gid_dict["medium"]);
			}
			
			result.Add ("ram", SystemInfo.systemMemorySize.ToString ());
			result.Add ("cores", SystemInfo.processorCount.ToString ());
			try
			{
				result.Add ("cpu", AndroidNativeFunctions.GetMaxCpuFrequency().ToString ());
			}
			catch(Exception)
			{
				// КРАЙНЕ редкий случай - если вдруг источник кости провалится на днище
				result.Add ("cpu", "0");
			}
			
#if UNITY_ANDROID
			try
			{
				// посылаем версию операционки
				result.Add ("os_version", AndroidNativeFunctions.GetDeviceInfo ().RELEASE);
				
				// 2ый способ получения данных
				AndroidOsBuild device_build = AndroidNativeFunctions.GetDeviceInfoBuild();
				if(device_build != null)
				{
					if(device_build.MANUFACTURER != null) result.Add ("manufacturer", device_build.MANUFACTURER);
					if(device_build.BRAND != null) result.Add ("brand", device_build.BRAND);
					if(device_build.PRODUCT != null) result.Add ("product", device_build.PRODUCT);
					if(device_build.MODEL != null) result.Add ("model", device_build.MODEL);
					if(device_build.SERIAL != null) result.Add ("serial", device_build.SERIAL);
					result.Add ("time", device_build.TIME.ToString());
					if(device_build.BOARD != null) result.Add ("board", device_build.BOARD);
				}
			}
			catch(Exception e)
			{
				Log.Write("Android Data Exception: " + e.Message);
			}
#endif
			
			return result;
		}

		// custom
		public static Dictionary<string, string> ParseReferrerString(string url)
		{
			string[] temp = url.Split('&');

			Dictionary<string, string> ga_dict = new Dictionary<string, string>(); 
			
			for(int idx = 0; idx < temp.Length; idx++)
			{
				// check id
				if(temp[idx].StartsWith("?google_id"))
				{
					// parse google id
					string[] temp_id = temp[idx].Split('=');
					if(temp_id.Length == 2)
					{
						ga_dict.Add("google_id", temp_id[1]);
						continue;
					}
				}
				else if(temp[idx].Contains("utm_source="))
				{
					string[] tempStr = temp[idx].Split(new string[]{"utm_source="}, StringSplitOptions.None);
					if(tempStr.Length == 2)
					{
						ga_dict.Add("source", tempStr[1]);
						continue;
					}
				}
				else if(temp[idx].Contains("utm_medium="))
				{
					string[] tempStr = temp[idx].Split(new string[]{"utm_medium="}, StringSplitOptions.None);
					if(tempStr.Length == 2)
					{
						ga_dict.Add("medium", tempStr[1]);
						continue;
					}
				}
				else if(temp[idx].Contains("utm_content="))
				{
					string[] tempStr = temp[idx].Split(new string[]{"utm_content="}, StringSplitOptions.None);
					if(tempStr.Length == 2)
					{
						ga_dict.Add("content", tempStr[1]);
						continue;
					}
				}
				else if(temp[idx].Contains("utm_term="))
				{
					string[] tempStr = temp[idx].Split(new string[]{"utm_term="}, StringSplitOptions.None);
					if(tempStr.Length == 2)
					{
						ga_dict.Add("term", tempStr[1]);
						continue;
					}
				}
				else if(temp[idx].Contains("utm_campaign="))
				{
					string[] tempStr = temp[idx].Split(new string[]{"utm_campaign="}, StringSplitOptions.None);
					if(tempStr.Length == 2)
					{
						ga_dict.Add("campaign", tempStr[1]);
						continue;
					}
				}
			}
			
			return ga_dict;
		}
	}
}
