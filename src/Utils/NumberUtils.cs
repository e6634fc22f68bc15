/*
 * Formats numbers for display: large values with a suffix per group of three digits, second counts
 * as their two largest time units, and cents as a currency amount without its symbol.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Utils
{
	public class NumberUtils
	{
        private static string[] numberNotationInitial =
        { 
			string.Empty,
			"K",
			"M",
			"B",
			"T"
		};

		//reciprocal of 3. reciprocal gets times since it's cpu cheaper
		private static double sigFigRecip = 0.3333333432674408; 


		public static string GetSuffixedStringFromNumber(double value)
		{
			//number of digits
			double digits = Math.Floor(Math.Log(Math.Abs(value) + 1, 10));
			// split into values less than 1000.
			int val = (int)(digits * sigFigRecip);
			// val counts whole groups of three digits; the stored third is slightly above 1/3, so
			// 3 digits still truncate to 1. Example: 1500 gives digits 3 and val 1, so 1.5 becomes
			// 1.50K.
			if (val < 1)
			{
				//if less than 1000 no need for tacky suffix.
				return value.ToString("0");// return the number string unchanged.
			}
			else
			{
				value *= Math.Pow(10.0,  val * 3 * -1);
				if (val < numberNotationInitial.Length)
				{
					return value.ToString("0.00") + numberNotationInitial[val];
				}
				else
				{
					//translate val into an alphabetic sequence.
					char suffixLetter = (char)(val - numberNotationInitial.Length + 65);
					// Groups beyond the named suffixes get a doubled letter, starting from A at
					// the first unnamed group.
					return value.ToString("0.00") + suffixLetter + suffixLetter;
				}
			}

		}

		public static string GetSuffixedStringTime(int time)
		{
            // Only the largest nonzero unit and the next one are shown. Example: 3725 becomes 1h :
            // 02m, and 0 becomes 0s.
            var ts = new TimeSpan(0, 0, time);
            if (ts.Days > 0)
            {
                return ts.Days + "d : " + ts.Hours.ToString("00") + "h"; // hr
            }
            if (ts.Hours > 0)
            {
                return ts.Hours + "h : " + ts.Minutes.ToString("00") + "m";
            }
            if (ts.Minutes > 0)
            {
                return ts.Minutes + "m : " + ts.Seconds.ToString("00") + "s";
            }
            return ts.Seconds + "s";
		}

        public static string GetCurrencyFromCents(uint cents)
        {
			var dollars = (float)cents * 0.01f;
			NumberFormatInfo format = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			format.CurrencySymbol = string.Empty;
			string asString = dollars.ToString("C", format);
			// Formats in the culture's currency pattern with an empty symbol, wherever the symbol
			// stands; 150 cents give 1.50 in en-US and 1,50 in de-DE.
			return asString.Trim();//just return the number.

		}

        
	}

    
    
}
