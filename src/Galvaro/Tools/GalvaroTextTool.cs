/*
 * Turns an [m] or [m-rp] marker that follows a number into that number, a space and a Russian word
 * for metres in the form the number needs. For each tag, CheckNumericValues reads the digits
 * before its first occurrence through CheckNumericValuesHelper, and GetNumericValue picks one of
 * three word forms from the last digits.
 */
using UnityEngine;

namespace Galvaro.Tools
{
	public class GalvaroTextTool : MonoBehaviour
	{
		public static string CheckNumericValues(string value)
		{
			int tick = 0;

			string tag = "[m]";
			// The check is > 0 because a tag at index 0 has no room for digits before it. Replace
			// then swaps every copy of the same number followed by this tag, but the same tag
			// after a different number is left as it is.
			if(value.IndexOf(tag) > 0)
			{
				if(tick ++ > 10)
				{
					Debug.LogError ("WHILE ERROR!");
					return value;
				}

				string digits = CheckNumericValuesHelper(value, tag);
				// Without digits just before the tag there is no number to name, so the text stays.
				if(digits != string.Empty)
					value = value.Replace(digits + tag, digits + " " + NumericValue_Meter(int.Parse(digits)));
			}

			tag = "[m-rp]";
			if(value.IndexOf(tag) > 0)
			{
				if(tick ++ > 10)
				{
					Debug.LogError ("WHILE ERROR!");
					return value;
				}

				string digits = CheckNumericValuesHelper(value, tag);
				if(digits != string.Empty)
					value = value.Replace(digits + tag, digits + " " + NumericValue_MeterRP(int.Parse(digits)));
			}

			return value;
		}

		static string CheckNumericValuesHelper(string value, string tag)
		{
			string digits = string.Empty;

			// Walks left from the tag for as long as the characters are digits. For example,
			// "12[m]" gives "12" and "x[m]" gives an empty string.
			for (int i = value.IndexOf (tag) - 1; i >= 0; i--)
			{
				if (char.IsDigit (value [i])) 
				{
					digits = value [i] + digits;
				} 
				else 
				{
					break;
				}
			}

			return digits;
		}

		public static string NumericValue_Meter(int val)
		{
			return GetNumericValue(val, "метр", "метра", "метров");
		}

		public static string NumericValue_MeterRP(int val)
		{
			return GetNumericValue(val, "метра", "метров", "метров");
		}

		public static string GetNumericValue(int val, string str_1, string str_2, string str_5)
		{
			// Values from 11 to 19 take str_5 whatever their last digit. For example, 21 gives
			// str_1, 23 gives str_2, and 13 and 25 give str_5.
			if      (val % 10                             == 0) return str_5;
			else if (val % 100 > 10 && val % 100 < 20)          return str_5;
			else if (val % 10                             == 1) return str_1;
			else if (val % 10 > 1 && val % 10             <  5) return str_2;
			else                                                return str_5;
		}
	}
}
