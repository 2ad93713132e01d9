/*
 * Pans and zooms a target object from mouse and touch input, run as a coroutine. setup must run
 * first: it creates an empty pivot object, records the target's scale and records the world
 * positions of four blocker children that limit panning. HandleZoomAndTranslate then runs once per
 * frame. Wheel or pinch zoom makes the target a child of the pivot, moves the pivot under the
 * cursor or between the fingers, and scales the pivot between a floor and a ceiling. A one-finger
 * drag moves the target but stops the blockers at their borders. ResetAll eases the target back to
 * its start over about a second, and PauseControls stops input handling.
 */
using UnityEngine;
using System.Collections;

public class PinchZoom
{
    /// <summary>
    /// Zoom step size, copied from the zMod argument when the coroutine starts.
    /// </summary>
    float zoomMod;
    /// <summary>
    /// True while the reset animation is running; cleared by the first unpaused frame after it
    /// ends.
    /// </summary>
    bool Reset = false;
    private bool Pause = false;
    /// <summary>
    /// Pivot that the target is parented to while zooming, so scaling happens around the cursor or
    /// finger midpoint.
    /// </summary>
    public GameObject centerPoint;
    NinePointAnchor ViewAnchors;
    Vector3 StartingPos;
    /// <summary>
    /// Finger distance in screen pixels from the last pinch sample; reset to 0 when only one finger
    /// touches.
    /// </summary>
    float lastPinchDistance = 0;
    /// <summary>
    /// Target scale captured in setup and restored every frame, so only the pivot's scale changes
    /// the visible size.
    /// </summary>
    Vector3 originalScale;
    GameObject Top, Bottom, Left, Right;
    /// <summary>
    /// World coordinates of the blockers at setup time; a drag may not move a blocker past its
    /// border.
    /// </summary>
    float leftBorder, rightBorder, topBorder, bottomBorder;


    /// <summary>
    /// Screen-space distance between the first two touches; needs at least two active touches.
    /// </summary>
    float GetDistanceBetweenFingers()
    {
        Vector2 fingerOnePos = Input.GetTouch(0).position;
        Vector2 fingerTwoPos = Input.GetTouch(1).position;
        return Vector2.Distance(fingerTwoPos, fingerOnePos);

    }
    /// <summary>
    /// World-space midpoint of the first two touches, with z dropped; used as the pinch pivot.
    /// </summary>
    Vector2 GetAveragePosBetweenFingers()
    {
        Vector2 fingerOnePos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        Vector2 fingerTwoPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
        Vector2 AvgFingerPos = new Vector2((fingerOnePos.x + fingerTwoPos.x) / 2, (fingerOnePos.y + fingerTwoPos.y) / 2);

        return AvgFingerPos;

    }

    /// <summary>
    /// Must be called before HandleZoomAndTranslate, which relies on the pivot, the anchors and the
    /// blockers set here.
    /// </summary>
    public void setup(NinePointAnchor viewAnchors, GameObject target)
    {
        ViewAnchors = viewAnchors;

        centerPoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        GameObject.Destroy(centerPoint);
        centerPoint = new GameObject("CenterPoint");
        viewAnchors.SetParent(centerPoint, NinePointAnchor.Location.MiddleCenter);

        Reset = false;
        originalScale = target.transform.localScale;
        // The target needs direct children named BlockerTop, BlockerBottom, BlockerLeft and
        // BlockerRight; if one is missing, the .gameObject access throws.
        Top = target.transform.FindChild("BlockerTop").gameObject;
        Bottom = target.transform.FindChild("BlockerBottom").gameObject;
        Left = target.transform.FindChild("BlockerLeft").gameObject;
        Right = target.transform.FindChild("BlockerRight").gameObject;
        // Borders are read once here; as children of the target, the blockers move with later pans
        // and zooms.
        topBorder = Top.transform.position.y;
        bottomBorder = Bottom.transform.position.y;
        leftBorder = Left.transform.position.x;
        rightBorder = Right.transform.position.x;
        centerPoint.transform.position = new Vector3(0, 0, 0);


    }
    void resetParenting(GameObject obj, NinePointAnchor.Location parent)
    {
        ViewAnchors.SetParent(centerPoint, NinePointAnchor.Location.MiddleCenter);
        ViewAnchors.SetParent(obj, NinePointAnchor.Location.MiddleCenter);
    }
    Vector3 originalPos;
    Vector3 originalMousePos;
    Vector3 originalTouchPos;
    float elapsedTime;
    /// <summary>
    /// Mouse drag: records the target position and the cursor world point on press, then offsets
    /// the target by how far the cursor has moved, e.g. press at x=2 with target at 0, drag to x=5
    /// gives target x=3.
    /// </summary>
    void HandleSwipe(GameObject Target)
    {
        if (Input.GetMouseButtonDown(0))
        {

            originalPos = Target.transform.position;
            originalMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 deltaPos = originalMousePos - currentPos;
            Target.transform.position = originalPos - deltaPos;
        }
        int fingerCount = 0;
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                fingerCount++;
            }
        }

    }
    public void ResetAll()
    {
        // The coroutine sees this on its next frame and starts the return animation.
        Reset = true;
    }
    public void PauseControls(bool pause)
    {
        // Pausing skips input handling only; a reset animation that has already started keeps
        // running.
        this.Pause = pause;
    }

    /// <summary>
    /// This is a coroutine, so a MonoBehaviour must start it; the loop never exits by itself and
    /// runs until it is stopped. StartingPos, the reset destination, is the target position when it
    /// starts.
    /// </summary>
    public IEnumerator HandleZoomAndTranslate(GameObject target, float zoomFloor, float zoomCeiling, float zSpeed = 4, float zMod = .5f)
    {
        zoomMod = zMod;
        float time = 1;
        StartingPos = target.transform.position;
        while (true)
        {
            if (elapsedTime < time && Reset == true)
            {
                // Lerps from the current values with t = elapsedTime / 1s, so the motion eases in;
                // at 0.5s it covers half the remaining distance in that frame.
                target.transform.position = Vector3.Lerp(target.transform.position, StartingPos, elapsedTime / time);
                centerPoint.transform.localScale = Vector3.Lerp(centerPoint.transform.localScale, new Vector3(1, 1, 1), elapsedTime / time);
                elapsedTime += Time.deltaTime;
            }
            else
            {
                if (!Pause)
                {
                    // Leaving the reset branch ends the reset, so a later ResetAll starts a fresh
                    // one-second animation.
                    elapsedTime = 0;
                    Reset = false;
                    Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (Input.GetAxis("Mouse ScrollWheel") > 0f)
                    {
                        ViewAnchors.SetParent(target, NinePointAnchor.Location.MiddleCenter);
                        // The pivot is moved under the cursor and the target is then made its
                        // child, so the scale change below is centred on the cursor.
                        centerPoint.transform.position = new Vector3(mousePos.x, mousePos.y, centerPoint.transform.position.z);
                        target.transform.parent = centerPoint.transform;
                        // Each scrolled frame adds zoomMod*0.1 to x and y whatever the wheel
                        // amount, e.g. zMod 0.5 gives +0.05; z is untouched because the added
                        // vector's z is 0.
                        centerPoint.transform.localScale = centerPoint.transform.localScale + new Vector3(zoomMod * .1f, zoomMod * .1f);
                        if (centerPoint.transform.localScale.x >= zoomCeiling)
                        {
                            centerPoint.transform.localScale = new Vector3(zoomCeiling, zoomCeiling, 1);
                        }
                        Debug.Log(centerPoint.transform.localScale);
                    }
                    if (Input.GetAxis("Mouse ScrollWheel") < 0f)
                    {
                        ViewAnchors.SetParent(target, NinePointAnchor.Location.MiddleCenter);
                        centerPoint.transform.position = new Vector3(mousePos.x, mousePos.y, centerPoint.transform.position.z);
                        target.transform.parent = centerPoint.transform;
                        // Zooming out mirrors zooming in, subtracting the same step and clamping
                        // at zoomFloor.
                        centerPoint.transform.localScale = centerPoint.transform.localScale - new Vector3(zoomMod * .1f, zoomMod * .1f);
                        if (centerPoint.transform.localScale.x <= zoomFloor)
                        {
                            centerPoint.transform.localScale = new Vector3(zoomFloor, zoomFloor, 1);
                        }


                    }

                    int fingerCount = 0;
                    foreach (Touch touch in Input.touches)
                    {

                        if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                        {
                            fingerCount++;
                        }
                        if (touch.phase == TouchPhase.Began)
                        {
                            // Input.touchCount includes the touch that is just beginning, so a
                            // single new finger clears the pinch baseline.
                            if (Input.touchCount == 1)
                            {
                                lastPinchDistance = 0;
                            }
                            if (Input.touchCount >= 2)     //If there are two or more finger on the screen
                            {

                                // A second finger sets the baseline distance and moves the pivot
                                // between the fingers before parenting the target to it.
                                lastPinchDistance = GetDistanceBetweenFingers(); //...it measures the distance between the two fingers
                                ViewAnchors.SetParent(target, NinePointAnchor.Location.MiddleCenter);
                                Vector2 fingerPos = GetAveragePosBetweenFingers();
                                centerPoint.transform.position = new Vector3(fingerPos.x, fingerPos.y, centerPoint.transform.position.z);
                                target.transform.parent = centerPoint.transform;
                            }
                        }

                        if (touch.phase == TouchPhase.Moved)
                        {


                            if (Input.touchCount == 1)
                            {
                                lastPinchDistance = 0;
                            }
                            if (Input.touchCount >= 2)     //If there are two or more finger on the screen
                            {

                                float distance = GetDistanceBetweenFingers();
                                // Example: distance 300, last 200, deltaTime 0.02 and zoomMod 0.5
                                // give delta = 100*0.02/2 = 1 and mod = -0.25, so the scale grows
                                // by 0.25.
                                float delta = Mathf.Abs(distance - lastPinchDistance) * Time.deltaTime / 2;
                                float mod = zoomMod / 2;
                                if (distance > lastPinchDistance)
                                {
                                    // A negative mod makes the subtraction below enlarge the
                                    // pivot, so spreading the fingers zooms in.
                                    mod *= -1;
                                }

                                centerPoint.transform.localScale = centerPoint.transform.localScale - new Vector3(delta * mod, delta * mod);
                                if (centerPoint.transform.localScale.x >= zoomCeiling)
                                {
                                    centerPoint.transform.localScale = new Vector3(zoomCeiling, zoomCeiling, centerPoint.transform.localScale.z);
                                }
                                if (centerPoint.transform.localScale.x <= zoomFloor)
                                {
                                    centerPoint.transform.localScale = new Vector3(zoomFloor, zoomFloor, centerPoint.transform.localScale.z);
                                }

                                // This loop runs once per touch, so when both fingers move, the
                                // second pass sees distance equal to the baseline and adds no
                                // further zoom that frame.
                                lastPinchDistance = distance;
                            }
                        }
                        if (touch.phase == TouchPhase.Ended)     //...if there are two or more finger on the screen
                        {
                            if (Input.touchCount >= 2)
                            {
                                // Measures the baseline again, so the next Moved frame compares
                                // against the current first two touches.
                                lastPinchDistance = GetDistanceBetweenFingers();
                            }
                        }
                    }

                    if (Input.touches.Length > 0)
                    {
                        // Unless the first touch is moving, the drag anchor follows it, so a pan
                        // starts from where the finger is.
                        if (Input.GetTouch(0).phase != TouchPhase.Moved)
                        {
                            originalTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        }
                        if (Input.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            Vector3 currentPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                            Vector3 newPos = currentPos;
                            Vector3 deltaPos = originalTouchPos - currentPos;
                            // Each check clamps one axis, so the blocker lands exactly on its
                            // border. Example: Top at 5, topBorder 4 and deltaPos.y 3 would put
                            // Top at 2. newPos.y is chosen so the target moves by only -1, leaving
                            // Top at 4.
                            if (Top.transform.position.y - deltaPos.y <= topBorder)
                            {
                                newPos = new Vector3(newPos.x, originalTouchPos.y - Top.transform.position.y + topBorder, newPos.z);
                            }
                            if (Bottom.transform.position.y - deltaPos.y >= bottomBorder)
                            {
                                newPos = new Vector3(newPos.x, originalTouchPos.y - Bottom.transform.position.y + bottomBorder, newPos.z);
                            }
                            if (Right.transform.position.x - deltaPos.x <= rightBorder)
                            {
                                newPos = new Vector3(originalTouchPos.x - Right.transform.position.x + rightBorder, newPos.y, newPos.z);
                            }
                            if (Left.transform.position.x - deltaPos.x >= leftBorder)
                            {
                                newPos = new Vector3(originalTouchPos.x - Left.transform.position.x + leftBorder, newPos.y, newPos.z);
                            }
                            // The delta is worked out again from the clamped position before the
                            // target moves.
                            deltaPos = originalTouchPos - newPos;
                            target.transform.position = target.transform.position - deltaPos;
                        }
                        // The anchor is updated every frame, so panning applies the per-frame
                        // finger movement.
                        originalTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    }


                    // Reparenting keeps world scale by changing the target's local scale; this
                    // line undoes that change.
                    target.transform.localScale = originalScale;
                }
            }
            // Yields once per frame.
            yield return null;
        }
    }
}
