/*
 * Runs the daily bonus wheel screen, from loading its assets to spinning, showing the result and
 * collecting it. PrepareView copies the bonus state from the timed-bonus manager, then
 * BuildGameView loads prefabs, fills the wheel with wedge graphics and parks everything off
 * screen. AnimateIn slides the pieces into place. A spin press starts the wheel at once and asks
 * the server to claim, while WheelSpinFlow shows the wedge under the pointer. The server callback
 * stops the wheel on the entitled wedge, and HandleChipWheelFinalize and TallyUp show the run-down
 * panel. The Okay button runs OnCollectBonus, which logs analytics and plays AnimateOut before
 * going back to the previous view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class DailyBonusSubView : WheelBonusSubView {
    
    /// <summary>
    /// Resting local position of the title body, captured in BuildGameView before the body is moved
    /// above the screen; AnimateIn tweens the body back here.
    /// </summary>
    private Vector3 titleLocation;
    /// <summary>
    /// Resting local position of the flipper, captured in BuildGameView before it is moved off
    /// screen; AnimateIn returns it here and AnimateOut keeps its z.
    /// </summary>
    private Vector3 flipperLocation;
    /// <summary>
    /// On-screen resting spot for the wheel, ring and ambient effect. The spin button uses its x
    /// and y with its own z. The flipper's off-screen start is measured from its y.
    /// </summary>
    private Vector3 wheellocation = new Vector3(0, -500, -390);
    
    private GameObject wheelRing;
    private GameObject flipper;
    private GameObject AmbientWheelEffect;
    private GameObject LoyaltyWedgeIdleEffect;
    
    /// <summary>
    /// First loyalty wedge graphic found on the wheel, used only to place the loyalty idle effect
    /// on top of it.
    /// </summary>
    private GameObject loyaltyCoin;
    
    /// <summary>
    /// Local copy of the bonus data, because PrepareView clears the manager's copy right after
    /// setup; the wheel wedges, result, streak and analytics all read from here.
    /// </summary>
    private DorveRo.MyVegas.Mobile.Network.Models.DailyBonus state;
    /// <summary>
    /// Result panel that stays hidden until TallyUp; BuildGameView sets the text fields below from
    /// whichever of its reward sections matches the spin result.
    /// </summary>
    private GameObject runDown;
    private tk2dTextMesh wonText;
    private tk2dTextMesh consecDaysText;
    private tk2dTextMesh consecDaysMult;
    private tk2dTextMesh TotalText;
    private tk2dTextMesh DayCountText;
    private GameObject wonCoin;
    
    private GameObject title;
    
    /// <summary>
    /// Seconds between the wheel stopping and HandleChipWheelFinalize, applied in WaitThenExecute.
    /// </summary>
    private float holdTime = 1.0f;

    /// <summary>
    /// Adds the shared "main" bundle, used for sounds and the winning-wedge highlight, and the
    /// daily bonus bundle that holds every prefab loaded here.
    /// </summary>
    override public List<string> GetBundleDependencies() {
        List<string> dependencies = base.GetBundleDependencies();
        dependencies.AddRange(new List<string>() { "main", SlotsConfig.BUNDLE_DAILY_BONUS });
        return dependencies;
    }

    /// <summary>
    /// Streak bonus shown so far during the tally; it starts at 0, so before the tally the total
    /// shows just the spin value.
    /// </summary>
    private long _cBonus = 0L;
    
    /// <summary>
    /// TallyUp drives this property by its string name through Util.LinearTween. Each step rewrites
    /// the streak text and the total, so both count up together.
    /// </summary>
    public long cBonus {
        get { return _cBonus; }
        set {
            _cBonus = value;
            tk2dTextMeshUtils.SetText(consecDaysText, Util.formatNumber(_cBonus));
            updateTotal();
        }
    }
    
        
    
    /// <summary>
    /// Fixed at 10, which matches the 10-entry array in ShowChipWheelDisplay and the 36-degree
    /// wedges assumed in WheelSpinFlow (360 / 10).
    /// </summary>
    protected int GetChipWheelSlicesLength() {
        return 10;
    }
    
    /// Represents the wedges of the wheel to be populated
    protected long GetChipWheelSliceAtIndex(int i) {
        // Reads the server-supplied wedge value, cast to long for formatting; i must lie within
        // the Wedges array.
        return (long)(state.BonusWheel.Wedges[i].Value);
    }
    
    /// Represents the currently entitled wedge the player won
    protected int GetChipWheelStopIndex() {
        // Index chosen by the server data; the wheel is stopped on this wedge and TallyUp
        // highlights the same wedge.
        return state.BonusWheel.SelectedWedgeIndex;
    }
    
        
    /// Lays out the wheel objects
    protected IEnumerator ShowChipWheelDisplay() {
        // GetLargestValueIndex is overridden to return 0, so wedge 0 always gets the maximum-wedge
        // colour here.
        wheelCore.SetMaxWedgeColor(GetLargestValueIndex());
        
        //prevent flag from auto-triggering during placement
        isWheelUpdateRequired = false;
        
        // Each label is formatted short, with thresholds of a thousand, a million and a billion
        // passed in, then all are pushed to the wheel in one coroutine.
        string[] vals = new string[10];
        //set wheel text values
        for (int i = 0; i < GetChipWheelSlicesLength(); ++i) {
            vals[i] = "" + ConcatNumbers.formatNumberShort(GetChipWheelSliceAtIndex(i), 1000L, 1000000L, 1000000000L);
        }
        //update wheel text values
        yield return StartCoroutine(wheelCore.updateDisplayValues(vals, false));
    }
    
    /// When the Spin Button is pressed, start the bonus flow
    public override void SpinButtonPressed() {
        // Ignores presses while the wheel still turns or before setup or the previous finalize has
        // re-armed isReadyToSpin.
        if (wheelCore.IsSpinning() || !isReadyToSpin) {
            return;
        }
        
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.DailyBonus_Spin));
        
        FB.LogAppEvent("DailySpin");

		// Cleared before spinning so that repeated taps during the server round trip are rejected
		// by the guard above.
		isReadyToSpin = false;
        wheelCore.Spin();
        spinStartTime = Time.time;
        
        // The wheel already spins before the claim returns. The callback fires the common events
        // and then stops the wheel on the server's index. The stop's completion callback then
        // starts WaitThenExecute, which leads to the result panel.
        DotNetMobileServer.GetInstance().DailyBonus_Claim(delegate(DorveRo.Network.Models.Common common) {
            TriggerCommonDtoEvents.TriggerAllEvents(common);
            
            StartCoroutine(StopWheelAtIndex(GetChipWheelStopIndex(), delegate() {
                StartCoroutine(WaitThenExecute());
            }));
        });
        
        // Runs alongside the spin and the pending claim, so the title shows the sponsor and then
        // the live wedge value while the wheel turns.
        StartCoroutine(WheelSpinFlow());
        
        // Marks the daily bonus as no longer waiting to be claimed, without waiting for the server
        // reply.
        TimedBonusManager.GetInstance().SetUnclaimedDailyBonus(false);
        
        base.SpinButtonPressed();
    }
    
    ///Coroutine to wait some time before finalizing the wheel
    protected IEnumerator WaitThenExecute() {
        // Holds for holdTime (1 second) after the stop so the player sees the landed wedge before
        // the result panel opens.
        yield return new WaitForSeconds(holdTime);
        
        HandleChipWheelFinalize();
    }

    /// Changes the top info to reflect the earned chip amount
    protected IEnumerator WheelSpinFlow() {
        //Chip won!
        (title.transform.FindChild("Body/Intro")).gameObject.SetActive(false);
        
        // The title prefab must contain Body/Partner and Body/Values with the child names looked
        // up below; the Intro text was hidden just above.
        Transform partner = title.transform.FindChild("Body/Partner");
        Transform values = title.transform.FindChild("Body/Values");

        tk2dTextMesh cval = values.FindChild("cvalue").GetComponent<tk2dTextMesh>();
        tk2dTextMesh lval = values.FindChild("lvalue").GetComponent<tk2dTextMesh>();
        tk2dTextMesh tval = values.FindChild("tvalue").GetComponent<tk2dTextMesh>();
        
        GameObject loyalty = values.FindChild("Loyalty").gameObject;
        GameObject chip = values.FindChild("Chip").gameObject;
        GameObject token = values.FindChild("Token").gameObject;
        
        // Every reward icon and value is hidden first, so only the sponsor text shows for the
        // first two seconds.
        partner.gameObject.SetActive(true);
        values.gameObject.SetActive(false);
        loyalty.SetActive(false);
        chip.SetActive(false);
        token.SetActive(false);
        
        tk2dTextMeshUtils.SetText(partner.FindChild("partnerText").GetComponent<tk2dTextMesh>(), state.BonusWheel.BroughtToYouBy);
        
        // After this pause the sponsor text is swapped for the live value readout, which updates
        // every frame until the wheel stops.
        yield return new WaitForSeconds(2.0f);
        
        partner.gameObject.SetActive(false);
        values.gameObject.SetActive(true);
        
        while(wheelCore.IsSpinning()) {
            
            // The wheel's z rotation is read each frame. Example: 50 degrees gives (50 + 21.6) /
            // 36 = 1.99, which floors to wedge 1.
            float angle = wheelCore.transform.localRotation.eulerAngles.z;
            // Wraps angles whose offset would reach 360. Example: 350 becomes -10, and (-10 +
            // 21.6) / 36 floors to 0, so the index stays within 0 to 9.
            if (angle + 21.6f >= 360) {
              angle -= 360;
            }
            // Each 36-degree wedge is read with a 21.6-degree offset: wedge i covers angles from
            // 36i - 21.6 up to 36i + 14.4.
            int targetWedge = Mathf.Abs(Mathf.FloorToInt((angle + 21.6f) / 36));
            
            // LOYALTY and CREDITS are matched without regard to case; any other wedge type is
            // shown with the token icon and value.
            if (state.BonusWheel.Wedges[targetWedge].WedgeType.ToUpper() == "LOYALTY") {
                lval.gameObject.SetActive(true);
                cval.gameObject.SetActive(false);
                tval.gameObject.SetActive(false);
                loyalty.SetActive(true);
                chip.SetActive(false);
                token.SetActive(false);
                tk2dTextMeshUtils.SetText(lval, Util.formatNumber(state.BonusWheel.Wedges[targetWedge].Value ));
            }
            else if (state.BonusWheel.Wedges[targetWedge].WedgeType.ToUpper() == "CREDITS") {
                cval.gameObject.SetActive(true);
                lval.gameObject.SetActive(false);
                tval.gameObject.SetActive(false);
                loyalty.SetActive(false);
                chip.SetActive(true);
                token.SetActive(false);
                tk2dTextMeshUtils.SetText(cval, Util.formatNumber(state.BonusWheel.Wedges[targetWedge].Value ));
            }
            else {
                cval.gameObject.SetActive(false);
                lval.gameObject.SetActive(false);
                tval.gameObject.SetActive(true);
                loyalty.SetActive(false);
                chip.SetActive(false);
                token.SetActive(true);
                tk2dTextMeshUtils.SetText(tval, Util.formatNumber(state.BonusWheel.Wedges[targetWedge].Value ));
            }
            
            yield return null;
        }
    }
    
    /// Logic handles after the wheel has spun.
    protected IEnumerator ChipWheelFinalize() {
        // Turns the spin button and isReadyToSpin back on, then waits 4.1 seconds before the
        // coroutine ends.
        EnableSpinButton(true);
        isReadyToSpin = true;

        yield return new WaitForSeconds(4.0f);
        
        //and wait slightly to allow the player see more
        yield return new WaitForSeconds(0.1f);

        yield return null;
    }
    
    ///Logic to handle any win state functionality
    //Unused for this feature
    protected IEnumerator BonusGameFinalize() {
        // Yields a single frame and does nothing else.
        yield return null;
    }
        
    /// <summary>
    /// Always 0, so ShowChipWheelDisplay marks wedge 0 with the maximum-wedge colour whatever the
    /// wedge values are.
    /// </summary>
    protected override int GetLargestValueIndex() {
        return 0;
    }

    override protected string GameName() {
        return "DailyBonus";
    }

    public override string GetSubviewName()
    {
        return "DailyBonus";
    }
    
    /// <summary>
    /// Logs the loading event, then copies the state before the base setup and
    /// ShowChipWheelDisplay, since both reach the wedge data through it.
    /// </summary>
    public override System.Collections.IEnumerator PrepareView() {
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.DailyBonus_Loading));
        
        state = TimedBonusManager.GetInstance().dailyBonusState;
        
        // core setup
        yield return StartCoroutine(Base_WheelBonusSubView_PrepareView());
        yield return StartCoroutine(ShowChipWheelDisplay());

        // Clears the manager's copy once setup is done; the rest of the flow uses only the local
        // state field.
        TimedBonusManager.GetInstance().dailyBonusState = null; 
    }

    /// <summary>
    /// The daily bonus pieces slide in first, then the base opening animation runs.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation() {
        yield return StartCoroutine(AnimateIn());
        yield return StartCoroutine(Base_WheelBonusSubView_PlayOpeningAnimation());
    }
    
    public IEnumerator AnimateIn() {
        //NorthStar yellow sprite and mask appears
        tk2dSprite sprite = title.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>();
        // Fades the title mask in from the zero alpha set in BuildGameView.
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(sprite, 0.78431374f, 0.4f));
        
        //First need to set the flipperLocation of the camera for the game to be displayed
        flipper.transform.localPositionTo(0.4f, flipperLocation).easeType = GoEaseType.BackOut;
        
        //Wedges and such need to be placed as normal 
        wheelCore.transform.localPositionTo(0.4f, wheellocation).easeType = GoEaseType.BackOut;
        wheelRing.transform.localPositionTo(0.4f, wheellocation).easeType = GoEaseType.BackOut;
        AmbientWheelEffect.transform.localPositionTo(0.4f, wheellocation).easeType = GoEaseType.BackOut;
        // Keeps the spin button on the wheel's x and y but at its own depth of -394, the same z it
        // was built at.
        spinButton.transform.localPositionTo(0.4f, new Vector3(wheellocation.x, wheellocation.y, -394)).easeType = GoEaseType.BackOut;
        //Finally our title (Daily Bonus String) needs to appear
        title.transform.FindChild("Body").localPositionTo(0.3f, titleLocation).easeType = GoEaseType.BackOut;

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_welcome_cheer, 0.5f);

        // Waits 0.4 seconds to match the longest tween started above; the title's tween takes only
        // 0.3 seconds.
        yield return new WaitForSeconds(0.4f);
    }
    
    /// Build the camera/layers and load some assets for the chip wheel if needed
    /// This should only look to overcome camera/layer change overhead.  Primary
    /// assets should have been loaded up front
    override protected IEnumerator BuildGameView() {
        // Loyalty and token wedge prefabs are loaded only if some wedge needs them; the chip
        // prefab is always loaded.
        bool shouldCreateLoyalty = false;
        bool shouldCreateToken = false;
        
        // Array.Find returns null when nothing matches, so the != null test is true when at least
        // one wedge has type LOYALTY in any case.
        shouldCreateLoyalty =  Array.Find<DorveRo.Network.Models.Wedge>(
            state.BonusWheel.Wedges, 
            delegate( DorveRo.Network.Models.Wedge w ) {
                return w.WedgeType.ToUpper() == "LOYALTY";
            }) != null;
        
        // A token prefab is needed for any wedge whose type is neither CREDITS nor LOYALTY, which
        // matches the default branch in the wedge loop.
        shouldCreateToken = Array.Find<DorveRo.Network.Models.Wedge>(
            state.BonusWheel.Wedges, 
            delegate( DorveRo.Network.Models.Wedge w ) {
                string wt = w.WedgeType.ToUpper();
                return wt != "CREDITS" && wt != "LOYALTY";
            }) != null;
        
        //the actual object
        GameObject root = new GameObject("DailyBonusRoot");
        // Everything built here is parented under this root at z 50 in the middle-centre anchor.
        // ChangeLayer then moves the whole tree onto the Dialog layer in one call.
        root.transform.parent = viewAnchors.middleCenter.transform;
        root.transform.localPosition = new Vector3(0, 0, 50);
        
        //object adjustment
        WheelBonusCore wc = wheelCore.GetComponent<WheelBonusCore>();
        // Spin-feel settings for the wheel core: ramp-up time and target angle, excess velocity
        // scale and stop padding.
        wc.rampUpTime = 1.53f;
        wc.rampUpTargetAngle = -87f;
        wc.excessVelocityScale = 1.6f;
        wc.wheelStopAnglePad = 300;
        
        //wedges used in the custom wheel
        GameObject chip = null;
        // Each load yields until its callback has stored the prefab in a local; the final false
        // argument is the same for every load in this class.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/Chip", delegate(GameObject obj) {
            chip = obj;
        }, false);
        
        GameObject loyalty = null;
        if (shouldCreateLoyalty) {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/Loyalty", delegate(GameObject obj) {
                loyalty = obj;
            }, false);
        }
        
        GameObject token = null;
        if (shouldCreateToken) {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/Token", delegate(GameObject obj) {
                token = obj;
            }, false);
        }
        
        // The wheel starts 1000 units below the bottom of the screen; AnimateIn later tweens it up
        // to wheellocation.
        wheelCore.transform.parent = root.transform;
        wheelCore.transform.localPosition = new Vector3(0, -ScreenUtils.WorldHeight - 1000, -390);
        
        //populate the wheel with the custom wedges
        GameObject inst = null;
        // Creates one graphic per wedge. Credits wedges also get gold label text; loyalty and all
        // other types use their own prefabs.
        for(int i = 0; i < state.BonusWheel.Wedges.Length; i++) {
            if (state.BonusWheel.Wedges[i].WedgeType.ToUpper() == "CREDITS") {
                if (chip != null) {
                    inst = GameObject.Instantiate(chip) as GameObject;
                }
                //Gold color for the wheel
                wheelCore.SetColorToTextAtIndex(i, Util.col(255, 229, 146));
            } else if (state.BonusWheel.Wedges[i].WedgeType.ToUpper() == "LOYALTY") {
                if (loyalty != null) {
                    inst = GameObject.Instantiate(loyalty) as GameObject;
                }
            } else /* default */ {
                if (token != null) {
                    inst = GameObject.Instantiate(token) as GameObject;
                }
            }
            // Placed in the wedge's local frame at (10, 552, -1) so it lines up with that wedge's
            // angle. It is then moved under the wheel core, keeping that pose while the wheel
            // turns.
            inst.transform.parent = wheelCore.GetWedge(i).transform;
            inst.transform.localRotation = Quaternion.identity;
            inst.transform.localPosition = new Vector3(10f, 552, -1);
            
            // Because the graphics sit directly under the wheel core, FindChild("Loyalty(Clone)")
            // below can reach a loyalty graphic.
            inst.transform.parent = wheelCore.transform;
        }
        
        //this is the indicator for the final spin result
        flipper = transform.FindChild("Flipper(Clone)").gameObject;
        // The flipper is taken from this view's children and moved under the root at its resting
        // point (0, 272, -410).
        flipper.transform.parent = root.transform;
        flipper.transform.localPosition = new Vector3(0, 272, -410);
        
        //created where it should stop then moved offscreen
        flipperLocation = flipper.transform.localPosition;
        // Sent off screen while keeping its gap to the wheel. Example: 272 - (-500) = 772, so y =
        // -WorldHeight + 772 - 1000, which is 772 above the wheel's off-screen y.
        flipper.transform.localPosition = new Vector3(-5, -ScreenUtils.WorldHeight + (flipperLocation.y - wheellocation.y) - 1000, flipperLocation.z);
        flipper.gameObject.SetActive(true);

        //various sprites and assesets in different stages of use
        int assetsInProgress = 0;
        
        // Counts loads whose callbacks have not run yet. Each increment is paired with a decrement
        // in its callback, and the loop before ChangeLayer waits for zero.
        assetsInProgress++;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/SpinButton", delegate(GameObject prefab) {
            CreateSpinButton(prefab, NinePointAnchor.Location.LowerCenter, -140f);
            spinButton.transform.parent = root.transform;
            spinButton.transform.localPosition = new Vector3(0, -ScreenUtils.WorldHeight - 1000, -394);
            assetsInProgress--;
        }, false); 
        
        assetsInProgress++;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/DailyBonusTitle", delegate(GameObject prefab) {
            title = GameObject.Instantiate(prefab) as GameObject;
            title.transform.parent = root.transform;
            title.transform.localPosition = new Vector3(0, 0, -341);
            
            // Records the title body's prefab position as its resting spot, then parks it one
            // screen height up until AnimateIn.
            titleLocation = title.transform.FindChild("Body").localPosition;
            title.transform.FindChild("Body").localPosition = new Vector3(0, ScreenUtils.WorldHeight, titleLocation.z);
            
            // The mask's alpha is set to 0 so AnimateIn can fade it in.
            Color color = title.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>().color;
            color.a = 0.0f;
            title.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>().color = color;
            assetsInProgress--;
        }, false);
        
        assetsInProgress++;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/effects/AmbientIdle", delegate(GameObject prefab) {
            // Copies the wheel's current off-screen position, so it must come after the wheel is
            // parked; AnimateIn moves both to the same place.
            AmbientWheelEffect = GameObject.Instantiate(prefab) as GameObject;
            AmbientWheelEffect.transform.parent = root.transform;
            //puts the Ambientwheel effect where the wheel is. So if either are changed, check this line
            AmbientWheelEffect.transform.localPosition = wheelCore.transform.localPosition;
            assetsInProgress--;
        }, false);
        
        assetsInProgress++;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/DailyBonusRunDown", delegate(GameObject prefab) {
            runDown = GameObject.Instantiate(prefab) as GameObject;
            runDown.transform.parent = root.transform;
            runDown.transform.localPosition = new Vector3(0, 0, -380);
            // Built hidden; TallyUp shows it after the spin. The streak multiplier and day-count
            // fields are the same for every reward type.
            runDown.SetActive(false);
            
            consecDaysMult = runDown.transform.FindChild("Body/ConsecMultiText").GetComponent<tk2dTextMesh>();
            DayCountText = runDown.transform.FindChild("Body/DayCountText").GetComponent<tk2dTextMesh>();
            
            // The spin result type picks one of the CREDITS, LOYALTY and PREMIUM sections. It
            // turns that section on and binds wonText, consecDaysText, TotalText and wonCoin to
            // that section's children.
            if(state.BonusWheelResult.SpinResultType.ToUpper() == "CREDITS") {
                runDown.transform.FindChild("Body/ChipsWon").gameObject.SetActive(true);
                runDown.transform.FindChild("Body/LoyaltyWon").gameObject.SetActive(false);
                runDown.transform.FindChild("Body/TokensWon").gameObject.SetActive(false);
                
                wonText = runDown.transform.FindChild("Body/ChipsWon/cWonText").GetComponent<tk2dTextMesh>();
                consecDaysText = runDown.transform.FindChild("Body/ChipsWon/cConsecText").GetComponent<tk2dTextMesh>();
                TotalText = runDown.transform.FindChild("Body/ChipsWon/cTotalText").GetComponent<tk2dTextMesh>();
                wonCoin = runDown.transform.FindChild("Body/ChipsWon/WonChip").gameObject;
            }
            else if(state.BonusWheelResult.SpinResultType.ToUpper() == "LOYALTY") {
                runDown.transform.FindChild("Body/ChipsWon").gameObject.SetActive(false);
                runDown.transform.FindChild("Body/LoyaltyWon").gameObject.SetActive(true);
                runDown.transform.FindChild("Body/TokensWon").gameObject.SetActive(false);
                
                wonText = runDown.transform.FindChild("Body/LoyaltyWon/lWonText").GetComponent<tk2dTextMesh>();
                consecDaysText = runDown.transform.FindChild("Body/LoyaltyWon/lConsecText").GetComponent<tk2dTextMesh>();
                TotalText = runDown.transform.FindChild("Body/LoyaltyWon/lTotalText").GetComponent<tk2dTextMesh>();
                wonCoin = runDown.transform.FindChild("Body/LoyaltyWon/WonLoyalty").gameObject;
            }
            else if(state.BonusWheelResult.SpinResultType.ToUpper() == "PREMIUM") {
                runDown.transform.FindChild("Body/ChipsWon").gameObject.SetActive(false);
                runDown.transform.FindChild("Body/LoyaltyWon").gameObject.SetActive(false);
                runDown.transform.FindChild("Body/TokensWon").gameObject.SetActive(true);
                
                wonText = runDown.transform.FindChild("Body/TokensWon/tWonText").GetComponent<tk2dTextMesh>();
                consecDaysText = runDown.transform.FindChild("Body/TokensWon/tConsecText").GetComponent<tk2dTextMesh>();
                TotalText = runDown.transform.FindChild("Body/TokensWon/tTotalText").GetComponent<tk2dTextMesh>();
                wonCoin = runDown.transform.FindChild("Body/TokensWon/WonToken").gameObject;
            }
            assetsInProgress--;
        }, false);
        
        assetsInProgress++;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/WheelRing", delegate(GameObject prefab) {
            wheelRing = GameObject.Instantiate(prefab) as GameObject;
            wheelRing.transform.parent = root.transform;
            wheelRing.transform.localPosition = new Vector3(0, -ScreenUtils.WorldHeight - 1000, -400);
            // The ring is turned 36 degrees, one wedge width, and parked off screen with the
            // wheel.
            wheelRing.transform.localEulerAngles = new Vector3(0, 0, 36);
            assetsInProgress--;
        }, false);
        
                
        if (shouldCreateLoyalty) {
            // Only runs when a loyalty wedge exists, so the graphic created in the wedge loop is
            // there to find; FindChild returns the first match.
            loyaltyCoin = wheelCore.transform.FindChild("Loyalty(Clone)").gameObject;
            assetsInProgress++;
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/effects/LoyaltyWedgeIdleEffect", delegate(GameObject prefab) {
                LoyaltyWedgeIdleEffect = GameObject.Instantiate(prefab) as GameObject;
                LoyaltyWedgeIdleEffect.transform.parent = wheelCore.transform;
                // The idle effect is placed under the wheel core with the loyalty graphic's local
                // position and rotation, so it turns with the wheel on top of that wedge.
                LoyaltyWedgeIdleEffect.transform.localPosition = new Vector3(loyaltyCoin.transform.localPosition.x, loyaltyCoin.transform.localPosition.y, loyaltyCoin.transform.localPosition.z);
                LoyaltyWedgeIdleEffect.transform.localRotation = new Quaternion(loyaltyCoin.transform.localRotation.x, loyaltyCoin.transform.localRotation.y, loyaltyCoin.transform.localRotation.z, loyaltyCoin.transform.localRotation.w);
                assetsInProgress--;
            }, false);
        }
        
        // wait for all the assets
        while (assetsInProgress > 0)
            yield return null;

        // Runs only after every load callback has finished, so all created objects are under root
        // when their layers change.
        ChangeLayer(root);
        
        // The button is enabled only once the whole view is built.
        spinButton.SetButtonEnabled(true);
    }
    
    /// <summary>
    /// Puts the root and all its children on the Dialog layer, and sets the flipper's layer
    /// directly as well.
    /// </summary>
    protected virtual void ChangeLayer(GameObject root) {
        ViewManager.ChangeLayersRecursively(root, "Dialog");
        flipper.layer = LayerMask.NameToLayer("Dialog");
    }
    
    /// Logic that handles customized or non-standard animations that need to
    /// Occur when the ChipWheel is finished.
    private void HandleChipWheelFinalize() {
        // Disables the spin button and fills the result panel. TallyUp then animates the panel in,
        // and the Okay button is wired to OnCollectBonus.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_dailybonus_widow_appear, 0.5f);
        
        spinButton.ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);
        tk2dTextMeshUtils.SetText(wonText, Util.formatNumber(state.BonusWheelResult.SpinResultsValue));
        // The coin goes 90 units past the text's right edge. This uses the text's rendered bounds,
        // so it must run before the scale is set to zero on the next line.
        wonCoin.transform.position = new Vector3(wonText.transform.position.x + wonText.GetComponent<Renderer>().bounds.extents.x + 90.0f, wonText.transform.position.y, wonText.transform.position.z);
        // Starts the won amount at zero scale; TallyUp pops it to 1.3 and then back to 1.
        wonText.transform.localScale = Vector3.zero;
        
        // Picks the plural by count. Example: DaysInARow 1 gives "1 Consecutive Day" and 3 gives
        // "3 Consecutive Days".
        tk2dTextMeshUtils.SetText(DayCountText, state.BonusWheelResult.DaysInARow.ToString() + (state.BonusWheelResult.DaysInARow > 1 ? " Consecutive Days" : " Consecutive Day"));
        // The streak text starts at "0"; the total is then refreshed from the spin value and the
        // current _cBonus.
        tk2dTextMeshUtils.SetText(consecDaysText, "0");
        tk2dTextMeshUtils.SetText(consecDaysMult, "x " + state.BonusWheelResult.DaysInARowMultiplier.ToString());    
        // Example: a spin value of 500 with _cBonus still 0 shows a total of 500 until the tally
        // adds the streak bonus.
        updateTotal();

        StartCoroutine(TallyUp());
        
        ScalingButton okbutton = runDown.transform.FindChild("Body/OkayBtn").GetComponent<ScalingButton>();
        // The handler is added each time this method runs, and this method runs once per spin
        // completion.
        okbutton.ButtonPressedEvent += OnCollectBonus;
        
        AmbientWheelEffect.gameObject.SetActive(false);
    }
    
    /// When the player collects bonus winnings
    private void OnCollectBonus(BaseButton button) 
    {
      // Disabling the button first stops repeat presses from starting a second exit animation or a
      // second round of analytics.
      button.ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);
      
      //sound
      SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_back_button, 1f);
      
      //Stop the tallying of the daily bonus in case the player wants to stop
      StopCoroutine("TallyUp");
      
   	  //Start the animation process for transitionting away
   	  StartCoroutine(AnimateOut());
      
   	  //analytic event
   	  Dictionary<string, string> trackingParams = new Dictionary<string, string>();
      Dictionary<string, string> campaignParams = new Dictionary<string, string>();

      // Reward label for the collect event: CREDITS gives chips, LOYALTY gives loyalty, and any
      // other type gives tokens. TotalBonus is sent as the value.
      string rewardType = state.BonusWheelResult.SpinResultType.ToUpper() == "CREDITS" ? "chips" :
        (state.BonusWheelResult.SpinResultType.ToUpper() == "LOYALTY" ? "loyalty" : "tokens");

      trackingParams.Add("st3", rewardType);
      trackingParams.Add("v", state.BonusWheelResult.TotalBonus.ToString());

      campaignParams.Add("multiplier", state.BonusWheelResult.DaysInARowMultiplier.ToString());
      campaignParams.Add("days", state.BonusWheelResult.DaysInARow.ToString());

      DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.DailyBonus_Collect), trackingParams, campaignParams);
      DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Adjust_DailyBonus));

      // The segmentation event uses its own labels: CREDITS gives chips, LOYALTY gives lp, and any
      // other type gives tokens. The "unknown" start value is always replaced by the switch.
      string rewardLeanPlumType = "unknown";

      //Segmentation analytics
      switch (state.BonusWheelResult.SpinResultType.ToUpper())
      {
        case "CREDITS":
          rewardLeanPlumType = "chips";
          break;
        case "LOYALTY":
          rewardLeanPlumType = "lp";
          break;
        default:
          rewardLeanPlumType = "tokens";
          break;
      }

      // Sent only when the config flag is on. The reward label is the key for TotalBonus, next to
      // the streak days and multiplier.
      if (SlotsConfig.LEANPLUM_ENABLED)
      {
        DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(DorveRo.Segmentation.LeanplumEventId.DailyBonus_Collect, new Dictionary<string, object>()
        {
          {
            rewardLeanPlumType, state.BonusWheelResult.TotalBonus
          },
          {
            "consecutiveDays", state.BonusWheelResult.DaysInARow
          },
          {
            "multiplier", state.BonusWheelResult.DaysInARowMultiplier
          }
        });
      }
      
    } // End OnCollectBonus
    
    /// <summary>
    /// Fires the completion event first, then fades and lifts the result panel, plays the reward
    /// effect and drops the wheel parts off screen before returning to the previous view.
    /// </summary>
    private IEnumerator AnimateOut() {
        
		//DailyBonus Complete event.
		EventManager.OnDailyBonusComplete();
		
            
        //tween things
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(runDown.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>(), 0.0f, 0.4f));

        // Lifts the panel body 1000 units above the top of the screen over 0.3 seconds, while the
        // mask fades over 0.4 seconds.
        runDown.transform.FindChild("Body").localPositionTo(0.3f, new Vector3(0, ScreenUtils.WorldHeight + 1000, runDown.transform.FindChild("Body").localPosition.z)).easeType = GoEaseType.BackIn;
        
        yield return new WaitForSeconds(0.4f);

        // The effect and the wait after it depend on the reward type: 1.7 seconds for chips, 1.95
        // for loyalty and 3 for tokens. Each effect starts at the wheel's world position.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);
        
        //FX Code
        if(state.BonusWheelResult.SpinResultType.ToUpper() == "CREDITS") {
            // Chip effects use the 5 and the wheel position; token effects take TotalBonus as a
            // long.
            EffectsManager.GetInstance().SpawnChipDoobers(new Vector3[1]{wheelCore.transform.position}, 5);
            yield return new WaitForSeconds(1.7f);
        }
        else if(state.BonusWheelResult.SpinResultType.ToUpper() == "LOYALTY") {
            EffectsManager.GetInstance().CreateLoyaltyChips(wheelCore.transform.position);
            yield return new WaitForSeconds(1.95f);
        }
        else { 
            EffectsManager.GetInstance().CreateTokenChips(wheelCore.transform.position, null, (long)state.BonusWheelResult.TotalBonus);
            yield return new WaitForSeconds(3f);
        }
        //End of FX
        
        flipper.transform.localPositionTo(0.4f, new Vector3(0, -ScreenUtils.WorldHeight - 1000, flipperLocation.z)).easeType = GoEaseType.BackIn;
        // Every wheel part drops to the same off-screen y used in BuildGameView, keeping its own
        // depth.
        wheelCore.transform.localPositionTo(0.4f, new Vector3(0, -ScreenUtils.WorldHeight - 1000, wheellocation.z)).easeType = GoEaseType.BackIn;
        wheelRing.transform.localPositionTo(0.4f, new Vector3(0, -ScreenUtils.WorldHeight - 1000, wheellocation.z)).easeType = GoEaseType.BackIn;
        spinButton.transform.localPositionTo(0.4f, new Vector3(0, -ScreenUtils.WorldHeight - 1000, -394)).easeType = GoEaseType.BackIn;
        AmbientWheelEffect.transform.localPositionTo(0.4f, new Vector3(0, -ScreenUtils.WorldHeight - 1000, wheellocation.z)).easeType = GoEaseType.BackIn;

        // Lets the 0.4-second drop tweens finish before leaving.
        yield return new WaitForSeconds(0.4f);
        // Started as a separate coroutine, so the navigation happens one frame after this point.
        StartCoroutine(coTransitionToPrevious()); 
    }
    
    private IEnumerator coTransitionToPrevious()
    {
      // Waits one frame before asking the view controller to go back.
      yield return null;

        //Transition to the DDC secondary, no we don't need to call TryNavigateToDestination() after this
        //because the ViewController will call it for us!
      ViewManager.GetInstance().GetViewController().TransitionToPrevious();
    }

    ///Tallies up the looked up bonus amount onto the "Total" by update multiple
    ///time in a loop.
    private IEnumerator TallyUp() {        
        // Reads the same server index the wheel stopped on, so the highlight is added to the
        // winning wedge.
        GameObject wdge = wheelCore.GetWedge(state.BonusWheel.SelectedWedgeIndex);
        // The highlight is created under the wedge, 60 units along its local up axis with no extra
        // rotation, so it turns with the wedge.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            "main", 
            "prefabs/wheelbonus/Winning_Wedge_01", 
            delegate(GameObject obj) {
                obj = GameObject.Instantiate(obj) as GameObject;
                obj.transform.parent = wdge.transform;
                obj.transform.localPosition = Vector3.up * 60.0f;
                obj.transform.localRotation = Quaternion.identity;
            }, 
            false);

        // A short pause on the highlighted wedge before the title slides away.
        yield return new WaitForSeconds(0.5f);
        
                
        //Closes the Chip Wheel in prep for Ending the Taller for Daily Bonus.
        title.transform.FindChild("Body").localPositionTo(0.3f, new Vector3(0, ScreenUtils.WorldHeight, title.transform.FindChild("Body").localPosition.z)).easeType = GoEaseType.BackIn;

        // Waits for the 0.3-second title tween, then shows the run-down and drops its body in from
        // one screen height up to its prefab position.
        yield return new WaitForSeconds(0.3f);
        runDown.SetActive(true);
        // The prefab position is kept before the body is moved up, so the tween can return it
        // exactly.
        Vector3 bodyloc = runDown.transform.FindChild("Body").localPosition;
        runDown.transform.FindChild("Body").localPosition = new Vector3(0, ScreenUtils.WorldHeight, runDown.transform.FindChild("Body").localPosition.z);

        runDown.transform.FindChild("Body").localPositionTo(0.3f, bodyloc).easeType = GoEaseType.BackOut;
        
        // Cross-fades the two masks over 0.2 seconds: the title's fades out while the run-down's
        // fades in.
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(title.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>(), 0.0f, 0.2f));
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(runDown.transform.FindChild("NP-alphaMask").GetComponent<tk2dSprite>(), 0.78431374f, 0.2f));
        
        yield return new WaitForSeconds(0.4f);
        // The title is hidden only after the 0.4-second wait that covers the slide and the fade.
        title.SetActive(false);
        
        // Pops the won amount up to 1.3 and back to 1, each step taking 0.2 seconds.
        wonText.transform.scaleTo(0.2f, 1.3f);
        yield return new WaitForSeconds(0.2f);
        wonText.transform.scaleTo(0.2f, 1f);
        yield return new WaitForSeconds(0.2f);
        // Counts cBonus from 0 to DaysInARowValue over 0.4 seconds, and each step updates the
        // streak text and total. Example: a spin of 500 and a streak value of 250 ends at 750.
        StartCoroutine(Util.LinearTween(this, "cBonus", 0.4f, 0L, (long)state.BonusWheelResult.DaysInARowValue));
        
        // Waits 0.7 seconds, longer than the 0.4-second count.
        yield return new WaitForSeconds(0.7f);
        
        
    }    

    
    private void updateTotal() {
        // Adds the spin value and the current streak bonus; it reads TotalText, so it must not run
        // before BuildGameView has bound that field.
        tk2dTextMeshUtils.SetText(TotalText, Util.formatNumber((long)state.BonusWheelResult.SpinResultsValue + _cBonus));
    }
    /// <summary>
    /// The spin button's idle glow comes from the daily bonus bundle, not from the base class's
    /// source.
    /// </summary>
    protected override void callAddGlowEffect(GameObject spinGO) {           
        EffectsManager.GetInstance().AddGlowEffectToButton(spinGO, SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/effects/SpinButtonIdleEffect");
    }
    
    //Block usage of the Android back button during daily bonus, don't want the player to be able to 
    //exit out the daily bonus.
    public override bool OnAndroidBackButtonPressed() {
        // Returns true on every press of the back button while this view is shown.
        return true;
    }
}
