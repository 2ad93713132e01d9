/*
 * Adapts the shared wheel core for the purchase bonus wheel. It supplies fixed wedge colors with
 * the largest-multiplier wedge highlighted, wedges, labels and a flipper loaded from the daily
 * bonus bundle, and its own spin and stop motion. SpinHelper eases the wheel to a start angle and
 * then turns it at the speed measured at the end of that ramp until stopping is set.
 * StopSpinAtWedgeIndex keeps that speed until it is wheelStopAnglePad degrees short of the target
 * wedge, slows to it, and ends with an elastic settle. Both coroutines share currentAngle,
 * offsetAngle, rotationalVelocity and lastTime, all on unscaled time.
 */
using UnityEngine;
using System.Collections;

public class BonusPurchaseWheelCore : WheelBonusCore
{
    private GameObject wedgePrefab;
    private GameObject wheelTextPrefab;
    /// <summary>
    /// Filled by ApplyTreatmentToWedgeAtIndex and read by updateWedgeColor, indexed like the wedge
    /// values.
    /// </summary>
    private GameObject[] wedges = new GameObject[10];
    private Color maxMultiplierSliceColor = Util.col(0xFFB022u);

    /// <summary>
    /// Set by BonusPurchaseWheel.PrepareWheel before the wheel is built; that wedge gets the
    /// highlight color and a yellow label.
    /// </summary>
    public int MaxWedgeIndex { get; set; }

    /// <summary>
    /// Defaults only; BonusPurchaseWheel.BuildGameView later sets rampUpTime to 1.53.
    /// </summary>
    private void Awake()
    {
        wheelStartOffsetAngle = 0;
        rampUpTime = 0.65f;
    }

    public override void setWedgeIndexColors()
    {
        wedgeIndexColors = new Color[]
        {
            Util.col(0xFFB022u),
            Util.col(253,73,235),
            Util.col(242,59,59),
            Util.col(253, 176, 24),
            Util.col(82,182,21),
            Util.col(6,62,233),
            Util.col(206,2,182),
            Util.col(233,48,48),
            Util.col(230,152,6),
            Util.col(74,200,31)
        };
    }

    /// <summary>
    /// Moves the glint a million units down on y, far below the wheel.
    /// </summary>
    public override Vector3 getGlintOffset()
    {
        return new Vector3(0f, - 1000000f, 0f);
    }

    /// <summary>
    /// Loads the wedge prefab once and reuses it for later wedges; the layer change is applied to
    /// the loaded prefab itself.
    /// </summary>
    public override IEnumerator GetWedgePrefab(int index, AssetBundleManager.AssetLoadedCallback<GameObject> callback)
    {
        yield return null;
        if (wedgePrefab != null)
        {
            callback(wedgePrefab);
        }
        else
        {
            Coroutine<GameObject> coGetView = AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/Wedge");
            yield return coGetView.coroutine;
            wedgePrefab = coGetView.Value;
            ViewManager.ChangeLayersRecursively(wedgePrefab, "Dialog");
            callback(wedgePrefab);
        }
    }

    /// <summary>
    /// Needs ApplyTreatmentToWedgeAtIndex to have stored wedges[i] and wheelTexts[i] first.
    /// </summary>
    public override void updateWedgeColor(int i)
    {
        wedges[i].GetComponentInChildren<tk2dBaseSprite>().color = wedgeIndexColors[i];
        if (i == MaxWedgeIndex)
        {
            wheelTexts[i].color = Util.col(255,244,90);
            wedges[i].GetComponentInChildren<tk2dBaseSprite>().color = maxMultiplierSliceColor;
        }
    }

    /// <summary>
    /// Loads the text prefab on first use, then adds a label to each wedge. Each label is rotated
    /// back by that wedge's share of the circle, e.g. with 10 sections index 3 gives -108°. The
    /// label starts as the index number.
    /// </summary>
    public override IEnumerator ApplyTreatmentToWedgeAtIndex(GameObject wedgeGO, int index)
    {
        wedges[index] = wedgeGO;
        tk2dBaseSprite wedgeSprite = wedgeGO.GetComponentInChildren<tk2dBaseSprite>();
        wedgeSprite.color = wedgeIndexColors[index];
        if (!wheelTextPrefab)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/text/WheelText", (prefab) =>
            {
                wheelTextPrefab = prefab;
            });
        }

        var textGo = Instantiate(wheelTextPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        textGo.transform.parent = wedgeGO.transform;
        textGo.transform.localPosition = new Vector3(-5,428, -10);
        textGo.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        textGo.layer = LayerMask.NameToLayer("Dialog");
        float rot = 360.0f / wheelSections * index;
        textGo.transform.eulerAngles = new Vector3(0f, 0f, -rot);
        tk2dTextMesh mesh = textGo.GetComponent<tk2dTextMesh>();

        tk2dTextMeshUtils.SetText(mesh, index.ToString());
        mesh.scale = new Vector3(0.4f, 0.4f, 0.3f);
        mesh.Commit();
        wheelTexts[index] = mesh;
    }

    /// <summary>
    /// The flipper goes under this wheel's parent and stays inactive. Instantiate names it
    /// "Flipper(Clone)", which is the name BonusPurchaseWheel.BuildGameView looks for when
    /// activating it.
    /// </summary>
    public override IEnumerator BuildDecor()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/Flipper", (prefab) =>
        {
            GameObject decor = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            decor.layer = LayerMask.NameToLayer("Dialog");
            decor.transform.parent = transform.parent;
            decor.transform.localScale = new Vector3(0.65f, 0.65f, 1);
            decor.GetComponent<WheelBonusFlipper>().setTargetWheel(this);
            decor.SetActive(false);
        });
    }

    protected override IEnumerator SpinHelper()
    {
        isSpinning = true;
        float lastAngle = offsetAngle = transform.eulerAngles.z;
        float startTime = lastTime = Time.unscaledTime;
        
        currentAngle = 0;
        // offsetAngle equals lastAngle here, so the tween drives currentAngle from 0 to
        // rampUpTargetAngle. It is paused and stepped by hand with unscaled time.
        GoTween rampUpTween = Go.to(this, rampUpTime, new GoTweenConfig().floatProp("currentAngle", (lastAngle + rampUpTargetAngle) - offsetAngle, false));
        rampUpTween.easeType = GoEaseType.QuartOut;
        rampUpTween.pause();
        
        while (rampUpTween.completedIterations == 0)
        {
            lastAngle = currentAngle + offsetAngle;
            rampUpTween.update(Time.unscaledTime - lastTime);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
            if (rampUpTween.completedIterations == 0)
            {
                lastTime = Time.unscaledTime;
            }
            yield return null;
        }

        if (rampUpTween != null)
        {
            rampUpTween.destroy();
        }

        // Cruise speed is the angle covered since the last frame before the ramp ended, divided by
        // the time from that frame to the ramp's nominal end. Its sign follows rampUpTargetAngle.
        rotationalVelocity = ((currentAngle + offsetAngle) - lastAngle) / ((startTime + rampUpTime) - lastTime);
        
        // Turns at constant speed until StopSpinAtWedgeIndex sets stopping.
        while (!stopping)
        {
            currentAngle += rotationalVelocity * (Time.unscaledTime - lastTime);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
            lastTime = Time.unscaledTime;
            yield return null;
        }
    }

    public override IEnumerator StopSpinAtWedgeIndex(int index)
    {
        stopping = true;
        float direction = rotationalVelocity / Mathf.Abs(rotationalVelocity);
        float initialAngle = transform.eulerAngles.z;
        float newAngle = initialAngle;
        
        // Random offset of up to a third of a wedge, to either side, so the wheel stops off the
        // wedge center.
        float randPadOnOneSide = Random.Range(0, singleWedgeRotation / 3) * (Random.Range(0, 10) % 2 == 0 ? 1 : -1);

        targetAngle = index * singleWedgeRotation + randPadOnOneSide + DefaultAngle;

        // Point where slowing begins, wheelStopAnglePad degrees before the target in the spin
        // direction.
        float targetStopAngle = targetAngle - wheelStopAnglePad * direction;

        // Pushes target and stop point forward by full turns. Example with direction 1 and the
        // wheel at 200: a target of 108 and a pad of 720 give a stop point of -612, which steps to
        // 468, so the target becomes 1188.
        while (targetStopAngle * direction < newAngle)
        {
            targetAngle += 360 * direction;
            targetStopAngle += 360 * direction;
        }

        while (newAngle * direction < targetStopAngle * direction)
        {
            currentAngle = currentAngle + rotationalVelocity * (Time.unscaledTime - lastTime);
            newAngle += rotationalVelocity * (Time.unscaledTime - lastTime);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
            lastTime = Time.unscaledTime;
            yield return null;
        }

        float deltaAngle = (targetAngle - newAngle) * direction;
        float initialVelocity = rotationalVelocity;
        
        // Since targetAngle - targetStopAngle is the pad times direction, the lerp factor is 1
        // minus the remaining angle over the pad. With 360 of 720 left, speed is half, times
        // excessVelocityScale 1.6, so 0.8 of the initial speed. It is capped at the initial speed
        // and ends within 1°.
        while (deltaAngle > 1)
        {
            rotationalVelocity = Mathf.Lerp(initialVelocity, 0f, 1 - (deltaAngle / (targetAngle - targetStopAngle)) * direction);
            rotationalVelocity *= excessVelocityScale;
            if (rotationalVelocity * direction > initialVelocity * direction)
            {
                rotationalVelocity = initialVelocity;
            }
            currentAngle += rotationalVelocity * Time.unscaledDeltaTime;
            newAngle += rotationalVelocity * Time.unscaledDeltaTime;

            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
            
            deltaAngle = (targetAngle - newAngle) * direction;
            
            lastTime = Time.unscaledTime;
            yield return null;
        }

        // Re-bases the target on the wheel's actual angle before the settle.
        targetAngle = currentAngle + offsetAngle;
        
        float timeGiven = 0.5f;
        if (requestRotateBackValue != null)
        {
            targetAngle += requestRotateBackValue();
            // A rotate-back value of 9 gives 1.6 s; with no callback, the settle is 2° over 0.5 s.
            timeGiven = 1.6f * (requestRotateBackValue() / 9f);
        }
        else
        {
            targetAngle += 2;
        }

        GoTween rampUpTween = Go.to(this, timeGiven, new GoTweenConfig().floatProp("currentAngle", targetAngle - offsetAngle, false));
        rampUpTween.easeType = GoEaseType.ElasticOut;
        rampUpTween.pause();
        
        while (rampUpTween.completedIterations == 0)
        {
            rampUpTween.update(Time.unscaledTime - lastTime);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
            if (rampUpTween.completedIterations == 0)
            {
                lastTime = Time.unscaledTime;
            }
            yield return null;
        }

        if (rampUpTween != null)
        {
            rampUpTween.destroy();
        }
    }
}
