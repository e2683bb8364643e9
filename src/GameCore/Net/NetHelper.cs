using System;
using System.Collections;
using UnityEngine;

namespace GameCore.Net
{
	public static class NetHelper
	{
		/// <summary>
		/// Appends key=value to the query of url, escaping both: "api/shop" with market=google gives
		/// "api/shop?market=google", a second parameter is joined with "&amp;".
		/// </summary>
		public static string AddGetParam(string url, string key, string value)
		{
			string separator = url.IndexOf('?') >= 0 ? "&" : "?";
			return url + separator + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? string.Empty);
		}

		/// <summary>
		/// Lets a dropped request finish on its own and disposes it then, so the caller never waits
		/// for it.
		/// </summary>
		public static void DisposeWWWInBackground(WWW www)
		{
			global::Net.NetSystem.inst.StartCoroutine(DisposeWhenDone(www));
		}

		static IEnumerator DisposeWhenDone(WWW www)
		{
			while (!www.isDone)
			{
				yield return null;
			}
			www.Dispose();
		}
	}
}
