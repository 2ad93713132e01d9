/*
 * Animates one copied wheel wedge into its slot in the calculation window. When a window is given,
 * Init puts the wedge on the controller's clear list, claims the window's next unshown slot and
 * starts coroutines. One spawns highlight particles. Another waits and then lets Update carry the
 * wedge along a rising-then-falling curve while GoKit tweens rotate and rescale it. After landing,
 * the text bursts and pulses. The flags updatePostion and HasBeenCleared link these coroutines,
 * Update and the controller's clearing.
 */
using System.Collections;
using UnityEngine;

public class WedgeEffectScript : MonoBehaviour
{
    /// <summary>
    /// When true, particles and trail are skipped and the flight lasts 0.01 s instead of 0.6 s.
    /// </summary>
    private bool instant = false;
    private GameObject windowObj;
    private WheelCalculationWindowScript windowScript;

    /// <summary>
    /// Slot in the window's Wedges array this wedge flies to; stays null if the lookup in
    /// getDestination fails.
    /// </summary>
    private GameObject destinationWedge = null;
    private tk2dTextMesh textMesh;

    private bool shouldShowAnimation = true;

    /// <summary>
    /// Set by WedgeFlyAnimation after its wait; while true, Update drives the flight, and Update
    /// clears it on arrival.
    /// </summary>
    private bool updatePostion = false;
    private float startTime = 0.0f;
    private Vector3 startPos = Vector3.zero;
    
    private float wedgeWaitTime = 1f;
    /// <summary>
    /// WedgeFlyAnimation replaces this with 0.6 or 0.01 before updatePostion lets Update read it,
    /// so this starting value never times a flight.
    /// </summary>
    private float wedgeFlyTime = 19.4f;
    /// <summary>
    /// Upward rise per unit of normalized time at the start of the flight, before the t⁴ term in
    /// Update pulls the wedge down to its slot.
    /// </summary>
    private float startingYoffset = 750.0f;
    /// <summary>
    /// Set by WheelGameEffectsController.ClearWheelEffects; keeps the wedge off layer 8 after its
    /// wait, which also means CreateFinalBurstEffects spawns nothing.
    /// </summary>
    public bool HasBeenCleared = false;

    public void Init(GameObject _windowObj, GameObject _wedgeOrigin, bool _instant = false, bool _shouldShowAnimation = true)
    {
        windowObj = _windowObj;
        instant = _instant;
        shouldShowAnimation = _shouldShowAnimation;
        // Registered before the null checks, so a wedge without a window is still on the
        // controller's clear list.
        EffectsManager.GetInstance().WheelGameEffectsCtrller.AddObjToClearList(gameObject);

        if (windowObj == null) 
            return;

        windowScript = windowObj.GetComponent<WheelCalculationWindowScript>();
        if (windowScript == null) 
            return;

        // The slot is claimed here, before the flight coroutine reads destinationWedge after its
        // first wait.
        getDestination();
        startAnimation();
        setTextMaterial();
    }

    void setTextMaterial()
    {
        textMesh = gameObject.GetComponentInChildren<tk2dTextMesh>();
        if (textMesh != null)
        {
            if (textMesh.text.Contains("COLLECT") == true)
            {
                textMesh.GetComponent<Renderer>().material = Resources.Load("System_CoopBlackShaded-Whitematerial") as Material;
            }

            // "COLLECT" contains no X, so it gets the width of 1 below; only texts containing an X
            // get 1000.
            if (textMesh.text.Contains("X") == true)   //slots bonus game text
            {
                textMesh.wordWrapWidth = 1000;
            }
            else //for regular wedge text
            {
                textMesh.wordWrapWidth = 1;
            }

            // Commit rebuilds the text mesh so the new width and material take effect.
            textMesh.Commit();
        }
    }

    void startAnimation()
    {
        if (instant == false)
        {
            StartCoroutine(SpawnHighlightParticles());
        }
        
        // Both coroutines run side by side; with shouldShowAnimation false the wedge stays where
        // it was spawned.
        if (shouldShowAnimation)
        {
            StartCoroutine(WedgeFlyAnimation());
        }
    }

//done with setting up the wheel, this class will move this object to the matching wedge 
//in the wheelCaculationWindow then play the landing animation
    IEnumerator SpawnHighlightParticles()
    {
        // The two prefabs load one after the other; each copy is placed at the wedge's current
        // pose and put on the controller's clear list.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                "main", 
                "prefabs/wheelbonus/Winning_Wedge_01", 
                (GameObject prefab) => {
                    GameObject highlightParticles = (GameObject)Instantiate(prefab);
                    highlightParticles.transform.position = transform.position;
                    highlightParticles.transform.rotation = transform.rotation;
                    EffectsManager.GetInstance().WheelGameEffectsCtrller.AddObjToClearList(highlightParticles);
                }, 
                false);

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                "main", 
                "prefabs/wheelbonus/WedgeEffect", 
                (GameObject prefab) => {
                    GameObject cloudFlash = (GameObject)Instantiate(prefab);
                    cloudFlash.transform.position = transform.position;
                    cloudFlash.transform.rotation = transform.rotation;
                    EffectsManager.GetInstance().WheelGameEffectsCtrller.AddObjToClearList(cloudFlash);
                }, 
                false);
    }
    
    void getDestination()
    {
        try
        {
            // Wedges claim slots in order, e.g. the third wedge reads Wedges[2] and leaves the
            // counter at 3. An out-of-range index is swallowed by the empty catch, leaving
            // destinationWedge null and the counter unchanged.
            destinationWedge = windowScript.Wedges[windowScript.NumOfWedgesHaveBeenShown];
            windowScript.NumOfWedgesHaveBeenShown++;
            destinationWedge.gameObject.SetActive(true);
        }
        catch
        {

        }
    }

//wedge flying animation to the destination
    void Update()
    {
        if (updatePostion)
        {
            // Normalized time t: 0 when the wait ends, 1 after wedgeFlyTime seconds.
            float timeExpired = (Time.time - startTime)/wedgeFlyTime;
            if (timeExpired > 1.0f)
            {
                // Snaps exactly onto the slot, 10 units toward the camera, and stops further
                // flight updates.
                transform.position = (destinationWedge.transform.position + (Vector3.back * 10f));
                this.updatePostion = false;
            }
            else
            {
                Vector3 posDelta = destinationWedge.transform.position - startPos;

                float newX = posDelta.x * timeExpired;
                // Y starts at 0 and ends exactly at dy, because 750·t + (dy − 750)·t⁴ equals dy at
                // t = 1. Example with dy = −200 at t = 0.5: 375 + (−950 × 0.0625) ≈ 315.6, so the
                // wedge first rises above its start before dropping to −200.
                float newY = startingYoffset * timeExpired + (posDelta.y - startingYoffset) * timeExpired *timeExpired * timeExpired * timeExpired;

                // Z keeps the start depth during flight; only the final snap applies the slot's
                // depth.
                transform.position = startPos + new Vector3(newX, newY, 0.0f);
            }
        }
    }

    //keep the textmesh in front of the wedge it sits on
    void LateUpdate()
    {
        // LateUpdate runs after this frame's Update calls, so the text's local z is reset to −3
        // each frame.
        if (textMesh != null)
            textMesh.transform.localPosition = new Vector3(textMesh.transform.localPosition.x, textMesh.transform.localPosition.y, -3f);
    }

    IEnumerator CreateTrailEffects()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                "main", 
                "prefabs/wheelbonus/WinningTrailEffect", 
                (GameObject prefab) => {
                    GameObject newEffect = (GameObject)Instantiate(prefab);
                    // Parented to the wedge so the trail follows it through the flight; offset 50
                    // up and 10 toward the camera.
                    newEffect.transform.parent = this.transform;

                    Vector3 offset = new Vector3(0.0f, 50.0f, - 10.0f);
                    newEffect.transform.position = transform.position + offset;
                    newEffect.transform.rotation = transform.rotation;
                }, 
                false);
    }

    IEnumerator CreateFinalBurstEffects()
    {
        // Only WedgeFlyAnimation sets layer 8, and only for a wedge not yet cleared;
        // ClearWheelEffects moves a cleared wedge to layer 1, so cleared wedges get no burst.
        if(gameObject.layer == 8)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                "main", 
                "prefabs/wheelbonus/WinningBurstEffect", 
                (GameObject prefab) => {
                    GameObject newEffect = (GameObject)Instantiate(prefab);
                    // Parented to the subview rather than the wedge, so the burst does not follow
                    // the wedge's transform.
                    newEffect.transform.parent = ScreenUtils.GetSubview();

                    Vector3 offset = new Vector3(0.0f, 50.0f, - 10.0f);
                    newEffect.transform.position = transform.position + offset;
                    newEffect.transform.rotation = transform.rotation;
                }, 
                false);
        }
    }

    IEnumerator WedgeFlyAnimation()
    {
        if (instant == false)
        {
            StartCoroutine(CreateTrailEffects());
        }

        if (instant == false)
        {
            wedgeFlyTime = 0.6f;
        }
        else
        {
            wedgeFlyTime = 0.01f;
        }

        //bring the layer above lights + toast + sparkle effects. but the flying wedge is hid by the window during flight
        CameraUtils.SetLayerRecursively(gameObject, 1);
        // The wedge sits on layer 1 for wedgeWaitTime (1 s) before the flight starts.
        yield return new WaitForSeconds(wedgeWaitTime);
        if(HasBeenCleared == false)
        {
            CameraUtils.SetLayerRecursively(gameObject, 8);
        }
        updatePostion = true;
        // startTime and startPos are taken after the wait so Update's t starts at 0 from the
        // wedge's current position.
        startTime = Time.time;
        startPos = transform.position;

        float zRotation = destinationWedge.transform.rotation.eulerAngles.z - transform.rotation.eulerAngles.z;
        // Brings the turn into −180..180 so the wedge rotates the short way: slot at 350° and
        // wedge at 10° give 340, reduced to −20.
        while (zRotation > 180f)
        {
            zRotation -= 360f;
        }
        while (zRotation < -180f)
        {
            zRotation += 360f;
        }
        // After reparenting, the scale tween's target applies under the slot's transform.
        transform.parent = destinationWedge.transform;
        GoTween wedgeRotationAnimation = transform.eularAnglesTo(wedgeFlyTime, this.transform.rotation.eulerAngles + Vector3.forward * zRotation);
        wedgeRotationAnimation.easeType = GoEaseType.Linear;

        // Make the wedges go back to their original scale while flying, so that they're visible when flying across the window.
        float scaleMultiplier = 1f;
        tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
        if (sprite != null)
        {
            // Cancels the sprite's own scale: a sprite scaled 0.5 gives a multiplier of 2, so the
            // combined scale is 1.
            scaleMultiplier = 1f / sprite.scale.x;
        }
        GoTween wedgeScaleAnimation = transform.scaleTo(wedgeFlyTime, (Vector3.one * scaleMultiplier));
        wedgeScaleAnimation.easeType = GoEaseType.Linear;
        
        // Landing starts once the tweens and Update's curve have had wedgeFlyTime to finish.
        yield return new WaitForSeconds(wedgeFlyTime);
        StartCoroutine(playPostLandingAnimation());
    }

    IEnumerator playPostLandingAnimation()
    {
        StartCoroutine(CreateFinalBurstEffects());
        if(textMesh != null)
        {
            float textAnimateTime = 0.2f;

            GoTween textScaleUp;
            GoTween textPositionUp;
            if (textMesh.text.Contains("COLLECT") == true) 
            {
                // Scales are relative (true flag): text grows by 3.5 for COLLECT and 4 otherwise,
                // and the later shrink takes back less than that.
                textScaleUp = textMesh.gameObject.transform.scaleTo(textAnimateTime, 3.5f, true);
            } 
            else 
            {
                textScaleUp = textMesh.gameObject.transform.scaleTo(textAnimateTime, 4f, true);
            }

            textScaleUp.easeType = GoEaseType.Linear;
            if (textMesh.text.Contains("COLLECT") == false)
            {
                Vector3 textMeshPosition = new Vector3(0f, 15.5f, 0f);
                // Relative lift of 15.5 units, for every text except COLLECT.
                textPositionUp = textMesh.gameObject.transform.positionTo(textAnimateTime, textMeshPosition, true);
                textPositionUp.easeType = GoEaseType.Linear;
            }

            // Holds the enlarged text for 0.6 s, then shrinks it over 0.1 s.
            yield return new WaitForSeconds(textAnimateTime * 3f);
            float tScale = -2.9f;

            if (textMesh.text.Contains("COLLECT") == false)
            {
                // The checks run in order, so longer text shrinks more. Net growth is +1.1 for up
                // to 3 characters, +0.9 for 4, +0.3 for 5 or more, and +0.6 for COLLECT.
                if (textMesh.text.Length > 3)
                {
                    tScale = -3.1f;
                }
                if (textMesh.text.Length > 4)
                {
                    tScale = -3.7f;
                }
            }

            GoTween textScaleDown = textMesh.gameObject.transform.scaleTo(textAnimateTime * 0.5f, tScale, true);
            textScaleDown.easeType = GoEaseType.Linear;
        }
    }
}
