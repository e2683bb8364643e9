// Stand-in for the AppsFlyer SDK: attribution tracking, which reports nothing here.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	public static void setCustomerUserID(string id)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}
