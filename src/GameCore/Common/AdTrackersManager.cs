/*
 * Fetches a referral string once per run from a static method of an Android Java class through
 * Unity's Java bridge, caches it in static fields and returns it to callers. GetRefferalString
 * performs the one-time lookup and then returns the cached value; a failed lookup is logged and
 * leaves the value empty.
 */
using System;
using GameCore.Common;
using UnityEngine;

namespace GameCore.Common
{
	public class AdTrackersManager : MonoBehaviour
	{
        static private bool isGoogleIdUpdated = false;
		static private string googleId = "";
		static private string refferal = "";


		static void UpdateGoogleId()
		{
            Debug.Log("============================= Update Google Id Start");
			// The flag is set before the Java calls, so a lookup that throws still counts as done
			// and later calls return the empty string instead of trying again.
			if(isGoogleIdUpdated) return;
			isGoogleIdUpdated = true;
            
            try
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");                
                
                AndroidJavaClass receiver = new AndroidJavaClass("com.mycomp.tetatet.OurReceiver");
                
                // The static Java method is called twice, once here and once for logging; any
                // exception from either call goes to the catch, and refferal keeps whatever value
                // it already had.
                refferal = receiver.CallStatic<string>("ReturnString");

                Debug.Log(receiver.CallStatic<string>("ReturnString"));
                Debug.Log("============================= UpdateGoogleIdFinished");
            }
            catch (Exception ex)
            {
                Debug.Log("============================= Update googleId Exception: " + ex.Message);
                Debug.Log("============================= Update googleId Exception: " + ex.Message);
            }
		}


		static public string GetRefferalString()
		{
            // Only the first call does the Java lookup; every later call just logs and returns the
            // cached string.
            UpdateGoogleId();
            Debug.Log("============================= REFFERAL: ?google_id=" + googleId + "&ref=" + refferal);
            Debug.Log("============================= REFFERAL: ?google_id=" + googleId + "&ref=" + refferal);
            return refferal;
		}
	}
}
