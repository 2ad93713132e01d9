using UnityEngine;

/// <summary>
/// String extensions to replace some characters. 
/// </summary>
public static class StringExtensions
{
    public static string UnescapeXML(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        string retVal = s;
        retVal = retVal.Replace("&apos;", "'");
        retVal = retVal.Replace("&quot;", ("\""));
        retVal = retVal.Replace("&gt;", (">"));
        retVal = retVal.Replace("&lt;", ("<"));
        // Done last so "&amp;lt;" becomes "&lt;", not "<". Each call decodes only one level.
        retVal = retVal.Replace("&amp;", ("&"));

        return retVal;
    }
}
