using System;
using System.Collections;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Net;
using GameCore.UI;
using MiniJSON;
using UnityEngine;

namespace Net
{
	/// <summary>
	/// Sends the game's server requests one after another, over WWW, to the address in baseUrl. The
	/// last JSON reply stays in json while the request's onDone and onFinish run.
	/// </summary>
	public class NetSystem : MonoBehaviour
	{
		/// <summary>
		/// One request: a path relative to baseUrl with its GET and POST parameters. A request with
		/// POST parameters is sent as a form.
		/// </summary>
		public class RequestClass
		{
			public string path;
			/// <summary>
			/// A short name for the log; may be null.
			/// </summary>
			public string caption;
			public Action onDone;
			public List<EventDelegate> onFinish = new List<EventDelegate>();

			public Dictionary<string, string> paramsGet = new Dictionary<string, string>();
			public Dictionary<string, string> paramsPost = new Dictionary<string, string>();

			public RequestClass(string path) : this(path, null, null)
			{
			}

			public RequestClass(string path, string caption, Action onDone)
			{
				this.path = path;
				this.caption = caption;
				this.onDone = onDone;
			}

			/// <summary>
			/// Adds the session token as a GET parameter; nothing while not signed in.
			/// </summary>
			public void AddToken()
			{
				if (token != null)
				{
					AddParamsGet("token", token);
				}
			}

			public void AddParamsGet(string key, string value)
			{
				paramsGet[key] = value;
			}

			public void AddParamsPost(string key, string value)
			{
				paramsPost[key] = value;
			}

			public void AddParamsPost(Dictionary<string, string> values)
			{
				foreach (KeyValuePair<string, string> pair in values)
				{
					AddParamsPost(pair.Key, pair.Value);
				}
			}

			public string GetUrl()
			{
				string url = baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
				foreach (KeyValuePair<string, string> pair in paramsGet)
				{
					url = NetHelper.AddGetParam(url, pair.Key, pair.Value);
				}
				return url;
			}
		}

		/// <summary>
		/// The server's address: environment variable GAME_SERVER_URL, else this machine.
		/// </summary>
		public static string baseUrl = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
			? "http://127.0.0.1:8080/"
			: Environment.GetEnvironmentVariable("GAME_SERVER_URL");

		/// <summary>
		/// The session token, the same value as Player.token; null while nobody is signed in.
		/// </summary>
		public static string token
		{
			get { return string.IsNullOrEmpty(Player.token) ? null : Player.token; }
		}

		/// <summary>
		/// The signed-in player's id, the same value as Player.id.
		/// </summary>
		public static int playerId
		{
			get { return (int)Player.id; }
		}

		/// <summary>
		/// The last reply, read by the finish callbacks of the request it answers.
		/// </summary>
		public static JSONObject json;

		static NetSystem instance;

		/// <summary>
		/// Created on first use on an object of its own.
		/// </summary>
		public static NetSystem inst
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("NetSystem").AddComponent<NetSystem>();
				}
				return instance;
			}
		}

		readonly Queue<RequestClass> queue = new Queue<RequestClass>();
		bool sending;

		public void AddRequest(RequestClass request)
		{
			queue.Enqueue(request);
			if (!sending)
			{
				StartCoroutine(SendQueue());
			}
		}

		IEnumerator SendQueue()
		{
			sending = true;
			while (queue.Count > 0)
			{
				yield return Send(queue.Dequeue());
			}
			sending = false;
		}

		/// <summary>
		/// A transport error or a reply that is not JSON is logged and the callbacks are skipped.
		/// </summary>
		IEnumerator Send(RequestClass request)
		{
			string url = request.GetUrl();
			string label = request.caption ?? request.path;
			UILogList.Log("request " + label + ": " + url, UILogList.Tag.Request, false);

			WWW www;
			if (request.paramsPost.Count > 0)
			{
				WWWForm form = new WWWForm();
				foreach (KeyValuePair<string, string> pair in request.paramsPost)
				{
					form.AddField(pair.Key, pair.Value ?? string.Empty);
				}
				www = new WWW(url, form);
			}
			else
			{
				www = new WWW(url);
			}

			while (!www.isDone)
			{
				yield return null;
			}

			string error = www.error;
			string text = www.text;
			www.Dispose();

			if (!string.IsNullOrEmpty(error))
			{
				UILogList.Log("request " + label + " failed: " + error, UILogList.Tag.Request, false);
				yield break;
			}

			JSONObject reply = string.IsNullOrEmpty(text) ? null : JSONObject.Parse(text);
			if (reply == null)
			{
				UILogList.Log("request " + label + ": the reply is not JSON", UILogList.Tag.Request, false);
				yield break;
			}

			json = reply;
			if (request.onDone != null)
			{
				request.onDone();
			}
			EventDelegate.Execute(request.onFinish);
		}
	}
}
