/*
 * Abstract component that fetches a named view's data and returns it through a callback.
 */
using UnityEngine;
using System;

public abstract class ViewDataGrabber : MonoBehaviour
{
    public enum Type
    {
        DEFAULT,
        GAME
    }

    public abstract void GetViewData(string viewName, Action<string, object> validatedCallback);
}
