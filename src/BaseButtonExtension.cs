/*
 * Opens a URL through Application.OpenURL, skipping it when the button is null.
 */
using UnityEngine;

public static class BaseButtonExtension
{
    public static void OpenUrl(this BaseButton btn, string urlToOpen)
    {
        if(btn != null)
        {
            Application.OpenURL(urlToOpen);
        }
    }
}
