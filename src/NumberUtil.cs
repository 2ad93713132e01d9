/*
 * Offers a decimal lerp and a formatter that shortens large numbers with a K, M, B, T or Q suffix.
 * The formatter divides by 1000 once per suffix until the value drops below 1000, then writes the
 * whole part plus up to the requested decimals, truncated or rounded up.
 */
using UnityEngine;
using System;

public class NumberUtil
{  

  public static decimal LerpValue(decimal percentValue, decimal start, decimal end){
    // A percentValue of 0 gives start and 1 gives end, e.g. start 10, end 20, 0.25 gives 12.5.
    return (end - start) * percentValue + start;
  }
  
  // methods to get a number formatted correctly
  public static string formatNumberToCharacters(long number, int numChars = 4, bool trimZeros = true, bool ceiling=false)
  {
    // numChars is passed on as the helper's numDecimals.
    return formatNumberToCharactersHelper(number, numChars, trimZeros, ceiling);
  }
  
  
  // note: only supports formatting up to Qs
  protected static string formatNumberToCharactersHelper(decimal number, int numDecimals = 1, bool trimZeros = true, bool ceiling=false)
  {
    string[] thousandsArray = {"K", "M", "B", "T", "Q"};
    decimal thousandsDenom = number;

    // Values under 1000 come back unshortened, with no suffix.
    if(thousandsDenom < 1000)
    {
      // just return the formatted number as a string
      return thousandsDenom.ToString();
    }
    foreach(string thousands in thousandsArray)
    {
      thousandsDenom /= 1000;

      if (thousandsDenom < 1000)
      {
        string denomString = ((long)thousandsDenom).ToString();
        if(numDecimals <= 0)
        {
          return denomString + thousands;
        }

        decimal fracDenom = thousandsDenom - ((long)thousandsDenom);
        string fracDenomString = fracDenom.ToString();

        // make sure that we show the correct amount of decimals
        if(fracDenomString.Length > 0 && fracDenomString!="0")
        {
          if(ceiling)
          {
            // Rounds the fraction up at numDecimals digits, e.g. 1234567 with one decimal becomes
            // 1.3M.
            fracDenomString = Math.Ceiling(fracDenom * (decimal)Math.Pow(10, numDecimals)).ToString().PadLeft(numDecimals, '0');
            Debug.LogWarning("ceiling: " + denomString + "." + fracDenomString + " base: " + number.ToString());
          }else
          {
            int fracStart = fracDenomString.IndexOf(".") + 1;
            // Truncates to numDecimals digits, e.g. 1234567 reaches 1.234567 and gives 1.2M.
            fracDenomString = fracDenomString.Substring(fracStart, Math.Min(numDecimals, fracDenomString.Length - fracStart));
          }
          denomString += "." + fracDenomString;
        }else if(fracDenomString == "0")
        {
          fracDenomString = string.Empty;
        }

        if(trimZeros && denomString.Contains("."))
        {
          // Trailing zeros and then a bare point are dropped, e.g. 1.50 becomes 1.5.
          denomString = denomString.TrimEnd("0".ToCharArray());
          denomString = denomString.TrimEnd(".".ToCharArray());
        } else if(fracDenomString.Length < numDecimals && !trimZeros)
        {
          if(!denomString.Contains(".")){
            denomString += ".";
          }
          denomString += new string('0', numDecimals - fracDenomString.Length);
        }

        

        return denomString + thousands;
      }
    }
    // Reached only when the value is still 1000 or more after the Q division.
    return string.Empty;
  }

}
