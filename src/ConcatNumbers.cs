/*
 * Shortens counts for display: formatNumberShort checks the billion, then million, then thousand
 * threshold, scales by the first one reached and adds B, M or K, while simpleFormatNumber uses
 * fixed cut-offs and .NET format scaling.
 */
using UnityEngine;

public class ConcatNumbers
{
    public ConcatNumbers ()
	{
	}

	public static string formatNumberShort (long num, long minK, long minM, long minB, bool punctuation = false)
	{
		int rem = 0;
		long rem2 = 0;
		if (num >= minB) {
			// rem2 keeps the first digit after the cut: 1,250,000 with minM 1,000,000 gives rem2 2
			// and num 1.
			rem2 = (num % 1000000000) / 100000000;
			num /= 1000000000;
			rem = 3;
		} else if (num >= minM) {
			rem2 = (num % 1000000) / 100000;
			num /= 1000000;
			rem = 2;
		} else if (num >= minK) {
			rem2 = (num % 1000) / 100;
			num /= 1000;
			rem = 1;
		}

		string retString = string.Empty;

		if (!punctuation) {
			retString = num.ToString ();
		} else if (num <= 99 && rem2 > 0) {
			retString = num + "." + rem2;
		} else {
			retString = string.Format ("{0:#,###0}", num);
		}

		if (rem == 1) {
			retString += "K";
		} else if (rem == 2) {
			retString += "M";
		} else if (rem == 3) {
			retString += "B";
		}

		return retString;
	}
	
	public static string formatNumberShort (int num, int minK, int minM, long minB, bool punctuation = false)
	{
		return formatNumberShort ((long)num, (long)minK, (long)minM, minB, punctuation);
	}
	
	public static string formatNumberShort (float num, int minK, int minM, long minB, bool punctuation = false)
	{
		// The cast to long drops any fraction first.
		return formatNumberShort ((long)num, (long)minK, (long)minM, minB, punctuation);
	}
	
	public static string formatNumberShort (decimal num, int minK, int minM, long minB, bool punctuation = false)
	{
		return formatNumberShort ((long)num, (long)minK, (long)minM, minB, punctuation);
	}

	public static string simpleFormatNumber(long num)
	{
		if (num >= 1000000000000)
		{
			// Each comma before the suffix divides by 1000, so four give trillions.
			return num.ToString ("#,##0,,,,T");
		}
		else if (num >= 1000000000)
		{
			return num.ToString ("#,##0,,,B");
		}
		else if (num >= 1000000)
		{
			return ((float)num / 1000000).ToString ("###.#M");
		}
		else if (num >= 100000)
		{
			return num.ToString ("#,##0,K");
		}
		else
		{
			return num.ToString ("#,#");
		}
	}
}
