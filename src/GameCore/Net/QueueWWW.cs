/*
 * Queues WWW downloads by key: a static dictionary maps each key to the time its request was
 * created, and only the key with the earliest time may download. GetInstance refuses a key already
 * registered in the last 5 s. The first poll of processing starts the download once the queue
 * allows it, failed downloads are retried up to ten times with a growing delay, and success or
 * Dispose removes the key so the next one can start. Entries older than 20 s are purged, and an
 * empty key skips the queue entirely.
 */
using System;
using System.Collections.Generic;
using GameCore.Common;
using GameCore.Net;
using GameCore.Tools;
using UnityEngine;
using UnityEngine.Serialization;


namespace GameCore.Net
{
	// Обертка для WWW, но с системой очередей (чтобы не было ошибок о потере соединения, когда идет много запросов сразу).
	// Гарантирует, что в любой момент времени есть выполняющийся отдельный запрос.
    public class QueueWWW : System.IDisposable
	{
		const float timeout = 5;
		const float timeout_long = 20f;

        /// <summary>
        /// Registering the key here overwrites any older entry with the same key. The older
        /// instance then sees a different start time and stops its retries.
        /// </summary>
        QueueWWW(string key, string url, WWWForm form)
		{
			time_start = Time.realtimeSinceStartup;
			if(!string.IsNullOrEmpty(key))
				downloaders[key] = time_start;
			
			this.key = key;
			url = JSONWWW.UrlFinalizer(url);
			this.url = url;
			this.form = form;
			downloader = null;
		}

        public static QueueWWW GetInstance(string key, string url)
        {
            return GetInstance(key, url, null);
        }
        
        public static QueueWWW GetInstance(string key, string url, WWWForm form)
        {
            if(CanBeQueued(key))
                return new QueueWWW(key, url, form);
            else
                return null;
        }





		// Чтобы две загрузки не выполнялись одновременно
		static Dictionary<string, float> downloaders = new Dictionary<string, float>();

		/// <summary>
		/// True for an empty key, an unregistered key, or an entry older than 5 s. Example: a key
		/// registered at t=100 s is refused at t=103 s, so GetInstance returns null, and accepted
		/// again at t=106 s.
		/// </summary>
		static bool CanBeQueued(string key)
		{
			if(string.IsNullOrEmpty(key))
				return true;
			
			if(!downloaders.ContainsKey(key))
			{
				return true;
			}
			
			if(downloaders.ContainsKey(key) && Time.realtimeSinceStartup - downloaders[key] > timeout)
			{
				return true;
			}
		
			return false;
		}


		/// <summary>
		/// Reached only while no download has started. It first purges entries older than 20 s,
		/// then waits while any other key has an earlier start time, so keys download in the order
		/// they were created. If this instance's own entry was purged or replaced, retries are
		/// turned off by zeroing try_counter.
		/// </summary>
		bool IsReadyToDownload(string key)
		{
			if(string.IsNullOrEmpty(key)) return true;
			List<string> outdated = new List<string>();
			foreach(string active_key in downloaders.Keys)
			{
				if(Time.realtimeSinceStartup - downloaders[active_key] > timeout_long) 
					outdated.Add(active_key);
			}
			foreach(string outdated_key in outdated)
			{
				downloaders.Remove(outdated_key);
			}

			foreach(string active_key in downloaders.Keys)
			{
				if(active_key==key) continue;
				if(downloaders[active_key] < time_start) return false;
			}
			if(!downloaders.ContainsKey(key))
			{
				try_counter = 0;
			}
			if(downloaders.ContainsKey(key) 
			   && downloaders[key] != time_start) 
			{
				try_counter = 0;
			}

			return true;
		}


		// Ставим время начала в любой случае при инициализации
		float time_start;
		float time_download;

		string key;
		string url;
        readonly WWWForm form;
		WWW downloader;


		bool restart_download = false;
		float restart_time = 0;

		int try_counter = 10;

		public bool processing
		{
			get
			{
				if (this.downloader == null && IsReadyToDownload(key))
				{
					GameCore.Common.Log.Write
						(
							"[{1}] QueueWWW загрузка запущена: url = {0}", 
							url,
						  	Time.realtimeSinceStartup
						);

					downloader = form != null ? new WWW(url, form) : new WWW(url);
					time_download = Time.realtimeSinceStartup;
				}

				// Before retrying, the instance gives up and reports finished if its key entry is
				// gone or now belongs to a newer instance; otherwise it waits until restart_time
				// and then rebuilds the request.
				if(restart_download)
				{
					if(string.IsNullOrEmpty(key) || !downloaders.ContainsKey(key))
					{
						try_counter = 0;
						restart_download = false;
						return false;
					}
					
					if(downloaders.ContainsKey(key) && downloaders[key] != time_start) 
					{
						try_counter = 0;
						restart_download = false;
						return false;
					}

					if(Time.realtimeSinceStartup < restart_time)
					{
						return true;
					}


					GameCore.Common.Log.Write
						(
							"[{0}] QueueWWW загрузка перезапущена: url = {1}", 
							Time.realtimeSinceStartup,
							url
						);
					
					restart_download = false;
					try_counter--;


					downloader.Dispose();
					downloader = form != null ? new WWW(url, form) : new WWW(url);
				}



				if(downloader != null)
				{
					if(downloader.isDone)
					{
						if(!string.IsNullOrEmpty(downloader.error))
						{
							if(try_counter>0)
							{
								restart_download = true;
								// The delay grows by 0.5 s per retry: with try_counter at 10 the
								// first retry is immediate, at 9 it waits 0.5 s, and at 1 it waits
								// 4.5 s.
								restart_time = Time.realtimeSinceStartup + (10-try_counter) * 0.5f;
								return true;
							}
						}
						else
						{
							// Success releases the key so the next queued key can start. After an
							// error with no retries left, the entry stays until Dispose or the 20
							// s purge.
							if(!string.IsNullOrEmpty(key) && downloaders.ContainsKey(key))
							{
								downloaders.Remove(key);
							}
						}
					}
					
					return !downloader.isDone;
				}
				// Still waiting for its turn in the queue.
				return true;


			}
		}

		public string error
		{
			get
			{
				if(downloader!=null)
					return downloader.error;
				// Returned when no download was ever created, for example when the instance is
				// disposed or read before its turn came.
				return "Загрузка не была произведена по неизвестной причине";
			}
		}

		public string text
		{
			get
			{
				if(downloader!=null)
					return downloader.text;
				return string.Empty;
			}
		}

		public void Dispose()
		{
			if(downloader != null) 
			{
				downloader.Dispose();
			}
			if(!string.IsNullOrEmpty(key) && downloaders.ContainsKey(key))
			{
				downloaders.Remove(key);
			}
		}

		/// <summary>
		/// Counts every registered key, whether running, waiting, failed or stale but not yet
		/// purged.
		/// </summary>
		public static int DownloadInQueue
		{
			get{return downloaders.Count;}
		}
	}
}
