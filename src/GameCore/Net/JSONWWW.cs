/*
 * Sends one HTTP request through Unity's WWW, with the session token added to the URL, and turns
 * the reply into a JSON object. Static fields hold one global current command, so ordinary
 * requests started less than 1.5 s apart do not overlap, while SkipCollisionCheck requests ignore
 * that slot. The caller builds an instance, polls processing each frame until it is false, then
 * calls GetResponse and Dispose. Failed downloads are retried up to three times inside processing,
 * and GetResponse also copies the player's inFight flag from any "user" object in the reply.
 */
using System;
using GameCore.Common;
using GameCore.Data;
using GameCore.Tools;
using MiniJSON;
using UnityEngine;
using UnityEngine.Serialization;
namespace GameCore.Net
{
	public class JSONWWW
	{
		[FlagsAttribute]
		public enum Options
		{
			None = 0,
			SkipCollisionCheck = 1,
			WithUniqueIdSend = 2,
			ErrorNotReturnNull = 4
		}

		private static JSONWWW command_current;
		private static float command_start_time;

		private bool has_lag;

		[NonSerialized]
		public bool isCheckPing = true;

		private UnityEngine.WWW downloader;
			
		private string url_copy;

		private UnityEngine.WWWForm form_copy;

		private JSONWWW.Options options;

		private float command_start_current;

		/// <summary>
		/// Retries left after a failed download, so a request can be attempted at most four times.
		/// </summary>
		private int retry_counter = 3;

		/// <summary>
		/// Only a quarter of this is used, as the 1.5 s window during which a new ordinary request
		/// is refused.
		/// </summary>
		private static float timeout = 6f;

		private static float timeout_long = 20f;


		private static float time_last_request = 0;

		private static bool is_money_error_shown;

		public JSONWWW(string url) : this(url, null, default(JSONWWW.Options))
		{
		}

		public JSONWWW(string url, UnityEngine.WWWForm form) : this(url, form, default(JSONWWW.Options))
		{
		}

		/// <summary>
		/// Exceptions are logged and swallowed, so a failed setup leaves downloader null;
		/// processing then returns false at once and GetResponse returns null.
		/// </summary>
		public JSONWWW(string url, WWWForm form, Options options)
		{
			try
			{
				// Set even when the request is refused below, so TimeFromLastRequest counts from
				// every attempt, sent or not.
				time_last_request = Time.realtimeSinceStartup;
				command_start_current = Time.realtimeSinceStartup;

                url = UrlFinalizer(url);

                url_copy = url;
                form_copy = form;

				this.options = options;

				// A request is sent if no command is registered, if the registered one claimed the
				// slot more than 1.5 s ago, or if SkipCollisionCheck is set. Example: a command
				// claims the slot at t=10 s; a new ordinary request at t=11 s is refused, while
				// one at t=12 s is sent and takes over the slot.
				if (command_current == null || Time.realtimeSinceStartup - command_start_time > timeout * 0.25f || (options & JSONWWW.Options.SkipCollisionCheck) == JSONWWW.Options.SkipCollisionCheck)
				{
					// SkipCollisionCheck requests never claim the slot, so they neither block
					// other requests nor are cancelled by them.
					if ((options & JSONWWW.Options.SkipCollisionCheck) != JSONWWW.Options.SkipCollisionCheck)
					{
						command_current = this;
						command_start_time = Time.realtimeSinceStartup;
					}

					Log.Write("WWW запрос: " + url);

					if (form != null)
						downloader = new WWW(url, form);
					else
						downloader = new WWW(url);
				}
				else
				{
					Log.Write("command already running");
				}
			}
			catch (Exception e)
			{
				Log.Write(e.Message);
			}

		}

        /// <summary>
        /// Adds the token as a GET parameter only when Player.token is non-empty; otherwise the URL
        /// is returned unchanged. QueueWWW uses this too.
        /// </summary>
        public static string UrlFinalizer(string url)
        {
            if (!string.IsNullOrEmpty(Player.token))
            {
                url = NetHelper.AddGetParam(url, "token", Player.token);
            }

            return url;
        }

		/// <summary>
		/// Seconds since the current command claimed the slot, or 0 when no command holds it.
		/// </summary>
		public static float RequestTime
		{
			get
			{
				if (command_current != null)
				{
					return Time.realtimeSinceStartup - JSONWWW.command_start_time;
				}
				return 0f;
			}
		}

		public static float TimeFromLastRequest
		{
			get
			{
                return Time.realtimeSinceStartup - time_last_request;
			}
		}

		public bool processing
		{
			get
			{
				if (downloader == null)
				{
					Debug.Log("downloader стал нулевым");
					return false;
				}

				// An ordinary request that has lost the slot to a newer one is dropped here. Any
				// request, SkipCollisionCheck included, is also dropped once more than 20 s have
				// passed since command_start_time, which is the start of the last command that
				// claimed the slot.
				if (((options & JSONWWW.Options.SkipCollisionCheck) != JSONWWW.Options.SkipCollisionCheck && command_current != this)
                    || Time.realtimeSinceStartup - command_start_time > timeout_long)
				{
					Log.Write("processing, command time out " + (Time.realtimeSinceStartup - command_start_time));
					NetHelper.DisposeWWWInBackground(this.downloader);
					this.downloader = null;
					return false;
				}

				if (!downloader.isDone)
				{
					return true;
				}

				// On a download error the request is rebuilt from the saved URL and form, and
				// processing returns true so the caller keeps polling. Once the retries are used
				// up it returns false and leaves the slot as it is.
				if (!(downloader.error == null || downloader.error == ""))
				{

					Log.Write("processing error = " + this.downloader.error);
					if (retry_counter > 0)
					{
						retry_counter--;
						this.downloader.Dispose();
						if (form_copy != null)
						{
							this.downloader = new WWW(this.url_copy, this.form_copy);
						}
						else
						{
							this.downloader = new WWW(this.url_copy);
						}
						Log.Write("=================RETRY REQUEST==================");

					}
					else
					{
						Log.Write("=================RETRY EXUSTED==================");
						return false;
					}

					return true;
				}


				// An empty body is only reported on screen and still counts as finished;
				// GetResponse will then get no JSON from it.
				if (this.downloader.text == null || this.downloader.text == "")
				{
					Log.WriteToScreen("ОШИБКА - ответ сервера не содержит никакой информации");
				}

                // A successful ordinary request frees the slot, so the next request can start
                // without waiting out the 1.5 s window.
                if ((options & JSONWWW.Options.SkipCollisionCheck) != JSONWWW.Options.SkipCollisionCheck)
                {
                    command_current = null;
                }

				return false;
			}
		}

		public void Dispose()
		{
			if (this.downloader != null)
			{
				this.downloader.Dispose();
                this.downloader = null;
			}
		}

		private static int ResponseNum = 0; 
		/// <summary>
		/// Returns null while the download is unfinished or missing, on a transport error, on text
		/// that is not JSON, and on a reply with an "error" key unless ErrorNotReturnNull is set.
		/// </summary>
		public MiniJSON.JSONObject GetResponse()
		{
			if (downloader != null && downloader.isDone)
			{
				if (!string.IsNullOrEmpty(downloader.error))
				{
					Log.Write("INOE: "+downloader.error);
					return null;
				}
				ResponseNum++;
                Debug.Log("["+ResponseNum+"] " + downloader.text);
				JSONObject result = JSONObject.Parse(downloader.text);
				if (result == null)
				{
					GameCore.Common.Log.Write("result is not json");
					return null;
				}
				if (result.ContainsKey("error"))
				{
					GameCore.Common.Log.WriteToScreen("Error: " + result.GetInt("error"));
					if ((options & JSONWWW.Options.ErrorNotReturnNull) != JSONWWW.Options.ErrorNotReturnNull)
					{
						return null;
					}
				}
				// Every parsed reply that carries a "user" object updates the global
				// Player.inFight.
				if (result.ContainsKey("user"))
				{
					JSONObject user_data = result.GetObject("user");
					Player.inFight = user_data.GetBoolean("inFight");
				}
				return result;
			}
			return null;
		}

		private void ServerServicing()
		{
            Debug.Log("Server is in service. Please wait and try again...");
		}
		
	}
}
