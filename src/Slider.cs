/*
 * A MonoBehaviour that lets the user drag a UI transform with mouse or touch, with inertia and a
 * rubber-band pull back inside a bounds rectangle after release. Update runs one handler per frame
 * for the current state: not dragging (inertia and spring), dragging, zooming or wheel scrolling.
 * State changes happen inside these handlers, and events report drag start, drag progress, drag
 * end, idle frames and each position change. Setup first finds the anchor, the ui child and the
 * collider. Callers then set bounds and stretch limits. An optional coroutine scrolls at a
 * constant rate until the stretched edge is reached.
 */
using UnityEngine;
using System;
using System.Collections;

public class Slider : MonoBehaviour
{
    /// <summary>
    /// ZOOMING only waits for the two-finger gesture to end; no code here scales anything while in
    /// it.
    /// </summary>
    private enum State
    {
        NOT_DRAGGING,
        DRAGGING,
        ZOOMING,
        SCROLLING
    }

    public delegate void SliderHandlerDelegate(Slider slider);
    /// <summary>
    /// Raised on each not-dragging frame that runs the inertia step, but not on frames skipped as
    /// idle.
    /// </summary>
    public event SliderHandlerDelegate notDraggingEvent;

    public delegate void SliderPositionHandlerDelegate(Slider slider, Vector2 dragOffset);
    public event SliderHandlerDelegate startDragEvent;
    public event SliderPositionHandlerDelegate draggingEvent;
    public event SliderPositionHandlerDelegate endDragEvent;

    /// <summary>
    /// Fired only when the new position differs from the current one, with the position about to be
    /// set and the one it replaces.
    /// </summary>
    public delegate void SliderMovingDelegate(Vector3 newPos, Vector3 oldPos);
    public event SliderMovingDelegate OnSliderMovingEvent;

    private State state;
    private bool canSlide = true;
    private bool interactionEnabled = true;

    private BoxCollider sliderCollider;
    private Camera colliderCamera;
    /// <summary>
    /// Set when a one-finger touch begins on the collider; GetCursorPos and the end-of-drag check
    /// follow only this finger.
    /// </summary>
    private int fingerId;
    /// <summary>
    /// World-space cursor point where the drag began; IsSliding treats Vector2.zero as no drag
    /// recorded.
    /// </summary>
    private Vector2 cursorStartPos;
    private Vector2 cursorLastPos;

    private Vector3 lastSliderPos;
    /// <summary>
    /// Counts frames with no position change while not dragging; past 5 the inertia step is
    /// skipped.
    /// </summary>
    private int idleCounter;

    protected Transform uiTransform;
    private Vector2 uiStartPos;
    /// <summary>
    /// Set from cursor motion while dragging (world units per second), decayed by damping
    /// afterwards, then divided by the anchor scale when applied.
    /// </summary>
    private Vector2 velocity;
    private float damping = 3f;
    private float springK = 12f;

    private float updateDeltaTime;

    /// <summary>
    /// Allowed local range of the ui transform; SetUIBounds stores it with its x argument as the
    /// right edge.
    /// </summary>
    protected Rect uiBounds = new Rect(0, 0, 0, 0);

    protected Transform uiAnchor;

    /// <summary>
    /// Minimum cursor travel from cursorStartPos before IsSliding reports true.
    /// </summary>
    private float dragThreshold = 10f;

    public bool horizontalEnabled = true;
    public bool verticalEnabled = true;
    /// <summary>
    /// How far past each bound the position may go while dragging; ConstrainDestination and
    /// AtBounds use the same limits.
    /// </summary>
    public float maxStretchX = 200f;
    public float maxStretchY = 200f;

    public bool canSlideIfFullyVisible = true;

    public bool canZoom = false;

    public bool verticalMouseScrollingEnabled = false;
    public float verticalMouseScrollSpeed = 100f;

    protected virtual void Awake()
    {
        colliderCamera = CameraManager.GetInstance().GetMainCamera();
        Initialize();
    }

    protected virtual void Update()
    {
        // Delta time comes from TimeManager rather than Time.deltaTime, and every velocity and
        // spring step scales by it.
        updateDeltaTime = TimeManager.GetInstance().DeltaTime;

        // When sliding is off no handler runs, so the position, the state and any ongoing inertia
        // all freeze.
        if (canSlide)
        {
            switch (state)
            {
                case State.NOT_DRAGGING:
                    UpdateNotDragging();
                    break;
                case State.DRAGGING:
                    UpdateDragging();
                    break;
                case State.ZOOMING:
                    UpdateZooming();
                    break;
                case State.SCROLLING:
                    UpdateScrolling();
                    break;
            }
        }
    }

    private void OnDestroy()
    {
        // Clears the four drag-state events so the destroyed slider keeps no references to their
        // subscribers.
        notDraggingEvent = null;
        startDragEvent = null;
        draggingEvent = null;
        endDragEvent = null;
    }

    public void setTransforms(Transform uiAnchor, Transform uiTransform, Transform uiCollider)
    {
        // If an anchor is given without a ui transform, nothing is assigned. Otherwise both fields
        // are overwritten, nulls included.
        if (uiAnchor != null && uiTransform == null)
        {
            PSLog.LogError(this, "Error: UIAnchor and UITranform required!");
        }
        else
        {
            this.uiAnchor = uiAnchor;
            this.uiTransform = uiTransform;
        }

        if (uiCollider != null)
        {
            sliderCollider = uiCollider.GetComponent<BoxCollider>();
            if (sliderCollider == null)
            {
                PSLog.LogError(this, "Collider child is missing BoxCollider component");
            }
        }
    }

    /// <summary>
    /// Also called by the SetCollider and SetUIAnchor setters, so each call resets the state to
    /// NOT_DRAGGING. A drag in progress then ends without endDragEvent.
    /// </summary>
    private void Initialize()
    {
        state = State.NOT_DRAGGING;

        // Falls back to the children "anchor" and "anchor/ui" only for references not already
        // supplied through setTransforms.
        if (uiAnchor == null)
        {
            Transform anchor = transform.Find("anchor");
            if (anchor != null)
            {
                uiAnchor = anchor;

                if (uiTransform == null)
                {
                    Transform ui = anchor.Find("ui");
                    if (ui == null)
                    {
                        PSLog.LogError(this, "UI child of Anchor missing!");
                    }
                    else
                    {
                        uiTransform = ui; // ui object must exist
                    }
                }
            }
        }

        if (sliderCollider == null)
        {
            TryGetSliderCollider();
        }
    }

    private void TryGetSliderCollider()
    {
        Transform collider = transform.Find("collider");
        // A missing collider child is silent; only a child without a BoxCollider is logged.
        if (collider == null) return;

        sliderCollider = collider.GetComponent<BoxCollider>();
        if (sliderCollider == null)
        {
            PSLog.LogError(this, "Collider child is missing BoxCollider component");
        }
    }

    public BoxCollider SliderCollider
    {
        // Looks the collider up lazily, so the child can be added after Awake.
        get
        {
            if (null == sliderCollider)
            {
                TryGetSliderCollider();
            }
            return sliderCollider;
        }
    }


    private bool ColliderHit(Vector2 inputPosition, out Vector2 hitPoint)
    {
        RaycastHit hit;
        // Passes the screen position straight to RaycastManager; callers here only need the hit
        // result and discard the point.
        if (RaycastManager.GetInstance().Raycast(sliderCollider,
                inputPosition, out hit))
        {
            hitPoint = hit.point;
            return true;
        }
        hitPoint = Vector2.zero;
        return false;
    }

    /// <summary>
    /// Returns Vector2.zero when the tracked finger is gone or there are no touches. With a mouse
    /// it returns the mouse position. Offsets computed from zero equal minus cursorStartPos.
    /// </summary>
    private Vector2 GetCursorPos()
    {
        if (!Input.multiTouchEnabled)
        {
            return colliderCamera.ScreenToWorldPoint(Input.mousePosition);
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch cursor = Input.GetTouch(i);
            if (cursor.fingerId == fingerId)
            {
                return colliderCamera.ScreenToWorldPoint(cursor.position);
            }
        }
        return Vector2.zero;
    }

    protected void UpdateNotDragging()
    {
        // These three flags are checked in order zoom, drag, scroll, so a zoom wins over a drag in
        // the same frame.
        bool zoomed = false;
        bool dragged = false;
        bool scrolled = false;

        Vector2 dummyHitPoint;

        Vector3 sliderPos = GetUIPos();
        if (interactionEnabled)
        {
            if (Input.multiTouchEnabled)
            {
                // A drag can start only when exactly one finger is down and that touch began this
                // frame on the collider.
                if (Input.touchCount == 1) //TOUCH BEGIN COMPLETE
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch cursor = Input.GetTouch(i);
                        if (cursor.phase == TouchPhase.Began)
                        {
                            if (ColliderHit(cursor.position, out dummyHitPoint))
                            {
                                fingerId = cursor.fingerId;
                                dragged = true;
                            }
                        }
                    }
                }

                if (!dragged && IsZoomable() && Input.touchCount == 2)
                {
                    zoomed = true;
                }
            }
            else // Mouse
            {
                if (Input.GetMouseButtonDown(0) && ColliderHit(Input.mousePosition, out dummyHitPoint))
                {
                    dragged = true;
                }
            }

            if (!dragged && !zoomed && verticalMouseScrollingEnabled && Input.GetAxis("Mouse ScrollWheel") != 0f)
            {
                scrolled = true;
            }
        }

        if (zoomed)
        {
            state = State.ZOOMING;
        }
        else if (dragged)
        {
            state = State.DRAGGING;
            // Both start and last positions are reset so the first dragging frame sees zero offset
            // and zero velocity.
            cursorStartPos = cursorLastPos = GetCursorPos();
            uiStartPos = sliderPos;
            idleCounter = 0;
            if (startDragEvent != null) { startDragEvent(this); }
        }
        else if (scrolled)
        {
            state = State.SCROLLING;
            UpdateScrolling();
        }
        else
        {
            // Once the position has stayed unchanged for more than 5 frames the inertia and spring
            // step is skipped, until a drag or scroll resets the counter.
            if (sliderPos == lastSliderPos)
            {
                if (++idleCounter > 5)
                    return;
            }

            lastSliderPos = sliderPos;

            // update velocity
            velocity *= (1f - updateDeltaTime * damping);
            // update sliding
            float xPos = sliderPos.x;
            float yPos = sliderPos.y;

            if (horizontalEnabled)
            {
                // stop horizontal movement
                if (sliderPos.x < uiBounds.xMin || sliderPos.x > uiBounds.xMax)
                {
                    velocity.x = 0f;
                }

                // Velocity is in world units; dividing by the anchor scale turns it into the ui
                // transform's local units.
                xPos += updateDeltaTime * velocity.x / uiAnchor.localScale.x;

                if (xPos > uiBounds.xMax)
                {
                    // Spring pull-back, e.g. 50 units past xMax with dt 0.016 and springK 12 moves
                    // 50 × 0.192 = 9.6 units back this frame.
                    xPos += (uiBounds.xMax - xPos) * updateDeltaTime * springK;
                }
                else if (xPos < uiBounds.xMin)
                {
                    xPos += (uiBounds.xMin - xPos) * updateDeltaTime * springK;

                }
            }

            if (verticalEnabled)
            {
                // stop vertical movement
                if (sliderPos.y < uiBounds.yMin || sliderPos.y > uiBounds.yMax)
                {
                    velocity.y = 0f;
                }

                yPos += updateDeltaTime * velocity.y / uiAnchor.localScale.y;

                if (yPos > uiBounds.yMax)
                {
                    yPos += (uiBounds.yMax - yPos) * updateDeltaTime * springK;
                }
                else if (yPos < uiBounds.yMin)
                {
                    yPos += (uiBounds.yMin - yPos) * updateDeltaTime * springK;

                }
            }

            // Keeps the current z so only x and y are driven.
            Vector3 newPos = ConstrainDestination(new Vector3(xPos, yPos, uiTransform.localPosition.z));

            // Compares against the still-unchanged transform, so the event sees new and old
            // positions before SetUIPos applies the new one.
            if(newPos != GetUIPos() && OnSliderMovingEvent != null)
            {
                OnSliderMovingEvent(newPos, GetUIPos());
            }

            SetUIPos(newPos);

            if (notDraggingEvent != null) { notDraggingEvent(this); }
        }
    }

    protected void UpdateDragging()
    {
        bool ended = false;
        bool zoomed = false;
        Vector3 sliderPos = GetUIPos();
        Vector2 cursorPos = GetCursorPos();
        // If the tracked finger is gone, GetCursorPos returns zero and the offset becomes minus
        // cursorStartPos.
        Vector2 dragOffset = (Vector2)cursorPos - cursorStartPos;

        if (Input.multiTouchEnabled)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch cursor = Input.GetTouch(i);
                // Only the end or cancel of the finger that started the drag ends it; other
                // fingers are ignored.
                if ((cursor.phase == TouchPhase.Ended || cursor.phase == TouchPhase.Canceled) && cursor.fingerId == fingerId)
                {
                    ended = true;
                }
            }

            if (!ended && IsZoomable() && Input.touchCount == 2)
            {
                zoomed = true;
            }
        }
        else if (!Input.GetMouseButton(0))
        {
            // With a mouse the drag ends on the first frame the left button is no longer held.
            ended = true;
        }

        if (zoomed)
        {
            state = State.ZOOMING;
        }
        else if (ended)
        {
            // Velocity keeps its last dragging value, so the NOT_DRAGGING handler continues the
            // motion as a fling.
            if (endDragEvent != null) { endDragEvent(this, dragOffset); }
            state = State.NOT_DRAGGING;
        }
        else
        {
            idleCounter = 0;
            float xPos = sliderPos.x;
            float yPos = sliderPos.y;
            // Per-frame cursor displacement divided by delta time, e.g. 8 world units in 0.016 s
            // gives 500 units per second.
            velocity = (cursorPos - cursorLastPos) / updateDeltaTime;

            if (horizontalEnabled)
            {
                // Position is computed from the drag start, not added up frame by frame, so it
                // follows the cursor without drift.
                xPos = uiStartPos.x + dragOffset.x / uiAnchor.localScale.x;

                if (xPos > uiBounds.xMax)
                {
                    // Rubber-band resistance: a raw overshoot of 30 past xMax is cut by 0.67 × 30
                    // = 20.1, leaving 9.9, and the clamp then caps it at maxStretchX.
                    xPos += (uiBounds.xMax - xPos) * .67f;
                }
                else if (xPos < uiBounds.xMin)
                {
                    xPos += (uiBounds.xMin - xPos) * .67f;
                }

                xPos = Mathf.Clamp(xPos, uiBounds.xMin - maxStretchX,
                    uiBounds.xMax + maxStretchX);
            }
            if (verticalEnabled)
            {
                yPos = uiStartPos.y + dragOffset.y / uiAnchor.localScale.y;

                if (yPos > uiBounds.yMax)
                {
                    yPos += (uiBounds.yMax - yPos) * .67f;
                }
                else if (yPos < uiBounds.yMin)
                {
                    yPos += (uiBounds.yMin - yPos) * .67f;

                }

                yPos = Mathf.Clamp(yPos, uiBounds.yMin - maxStretchY,
                    uiBounds.yMax + maxStretchY);
            }

            Vector3 newPos = ConstrainDestination(new Vector3(xPos, yPos, uiTransform.localPosition.z));

            if (newPos != GetUIPos() && OnSliderMovingEvent != null)
            {
                OnSliderMovingEvent(newPos, GetUIPos());
            }

            SetUIPos(newPos);

            cursorLastPos = cursorPos;
            if (draggingEvent != null) { draggingEvent(this, dragOffset); }
        }
    }

    protected void UpdateZooming()
    {
        bool zoomEnded = false;
        if (Input.multiTouchEnabled)
        {
            // With touch, zooming ends as soon as the finger count is not two.
            if (Input.touchCount != 2)
            {
                zoomEnded = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            zoomEnded = true;
        }

        if (zoomEnded)
        {
            state = State.NOT_DRAGGING;
        }
    }

    protected void UpdateScrolling()
    {
        // Called directly on the frame the wheel is first detected, so that first wheel step moves
        // the content too.
        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        if(scrollInput == 0f)
        {
            state = State.NOT_DRAGGING;
            return;
        }

        // Wheel input cancels any running auto-scroll and inertia on y, so only the wheel moves
        // the content vertically.
        stopAutoScroll();
        idleCounter = 0;
        Vector3 sliderPos = GetUIPos();

        lastSliderPos = sliderPos;

        velocity = new Vector2(velocity.x, 0f);
            
        // update sliding
        float xPos = sliderPos.x;
        float yPos = sliderPos.y;
        
        // Wheel axis times speed gives the step, e.g. 0.1 × 100 moves 10 local units.
        yPos += scrollInput * verticalMouseScrollSpeed;

        if (yPos > uiBounds.yMax)
        {
            yPos += (uiBounds.yMax - yPos) * .67f;
        }
        else if (yPos < uiBounds.yMin)
        {
            yPos += (uiBounds.yMin - yPos) * .67f;

        }

        // Unlike dragging, the wheel clamps to the bounds with no stretch, so scrolling stops
        // exactly at an edge.
        yPos = Mathf.Clamp(yPos, uiBounds.yMin, uiBounds.yMax);

        Vector3 newPos = ConstrainDestination(new Vector3(xPos, yPos, uiTransform.localPosition.z));

        SetUIPos(newPos);
    }

    /// <summary>
    /// The base version clamps each enabled axis to the bounds widened by the stretch limits.
    /// Subclasses can override it to add their own limits; every position step goes through it.
    /// </summary>
    protected virtual Vector3 ConstrainDestination(
        Vector3 dest)
    {
        if (horizontalEnabled)
        {
            dest.x = Mathf.Clamp(dest.x, uiBounds.xMin - maxStretchX,
                uiBounds.xMax + maxStretchX);
        }
        if (verticalEnabled)
        {
            dest.y = Mathf.Clamp(dest.y, uiBounds.yMin - maxStretchY,
            uiBounds.yMax + maxStretchY);
        }
        return dest;
    }

    public bool IsSlideable()
    {
        return canSlide;
    }

    public bool IsZoomable()
    {
        return canSlide && canZoom;
    }

    public bool IsInteractionEnabled()
    {
        return interactionEnabled;
    }

    public void SetSlideable(bool slideable)
    {
        canSlide = slideable;
        // Zeroing velocity means re-enabling sliding does not resume an old fling.
        if (!canSlide)
        {
            velocity = Vector2.zero;
        }
    }

    public void SetInteractionEnabled(bool enabled)
    {
        interactionEnabled = enabled;
    }

    public bool IsDragging()
    {
        return state == State.DRAGGING;
    }

    public void ForceEndDrag()
    {
        // Unlike a natural release, velocity is zeroed here, so the content stops without a fling.
        if (state == State.DRAGGING)
        {
            velocity = Vector2.zero;
            if (endDragEvent != null)
            {
                Vector2 cursorPos = GetCursorPos();
                Vector2 dragOffset = (Vector2)cursorPos - cursorStartPos;
                endDragEvent(this, dragOffset);
            }
            state = State.NOT_DRAGGING;
        }
    }

    public bool CanSlideIfFullyVisible()
    {
        return canSlideIfFullyVisible;
    }

    public Transform GetUITransform()
    {
        return uiTransform;
    }

    public Transform GetUIAnchor()
    {
        return uiAnchor;
    }

    public Vector3 GetUIPos()
    {
        return uiTransform.localPosition;
    }
    public Vector3 UiTransformLocalPositon { get { return uiTransform.localPosition; } }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    public void SetColliderPosition(Vector3 pos)
    {
        // Initialize fills in a missing collider reference first, and also resets the state.
        Initialize();
        sliderCollider.center = pos;
    }

    public void SetColliderSize(Vector3 size)
    {
        Initialize();
        sliderCollider.size = size;
    }

    public void SetUIAnchorPosition(Vector3 pos)
    {
        Initialize();
        uiAnchor.localPosition = pos;
    }

    public void SetUIBounds(float x, float y, float width, float height)
    {
        // Stored as xMin = x − width, e.g. (100, 0, 300, 50) allows x in [−200, 100] and y in [0,
        // 50].
        uiBounds.Set(x - width, y, width, height);
    }

    public void SetStretchLimits(float x, float y)
    {
        maxStretchX = x;
        maxStretchY = y;
    }

    public void TweenUIPositionTo(float duration,
        Vector3 targetPos, GoEaseType easeType, System.Action<AbstractGoTween> callback = null, bool realTime = false)
    {
        // Tweens the ui transform with the Go tweening library; realTime makes it ignore the time
        // scale.
        GoTweenConfig config = new GoTweenConfig();
        if (realTime)
        {
            config.propertyUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
        }
        config.easeType = easeType;
        PositionTweenProperty tweenProp =
            new PositionTweenProperty(targetPos, false, true);
        config.addTweenProperty(tweenProp);
        if (callback != null)
        {
            config.onComplete(callback);
        }
        GoTween tween = new GoTween(uiTransform, duration, config, null);
        Go.addTween(tween);
    }

    public void ResetUIPosToStart()
    {
        // Only the axes that can slide are reset to zero; with neither axis enabled both are
        // zeroed.
        if (verticalEnabled && !horizontalEnabled)
        {
            uiTransform.localPosition = new Vector3(uiTransform.localPosition.x, 0, uiTransform.localPosition.z);
        }
        else if (horizontalEnabled && !verticalEnabled)
        {
            uiTransform.localPosition = new Vector3(0, uiTransform.localPosition.y, uiTransform.localPosition.z);
        }
        else
        {
            uiTransform.localPosition = new Vector3(0, 0, uiTransform.localPosition.z);
        }

        stopAutoScroll();
    }



    public void SetUIPos(Vector3 pos)
    {
        uiTransform.localPosition = pos;
    }

    /// <summary>
    /// True only at or beyond the stretched outer limit, not the bounds themselves, on any axis
    /// asked for.
    /// </summary>
    public bool AtBounds(bool checkXBounds, bool checkYBounds)
    {
        if (checkXBounds)
        {
            if (uiTransform.localPosition.x <= uiBounds.xMin - maxStretchX ||
                uiTransform.localPosition.x >= uiBounds.xMax + maxStretchX)
            {
                return true;
            }
        }

        if (checkYBounds)
        {
            if (uiTransform.localPosition.y <= uiBounds.yMin - maxStretchY ||
                uiTransform.localPosition.y >= uiBounds.yMax + maxStretchY)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSliding()
    {
        // Distance is in world units from the drag start; it uses the same cursor lookup as
        // dragging.
        return cursorStartPos != Vector2.zero &&
            Vector3.Distance(cursorStartPos, GetCursorPos()) > dragThreshold;
    }

    #region AutoScroll Functions
    public void autoScroll(Vector3 scrollRate, float waitTime = 0.0f, bool stopOnInput = true)
    {
        // StopAllCoroutines ends every coroutine on this component, so only one auto-scroll runs
        // at a time.
        StopAllCoroutines();
        StartCoroutine(coAutoScroll(scrollRate, waitTime, stopOnInput));
    }

    public void stopAutoScroll()
    {
        StopAllCoroutines();
    }

    public IEnumerator coAutoScroll(Vector3 scrollRate, float waitTime, bool stopOnInput)
    {
        float time = 0;
        // Waits in unscaled time, so a paused time scale does not hold the scroll back.
        while (time < waitTime)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
            // With stopOnInput, any drag, zoom or wheel scroll during the wait or the scroll ends
            // the coroutine.
            if (stopOnInput)
            {
                if (state != State.NOT_DRAGGING)
                {
                    yield break;
                }
            }
        }

        // The position is advanced from this local copy, so each frame overwrites any other change
        // made to the ui position meanwhile.
        Vector3 scrollPos = GetUIPos();
        while (true)
        {
            if (stopOnInput)
            {
                if (state != State.NOT_DRAGGING)
                {
                    yield break;
                }
            }
                
            scrollPos += (scrollRate * Time.unscaledDeltaTime);
            SetUIPos(scrollPos);
            // The end check is made on every axis that is moving, in either direction.
            if (AtBounds(scrollRate.x != 0.0f, scrollRate.y != 0.0f))
            {
                yield break;
            }

            yield return null;
        }
    }

    #endregion

}
