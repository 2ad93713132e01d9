using UnityEngine;
using System.Text;

public class JSonPrettyPrinter 
{
    /*
     * @param a string to format
     * @return string with new lines.
     */
    public static string Pretty(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        //We first remove old tabs and newline characters as the algorithm will append them as needed
        text = text.Replace(System.Environment.NewLine, string.Empty).Replace("\t", string.Empty);
        int depth = 0;
        StringBuilder buffer = new StringBuilder();

        //Simple action for doing a tab.
        System.Action<StringBuilder, int> tab = new System.Action<StringBuilder, int>(
        (sb, pos) =>
        {
            for (int i = 0; i < pos; i++)
            {
                sb.Append("\t");
            }
        }
        );

        //finds the next non-empty character before position i if possible. Else returns null.
        System.Func<string, int, char?> prev = new System.Func<string, int, char?>(
            (s, i) =>
            {
                if (string.IsNullOrEmpty(s) || i <= 0)
                {
                    return null;
                }

                char? c = null;
                // Scans backwards, skipping spaces only, so the result is the nearest non-space
                // character.
                for (; i > 0 && c == null; i--)
                {
                    c = s[i - 1];
                    if (c.ToString() == " ")
                    {
                        c = null;
                    }
                }
                return c;

            }
            );


        //finds the following non-empty character after position i, not looking at the last character, else return null
        System.Func<string, int, char?> next = new System.Func<string, int, char?>(
            (s, i) =>
            {
                if (string.IsNullOrEmpty(s) || i >= s.Length - 1)
                {
                    return null;
                }

                char? c = null;
                // Scans forward but never examines the final character of the string.
                for (; i + 1 < s.Length - 1 && c == null; i++)
                {
                    c = s[i + 1];
                    if (c.ToString() == " ")
                    {
                        c = null;
                    }
                }
                return c;
            }
        );

        //Parsing and appending text.
        //In case is a opening characters like "{","[", we append, and increase the tab counter.
        //In case is a closing characters like "}","]" we either append simply, or tabulate before
        //brackets depending on how it was opened.
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // Characters inside string literals are not distinguished, so braces or commas within
            // quoted text also trigger line breaks.
            if (c.ToString() == "{")
            {
                depth++;
                buffer.Append(c);
                buffer.Append("\n");
                tab(buffer, depth);
            }
            else if (c.ToString() == "}")
            {
                depth--;
                buffer.Append("\n");
                tab(buffer, depth);
                buffer.Append(c);
            }
            else if (c.ToString() == ",")
            {
                buffer.Append(c);
                buffer.Append("\n");
                tab(buffer, depth);
            }
            else if (c.ToString() == "[")
            {
                buffer.Append(c);
                char? n = next(text, i);
                // An empty array "[]" stays on one line: depth only rises when the next non-space
                // is not "]".
                if (n != null && n.ToString() != "]")
                {
                    depth++;
                    buffer.Append("\n");
                    tab(buffer, depth);
                }
            }
            else if (c.ToString() == "]")
            {
                char? last = prev(text, i);
                // Mirrors the "[" rule so depth decreases only when it was increased for this
                // array.
                if (last != null && last.ToString() != "[")
                {
                    depth--;
                    buffer.Append("\n");
                    tab(buffer, depth);
                }
                buffer.Append(c);

            }
            else
            {
                buffer.Append(c);
            }
        }

        // Trim drops any leading or trailing whitespace added around the outermost brackets.
        return buffer.ToString().Trim();
    }
   



}
