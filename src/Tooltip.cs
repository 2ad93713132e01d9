using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// Used to display a tooltip that explains whatever you are hovering over.
public class Tooltip : MonoBehaviour
{
    private const float SCALE_TIME = 0.1f;  ///< time it takes to scale to a new slize
    private const string missingRefFormat = "Tooltip.cs is missing {0} reference. Please check the prefab!";

    public GameObject downPointer;
    public GameObject upPointer;
    public tk2dSlicedSprite background;

    public bool showing;
    public bool DestroyOnHide = false;
    public tk2dTextMesh text;
    public Transform body;

    public bool resizeToText;

    private Action hideCallback; 
    private bool waitingToShow;
    private bool killWaiting;

    /// Checks for references to all the requirements
    private void Awake()
    {
        // This puts every child on layer 16.
        Util.SetLayerRecursively(this.gameObject, 16);
        
        CheckForReferences();
        
        //we start inactive
        this.gameObject.SetActive(false);
    }

    /// Hide and reset
    private void OnDisable()
    {
        showing = false;
        this.transform.localScale = Vector3.one;
        // Turning the tooltip off also drops any waiting coShow, since its coroutines stop with
        // the object.
        this.gameObject.SetActive(false);
    }

    /// Makes sure all requirements exist
    private void CheckForReferences()
    {
		if (null == downPointer)
        {
            PSLog.LogWarning(string.Format(missingRefFormat, "downPointer"));
        }

		if (null == background)
        {
            PSLog.LogWarning(string.Format(missingRefFormat, "background"));
        }

		if (null == text)
        {
            PSLog.LogWarning(string.Format(missingRefFormat, "text"));
        }

		if (null == body)
        {
            PSLog.LogWarning(string.Format(missingRefFormat, "body"));
        }
    }

    /// Sets the Tooltip text.
    public void SetText(string message)
    {
		tk2dTextMeshUtils.SetText(text, message);
    }

    /// Sets how far over these pointers are from the given mouse pointer.
    private void SetPointerOffset(float x)
    {
        if (null != body)
        {
            body.localPosition = new Vector3(-x, body.transform.localPosition.y, body.transform.localPosition.z);
        }

        if (null != downPointer)
        {
            downPointer.transform.localPosition = new Vector3(x, downPointer.transform.localPosition.y, downPointer.transform.localPosition.z);
        }

        if (null != upPointer)
        {
            upPointer.transform.localPosition = new Vector3(x, upPointer.transform.localPosition.y, upPointer.transform.localPosition.z);
        }
    }

    /// Sets whether we will display the up pointer or the down pointer
    public void SetUpArrow(bool useUp)
    {
        if (null != downPointer) downPointer.SetActive(!useUp);
        if (null != upPointer) upPointer.SetActive(useUp);
    }

    /// Call this function to begin displaying this tooltip.
    /// Optional callback and resizing parameters allow it to be displayed more specifically.
    public void Show(string message, float pointerOffset, float duration, Action callback = null, bool forceResize = false)
    {
        //make sure we can display
        killWaiting = true;

        this.gameObject.SetActive(true);

        hideCallback = callback;

        // resize the background to fit the text when desired.
        if (resizeToText || forceResize)
        {
            float maxLength = 0;
            var strings = message.Split(new char[] { '\n' });

            //figure out how much space the text will take up.
            foreach (string line in strings)
            {
                var size = tk2dTextMeshUtils.GetTextWidth(null, text, line);

                if (size > maxLength)
                {
                    maxLength = size;
                }
            }

            // The height assumes one font line per '\n' split and takes no account of wrapping.
            var height = strings.Length * text.font.lineHeight * text.scale.y;

            //change size to accomodate text.
            var pointerScale = 0f;

            if (null != background)
            {
                background.dimensions = new Vector2(
                    maxLength + ConfigManager.Config.TOOLTIP_WIDTH_ADJUSTMENT,
                    height + ConfigManager.Config.TOOLTIP_HEIGHT_ADJUSTMENT);

                // The pointers are pushed beyond the background edge by its bottom border scaled
                // by its height.
                pointerScale = (background.GetUntrimmedBounds().size.y * background.borderBottom);
            }

			if (null != downPointer)
            {
                // reposition the pointer based on new size.
                downPointer.transform.localPosition = new Vector3(
                    downPointer.transform.localPosition.x,
                    -(background.dimensions.y / 2 + pointerScale),
                    downPointer.transform.localPosition.z);
            }

			if (null != upPointer)
            {
                // reposition the pointer based on new size.
                upPointer.transform.localPosition = new Vector3(
                    upPointer.transform.localPosition.x,
                    background.dimensions.y / 2 + pointerScale,
                    upPointer.transform.localPosition.z);
            }
        }

        StartCoroutine(coShow(message, pointerOffset, duration));
    }

    /// Creates a Tooltip from the prefab.
    public static void Create(GameObject parent, Vector3 offset, Action<Tooltip> callback)
    {
        AssetBundleManager.GetAssetFromBundle<GameObject>("main", 
			"Prefabs/Widgets/Tooltip", 
			(prefab) =>
        {
            var tooltip = GameObjectUtils.AddNewChild(parent, prefab, offset).GetComponent<Tooltip>();
            callback(tooltip);
        });
    }

    /// Coroutine that scales the tooltip on and off, as well as waiting for a certain amount of time before scaling it off.
    private IEnumerator coShow(string message, float downPointerOffset, float duration = 0)
    {
        waitingToShow = true;

        this.transform.localScale = Vector3.zero;

        // The one-frame wait lets a Show from an earlier frame see killWaiting before it is
        // cleared.
        yield return null;

        killWaiting = false;

        // Confirm no other popup is showing.
        while (showing)
        {
            yield return new WaitForEndOfFrame();

            if (killWaiting)
            {
                yield break;
            }
        }

        // With a duration of zero or less, waitingToShow stays true, so the hold loop below is
        // skipped and the tooltip hides as soon as it has scaled in.
        if (duration > 0)
        {
            waitingToShow = false;
        }

        showing = true;

        SetText(message);
        SetPointerOffset(downPointerOffset);
        this.gameObject.SetActive(true);

        float time = 0;
        while (time < SCALE_TIME)
        {
            time = Mathf.Min(time + TimeManager.GetInstance().DeltaTime, SCALE_TIME);
            this.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time / SCALE_TIME);
            yield return new WaitForEndOfFrame();
        }

        time = 0;
        // Hide sets waitingToShow, which ends this hold early.
        while (time < duration && !waitingToShow)
        {
            time += TimeManager.GetInstance().DeltaTime;
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(coHide());
    }

    /// Stops showing a tooltip, passing in false to only hide it without executing the callback.
    public void Hide(bool useSetCallback = true)
    {
        waitingToShow = true;

        if (!useSetCallback)
        {
            hideCallback = null;
        }
    }

    private IEnumerator coHide()
    {
        float time = 0;

        while (time < SCALE_TIME)
        {
            time = Mathf.Min(time + TimeManager.GetInstance().DeltaTime, SCALE_TIME);
            this.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, time / SCALE_TIME);
            yield return new WaitForEndOfFrame();
        }

        this.gameObject.SetActive(false);
        showing = false;

        //possibly do certain things when hidden
        if (hideCallback != null)
        {
            hideCallback();
            hideCallback = null;
        }

        if (DestroyOnHide)
        {
            // The tooltip is destroyed after a one-second delay.
            Destroy(this.gameObject, 1);
        }
    }
}
