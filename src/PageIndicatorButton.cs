/*
 * Turns a BaseButton press into a page-number event. Awake subscribes to the button, and each
 * press raises buttonPressed with page.
 */
using UnityEngine;

public class PageIndicatorButton : MonoBehaviour
{
    [SerializeField] private BaseButton button;

    public int page;

    public delegate void PageIndicatorButtonPressed(int page);

    /// <summary>
    /// It starts with an empty handler, so it can be raised with no subscribers.
    /// </summary>
    public event PageIndicatorButtonPressed buttonPressed = delegate (int a) { };

    public void Awake()
    {
        button.ButtonPressedEvent += this.PageButtonPressed;
    }

    public void PageButtonPressed(BaseButton button)
    {
        buttonPressed(this.page);
    }


}
