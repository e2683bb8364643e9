// Stand-in for the Unity engine: WWW, a real HTTP request made with HttpClient, and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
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

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task request;
		string responseText;
		string responseError;
		byte[] responseBytes;

		public readonly string url;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Run(url, form);
		}

		async Task Run(string target, WWWForm form)
		{
			try
			{
				HttpResponseMessage response;
				if (form == null) response = await client.GetAsync(target).ConfigureAwait(false);
				else response = await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				responseText = Encoding.UTF8.GetString(responseBytes);
				if (!response.IsSuccessStatusCode) responseError = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				responseError = ex.GetBaseException().Message;
				responseText = "";
				responseBytes = new byte[0];
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? responseText : ""; } }
		public byte[] bytes { get { return isDone ? responseBytes : new byte[0]; } }
		public string error { get { return isDone ? responseError : null; } }
		public float progress { get { return isDone ? 1f : 0f; } }

		public void Dispose()
		{
		}
	}
}
