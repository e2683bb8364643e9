/*
 * Waits for an attribution result or error, set through SetData or SetError, or for a timeout
 * without either. It then sends one savePartner request once a network token exists. The state is
 * static, so all instances share it. After one send, the component disables itself.
 */
using System;
using GameCore.Net;
using Net;
using UnityEngine;
using GameCore.Tools;
using GameCore.UI;

namespace GameCore.Common
{
	public class AppsFlyerDataManager : MonoBehaviour
	{
		public enum CallbackStates
		{
			NoCallback,
			DataRecieved,
			DataError
		};

		private float afCallback_Timer;
		/// <summary>
		/// Seconds to wait for a callback before sending anyway; Start copies it into the
		/// countdown.
		/// </summary>
		private float afCallback_TimeOut = 180f;
		public static CallbackStates currentCallbackState;

		private string received_data = string.Empty;
		private string error_text = string.Empty;

		void Start ()
		{
			this.afCallback_Timer = afCallback_TimeOut;
		}

		void Update() {
			
			if (currentCallbackState == CallbackStates.NoCallback)
			{
				afCallback_Timer -= Time.deltaTime;
				// The countdown runs only while no callback has arrived; a result or error sends
				// on the next frame that has a token.
				if(afCallback_Timer > 0f) return;
			}

			if (string.IsNullOrEmpty (NetSystem.token))
				return;

			CheckCallback();
		}

		private void CheckCallback()
		{
			SendRequest();
			
			// получили ошибку от appsflyer
			if (currentCallbackState == CallbackStates.DataError)
			{
				SendErrorToManager();
			}
			
			// после первой итерации больше не запас
			enabled = false;
		}

		#region poor_callback_base

		public void SetData (String data)
		{
			currentCallbackState = CallbackStates.DataRecieved;
			received_data = data;
			UILogList.Log("APPSFLYER DATA = " + data);
		}

		public void SetError (String error)
		{
			currentCallbackState = CallbackStates.DataError;
			error_text = error;
		}

		public void SendRequest ()
		{
			UILogList.Log("*** SAVEPARTNER trying to send request");

			// отправить запрос
			try
			{
				// On timeout received_data is still empty, so no attribution fields are posted.
				SavePartnerRequest.Send(received_data, currentCallbackState);
			}
			catch(Exception e)
			{
				NGUIDebug.Log("*** SAVEPARTNER Exception: "+e.Message);
			}
		}
		
		
		private void SendErrorToManager()
		{
			string referrer = AdTrackersManager.GetRefferalString();
			referrer = referrer.Replace(" ", "_");
		}
		#endregion

		public void Disable ()
		{
			enabled = false;
		}
	}
}
