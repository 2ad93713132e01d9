using UnityEngine;

[System.Serializable]
public class ScrollerConfig : CustomUIBase
{
    /// <summary>
    /// Field initializers give the defaults. The empty constructor keeps them.
    /// </summary>
    public float CardOffset = 2560f; // distance from the last object to start the scroller when entering FIS 
    public float ScrollDuration = 1f; // how long to scroll the collection
    public bool AllowScrolling = true; // used to disable scrolling artifacts through various states, stage completion, AP deposit, etc.

    public ScrollerConfig() { }

    /// <summary>
    /// Copies only these three fields. State held in CustomUIBase is not copied.
    /// </summary>
    public ScrollerConfig(ScrollerConfig config) 
    {
        this.CardOffset = config.CardOffset;
        this.ScrollDuration = config.ScrollDuration;
        this.AllowScrolling = config.AllowScrolling;
    }
}
