/*
 * On Awake, asks Unity for the device advertising identifier asynchronously and stores a non-empty
 * result in the static AdvertisingId, which otherwise stays empty.
 */
using GameCore.Common;
using UnityEngine;

namespace GameCore.Tools
{
    public class AdvertIdHelper : MonoBehaviour
    {
        public static string AdvertisingId = string.Empty;

        void Awake()
        {            
            Application.RequestAdvertisingIdentifierAsync(
               (string advertisingId, bool trackingEnabled, string errorMsg) => 
               {
                   // With tracking disabled the callback returns at once, so neither the id nor
                   // any error message is recorded or logged.
                   if (!trackingEnabled) return;

                   if (string.IsNullOrEmpty(advertisingId) == false)
                   {
                       AdvertisingId = advertisingId;
                       Log.Write("AdvertIdHelper Id = {0}", advertisingId);
                   }
                   if (string.IsNullOrEmpty(errorMsg) == false)
                       Log.Write("AdvertIdHelper error {0}", errorMsg);
               }
           );            
        }
    }
}
