/*
 * Static logging over Unity's Debug log and the NGUI on-screen log. `is_write` gates Write and
 * WriteError, and `is_write_to_screen` gates WriteToScreen. Turning on-screen output off through
 * `IsWriteToScreen` also clears the screen log. In the editor, errors go to Unity's error log, and
 * elsewhere they go to the on-screen log.
 */
using UnityEngine;

namespace GameCore.Common{
	
	public class Log : ScriptableObject
	{
		private static string logfile = null;
		private static bool is_write = true;
		private static bool is_write_to_screen = false;

		public static void Write(string text)
		{
			if (!Log.is_write)
				return;
			
			Debug.Log(text);
		}

		public static void Write(string format, params object[] parameters)
		{
			if (!Log.is_write)
				return;
			
			Debug.Log(string.Format(format, parameters));
		}

		public static void WriteToScreen(string text)
		{
			if (Log.is_write_to_screen)
				NGUIDebug.Log("LogWrite: " + text);
		}

		public static void WriteToScreen(string format, params object[] parameters)
		{
			if (Log.is_write_to_screen)
				NGUIDebug.Log(string.Format(format, parameters));
		}

        public static bool IsWriteToScreen {
            get { return is_write_to_screen; }
            set { 
                is_write_to_screen = value;
                if(!is_write_to_screen)
                    NGUIDebug.Clear();
            }
        }

		public static void WriteError(string text)
		{
			if (!Log.is_write)
				return;
			
			// Outside the editor, errors reach the on-screen log even when `is_write_to_screen` is
			// off.
			if (UnityEngine.Application.isEditor)
				Debug.LogError(text);
			else
				NGUIDebug.Log(text);
		}

		public static void WriteError(string format, params object[] parameters)
		{
			if (!Log.is_write)
				return;

			if (UnityEngine.Application.isEditor)
				Debug.LogError(string.Format(format, parameters));
			else
				NGUIDebug.Log(string.Format(format, parameters));
		}
	}
}
