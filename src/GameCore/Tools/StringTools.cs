/*
 * Static helpers that turn numbers, colors, times and strings into display text: plural-form
 * selection, hex color codes, MD5 digests, cooldown and duration texts, shortened large numbers,
 * referrer query parsing, date stamps and object paths. The methods do not call each other except
 * for the color and long-cooldown overloads, and keep no state. CookNumString reads its unit words
 * through Localization.Get, and CutStringForLabel changes the UILabel it measures with but
 * restores it before returning.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GameCore.Data;
using UnityEngine;

namespace GameCore.Tools
{
  public class StringTools
  {
    /// <summary>
    /// Chooses a form by the last two digits, or by the last digit once those reach 20: 21 gives
    /// item_1, 23 gives item_2_4, 11 and 112 give item_5_20, 0 and 100 give item_5_20. A negative
    /// count keeps a negative remainder, so -3 falls through to item_2_4.
    /// </summary>
    public static string GetProperNumeralString (int count, string item_1, string item_2_4, string item_5_20)
    {
      int lastDigits = count % 100;
      if (lastDigits >= 20)
      lastDigits %= 10;
      if (lastDigits == 0 || lastDigits > 4)
        return item_5_20;
      if (lastDigits == 1)
        return item_1;
      else
        return item_2_4;
    }

    /// <summary>
    /// Builds two uppercase hex digits each for red, green and blue; alpha is not used. Color(1,
    /// 0.5, 0) gives "FF7F00", since 0.5 * 255 = 127.5 is cut to 127 (7F).
    /// </summary>
    public static string GetColorHash (Color c, bool isNeedTags)
    {
      string str = string.Empty;
      if (isNeedTags)
        str += "[";
      str += StringTools.GetValueHash (c.r);
      str += StringTools.GetValueHash (c.g);
      str += StringTools.GetValueHash (c.b);
      if (isNeedTags)
        str += "]";
      return str;
    }

    private static string GetValueHash (float val)
    {
      // The cast truncates rather than rounds, and the padding keeps each channel at two
      // characters for values 0 to 15.
      string str = ((int) (val * 255f)).ToString ("X");
      if (str.Length < 2)
        str = "0" + str;
      return str;
    }

    public static string CalculateMD5Hash (string input)
    {
      MD5 md5 = MD5.Create ();
      // Encoding.ASCII turns each non-ASCII character into '?' before hashing, so such inputs hash
      // like their '?'-substituted text.
      byte[] bytes = Encoding.ASCII.GetBytes (input);
      byte[] hash = md5.ComputeHash (bytes);
      StringBuilder stringBuilder = new StringBuilder ();
      for (int index = 0; index < hash.Length; ++index)
        stringBuilder.Append (hash[index].ToString ("X2"));
      return stringBuilder.ToString ();
    }

    /// <summary>
    /// Remaining seconds are dropped once a minute is reached: 119 gives one minute, 3725 gives the
    /// hours part 1 and minutes 2. The seconds form appears only when hours and minutes-of-hour are
    /// both zero, i.e. below 60 seconds.
    /// </summary>
    public static string SecondsToCooldown (int value)
    {
      if (value <= 0)
        return "0сек";
      int minutes = value / 60;
      int hours = minutes / 60;
      int minutesOfHour = minutes - hours * 60;
      return hours <= 0 && minutesOfHour <= 0 ? string.Format ("{0}сек", value) : (hours <= 0 ? string.Empty : string.Format ("{0}ч ", hours)) + string.Format ("{0}м", minutesOfHour);
    }

    public static string SecondsToCooldownExpanded (int value)
    {
      if (value <= 0)
      return " ";
      int minutes = value / 60;
      int hours = minutes / 60;
      int seconds = value % 60;
      int minutesOfHour = minutes - hours * 60;
      // Hours are not capped at a day: 3725 gives "01:02:05" and 90000 gives "25:00:00".
      return string.Format ("{0:00}:{1:00}:{2:00}", hours, minutesOfHour, seconds);
    }

    public static string SecondsToLongCooldown (int value)
    {
      return StringTools.SecondsToLongCooldown ((double) value);
    }

    public static string SecondsToLongCooldown (double value)
    {
      TimeSpan timeSpan = TimeSpan.FromSeconds (value);
      int days = timeSpan.Days;
      int hours = timeSpan.Hours;
      int minutes = timeSpan.Minutes;
      int totalHours = Mathf.CeilToInt ((float) timeSpan.TotalHours);
      int totalMinutes = Mathf.CeilToInt ((float) timeSpan.TotalMinutes);
      // Whole days are truncated, while hours and minutes are rounded up from the totals: 5400 s
      // has an hours part of 1 and gives 2 hours, 90 s gives 2 minutes, 90000 s gives 1 day.
      if (days >= 1)
      return string.Format ("{0}{1}", days, "д");
      if (hours >= 1)
      return string.Format ("{0}{1}", totalHours, "ч");
      return string.Format ("{0}{1}", totalMinutes, "м");
    }

    public static string CookNumString (int value)
    {
      // Values at or above 10000 are scaled with two decimals and a localized word, so 12345
      // becomes 12.35 plus the thousand word; the decimal separator follows the current culture.
      if (value < 10000)
        return value.ToString ();
      if (value < 10000000)
        return string.Format ("{0:#.00} {1}", value / 1000.0, Localization.Get ("numeral_thousand", true));
      if (value < 10000000000L)
        return string.Format ("{0:#.00} {1}", value / 1000000.0, Localization.Get ("numeral_million", true));
      else
        return string.Format ("{0:#.00} {1}", value / 1000000000.0, Localization.Get ("numeral_billion", true));
    }

    public static string CookNumStringShort (int value)
    {
      // Thousands are truncated to an integer, so 56789 shows 56. Above a million the value is
      // first cut to whole thousands, then shown with one decimal: 2345678 becomes 2345, then 2.3.
      if (value < 10000)
        return value.ToString ();
      if (value < 1000000)
        return string.Format ("{0}{1}", value / 1000, "К");
      value /= 1000;
      return string.Format ("{0:#.0}{1}", value / 1000.0, "М");
    }

    public static string ReplaceBR (string value)
    {
      return value.Replace ("[br]", "\n");
    }

    public static string GetPlatformName ()
    {
      switch (Application.platform) {
        case RuntimePlatform.Android:
        return "Android";
        case RuntimePlatform.IPhonePlayer:
        return "iOS";
        default:
        return "Android";
      }
    }

    public static string CutStringForLabel (UILabel label, string str)
    {
      UILabel.Overflow overflowMethod = label.overflowMethod;
      // Labels that already resize, or have no width yet, get the string back unchanged.
      if (overflowMethod != UILabel.Overflow.ResizeFreely && overflowMethod != UILabel.Overflow.ResizeHeight && label.width > 0) {
        string text = label.text;
        int width = label.width;
        int height = label.height;
        // With ResizeFreely, the label's width grows to fit its text, so reading width after each
        // text change measures the candidate string against the original width.
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.text = str;
        while (label.width > width && str.Length > 0) {
          if (str.Contains (" ")) {
            // Each pass drops the last word and appends "...": "one two three" becomes "one
            // two..." and then "one...". With no space left the loop stops even if the text is
            // still too wide.
            str = str.Substring (0, str.LastIndexOf (' ')) + "...";
            label.text = str;
          } else
          break;
        }
        // The label's overflow mode, size and text are put back, so only the returned string
        // carries the cut.
        label.overflowMethod = overflowMethod;
        label.width = width;
        label.height = height;
        label.text = text;
      }
      return str;
    }

    public static Dictionary<string, string> ParseReferrerString (string url)
    {
      // Parts are split on '&'. google_id is matched only at the start of a part beginning with
      // "?", and each utm key anywhere in a part; values stay URL-encoded.
      // "?google_id=abc&utm_source=x" gives google_id=abc and source=x.
      string[] parts = url.Split ('&');
      Dictionary<string, string> dictionary = new Dictionary<string, string> ();
      for (int index = 0; index < parts.Length; ++index) {
        if (parts[index].StartsWith ("?google_id")) {
          string[] keyValue = parts[index].Split ('=');
          // Only splits into exactly two pieces are kept, so a value containing '=' is dropped. A
          // key appearing twice makes Dictionary.Add throw.
          if (keyValue.Length == 2)
            dictionary.Add ("google_id", keyValue[1]);
        } else if (parts[index].Contains ("utm_source=")) {
          string[] separator = new string[1] { "utm_source=" };
          string[] keyValue = parts[index].Split (separator, StringSplitOptions.None);
          if (keyValue.Length == 2)
            dictionary.Add ("source", keyValue[1]);
        } else if (parts[index].Contains ("utm_medium=")) {
          string[] separator = new string[1] { "utm_medium=" };
          string[] keyValue = parts[index].Split (separator, StringSplitOptions.None);
          if (keyValue.Length == 2)
            dictionary.Add ("medium", keyValue[1]);
        } else if (parts[index].Contains ("utm_content=")) {
          string[] separator = new string[1] { "utm_content=" };
          string[] keyValue = parts[index].Split (separator, StringSplitOptions.None);
          if (keyValue.Length == 2)
            dictionary.Add ("content", keyValue[1]);
        } else if (parts[index].Contains ("utm_term=")) {
          string[] separator = new string[1] { "utm_term=" };
          string[] keyValue = parts[index].Split (separator, StringSplitOptions.None);
          if (keyValue.Length == 2)
            dictionary.Add ("term", keyValue[1]);
        } else if (parts[index].Contains ("utm_campaign=")) {
          string[] separator = new string[1] { "utm_campaign=" };
          string[] keyValue = parts[index].Split (separator, StringSplitOptions.None);
          if (keyValue.Length == 2)
            dictionary.Add ("campaign", keyValue[1]);
        }
      }
      return dictionary;
    }

    public static string CookDateTimeString (DateTime dt)
    {
      // Gives a year-month-day hour:minute:second text padded to two digits, e.g. 2024-03-07
      // 09:05:00, independent of the current culture.
      return dt.Year.ToString () + "-" +
      dt.Month.ToString ().PadLeft (2, '0') + "-" +
      dt.Day.ToString ().PadLeft (2, '0') + " " +
      dt.Hour.ToString ().PadLeft (2, '0') + ":" +
      dt.Minute.ToString ().PadLeft (2, '0') + ":" +
      dt.Second.ToString ().PadLeft (2, '0');
    }

    public static string GetNumericVerb (int value, string[] verb)
    {
      if (verb.Length < 3)
        return string.Empty;
      // By the last two digits, and past 20 by the last one: 21 and 31 give verb[0], 11 gives
      // verb[2], 32 gives verb[1] and 25 gives verb[2].
      value %= 100;
      if (value > 20)
        value %= 10;
      if (value == 1)
        return verb[0];
      // Zero, 5 to 20 and every negative value end up at verb[2].
      return value > 0 && value <= 4 ? verb[1] : verb[2];
    }

    public static string TwoCharInt (int val)
    {
      // Only values below 10 gain a leading zero; 100 stays three characters.
      if (val < 10)
        return "0" + val.ToString ();
      return val.ToString ();
    }

    public static string GetNumericSentense (int num, string str_1, string str_2, string str_5)
    {
      // The teen rule covers only 11 to 19 themselves, so 111 ends in 1 and returns str_1; 10 ends
      // in 0 and returns str_5.
      if (num > 10 && num < 20)
        return str_5;
      int lastDigit = num % 10;
      if (lastDigit == 1)
        return str_1;
      if (lastDigit == 2 || lastDigit == 3 || lastDigit == 4)
        return str_2;
      return str_5;
    }

    public static string GetObjectHierarhy (GameObject go)
    {
      // Recurses up to the root, then appends names on the way back, giving a path such as
      // Root/Panel/Button.
      if (go.transform.parent != null)
      return StringTools.GetObjectHierarhy (go.transform.parent.gameObject) + string.Format ("/{0}", go.name);
      return go.name;
    }
  }
}
