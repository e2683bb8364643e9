// Stand-in for the Unity engine: WWW, a real HTTP request made with HttpClient, and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task request;
		string responseText;
		string responseError;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			request = Run(url, form);
		}

		async Task Run(string target, WWWForm form)
		{
			try
			{
				HttpResponseMessage response;
				if (form == null) response = await client.GetAsync(target).ConfigureAwait(false);
				else response = await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) responseError = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				responseError = ex.GetBaseException().Message;
				responseText = "";
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? responseText : ""; } }
		public string error { get { return isDone ? responseError : null; } }

		public void Dispose()
		{
		}
	}
}
