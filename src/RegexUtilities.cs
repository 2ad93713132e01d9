using System;
using System.Text.RegularExpressions;

/// <summary>
/// Helper class for checking Regex formatting
/// </summary>
public class RegexUtilities
{
    /// <summary>
    /// Returns whether the provided string matches the standard email format
    /// </summary>
    public static bool IsValidEmail(string strIn)
    {

        // Null or empty text is rejected before the regex runs.
        if (String.IsNullOrEmpty(strIn))
        {
            return false;
        }

        // Return true if strIn is in valid email format.
        try
        {
            return Regex.IsMatch(strIn,
                   @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                   @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
                   RegexOptions.IgnoreCase);
        }
        catch (ArgumentException)
        {
            return false;
        }

    }
}
