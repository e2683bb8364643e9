/*
 * Keeps a static Unix-seconds server clock in ServerTime and converts between such timestamps and
 * DateTime. This class only ever increments ServerTime: an active TimeTools component adds one
 * second per elapsed second in Update, so the clock advances only while such a component runs.
 */
using GameCore.Data;
using System;
using UnityEngine;

namespace GameCore.Tools
{
  public class TimeTools : MonoBehaviour
  {
    public static int ServerTime;
    private float timer = 1f;

    public static DateTime ServerDateTime
    {
      get
      {
        return TimeTools.GetDateTimeFromTimestamp (TimeTools.ServerTime);
      }
    }

    public static DateTime GetDateTimeFromTimestamp (int timestamp)
    {
      return new DateTime (1970, 1, 1).AddSeconds ((double) timestamp);
    }

    public static int GetTimestampFromDateTime (DateTime datetime)
    {
      return (int) datetime.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
    }

    public static DateTime GetLocalTimeFromServerTimestamp (int timestamp)
    {
      // Offset is server time minus the local clock read as if it were Unix time; a server 1000 s
      // ahead moves results 1000 s back.
      int serverOffset = TimeTools.ServerTime - TimeTools.GetTimestampFromDateTime (DateTime.Now);
      return TimeTools.GetDateTimeFromTimestamp (timestamp).Subtract (TimeSpan.FromSeconds ((double) serverOffset));
    }

    public static System.DateTime RoundOffDateTimeMinutes (System.DateTime dt)
    {
      int minutes = dt.Minute;
      int minutesToHour = 60 - minutes;
      // Minute 50 leaves 10 to the hour and rounds to the next hour, minute 20 rounds to :30,
      // minute 10 to :00.
      if (minutesToHour <= 15)
        minutes = 60;
      else if (minutesToHour <= 45)
        minutes = 30;
      else
        minutes = 0;
      DateTime dateTime = new DateTime (dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
      return dateTime.AddMinutes ((double) minutes);
    }

    private void Update ()
    {
      this.timer -= Time.deltaTime;
      if (this.timer > 0f) {
        return;
      }
      // Adding rather than resetting carries the frame's overshoot; a long frame leaves timer
      // negative, so the following frames keep adding seconds until it catches up.
      this.timer += 1f;
      ++TimeTools.ServerTime;
    }
  }
}
