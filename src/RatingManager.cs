/*
 * Decides when to show a rate-the-app dialog, and keeps the player's answers in PlayerPrefs across
 * launches and builds. InitWithConfig reads the first rating interval from the data model and sets
 * the trigger event and recurrence minutes. It then calls InitRatingSession, which turns the
 * recurrence into a ShowFrequency and turns the session on or off by comparing the stored asked
 * and rated versions with the running build. Check2ShowRatingDialog runs as a coroutine with the
 * event that just happened and checks event rank, the start-up wait or hourly press count, and the
 * frequency rules before opening the dialog. PlayerAgreed, PlayerDeclined and PlayerDeferred then
 * update the stored versions, the repeat-stop flag and the step count k, which scales the
 * recurrence gap by Fibonacci numbers.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.NativeBridge;
using DorveRo.Segmentation;
using FB = Facebook.Unity.FB;
using DorveRo.LiteConfig;

public class RatingManager : Manager
{
    public const int MAX_REPEAT_STEPS = 25;  //Due to the value limitation of Fibonacci Generator.

    /// <summary>
    /// Each config Recurs unit counts as 60 minutes, so Recurs 3 gives BaseRecurMinutes 180.
    /// </summary>
    private const int MINUTE_PER_RECURS = 60;
    /// <summary>
    /// The hourly press count must exceed this value, returned by HoulyPressNeeded, so with 1 the
    /// second press is the first one that can show the dialog.
    /// </summary>
    private const int HOURLY_PRESS_NEEDED = 1;

    /// <summary>
    /// Minutes after Awake before a non-hourly event passes the time check in
    /// Check2ShowRatingDialog.
    /// </summary>
    private int MINUTE_WAITING = 15;
    private static RatingManager instance = null;

    /// <summary>
    /// MinValue means nothing has been shown yet, and isRecurTime2Show treats that as due;
    /// InitWithConfig loads this from the saved timestamp.
    /// </summary>
    private DateTime lastShowDialogTime = DateTime.MinValue;
    private DateTime startingPlayTime = DateTime.MinValue;

    /// <summary>
    /// Public copies of the PlayerPrefs versions, refreshed in Awake and by the private setters.
    /// </summary>
    public string lastAskedVersion = string.Empty;
    public string lastRatedVersion = string.Empty;

    /// <summary>
    /// Lowest event rank that qualifies; InitWithConfig overwrites it from the matching config
    /// interval.
    /// </summary>
    public WinningEnum RateOnEvent = WinningEnum.MediumWin;
    public ShowFrequency showFrequency = ShowFrequency.None;
    /// <summary>
    /// Master switch for showing; it stays false from Awake until InitRatingSession turns it on,
    /// and the answer handlers clear it.
    /// </summary>
    public bool RatingSessionEnable = false;
    /// <summary>
    /// Configured recurrence as positive minutes, 0 or -1, which InitRatingSession maps to a
    /// ShowFrequency.
    /// </summary>
    public int BaseRecurMinutes = 0;
    /// <summary>
    /// BaseRecurMinutes times the Fibonacci number of the step count, giving the minimum gap since
    /// the last showing that isRecurTime2Show needs.
    /// </summary>
    public int ActualRecurMinutes = 0;
    public int Step2Show = 0;
    public int MyIncentive = 0;

    public int MyHourlyPressed = 0;

    public System.Collections.Generic.List<int> LevelTriggers = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Keeps one shared instance through the base class helper, which receives the static field by
	/// reference.
	/// </summary>
	public static RatingManager GetInstance()
    {
        return GetInstance<RatingManager>(ref instance);
    }

    /// <summary>
    /// Derived from BaseRecurMinutes: a value above 0 gives Repeating, 0 gives OncePerSession, -1
    /// gives OncePerInstall, and any other value gives None.
    /// </summary>
    public enum ShowFrequency {
        None = 0,
        OncePerInstall,
        OncePerSession,
        Repeating,
    }

    /// <summary>
    /// Order matters: an event qualifies when its value is at least RateOnEvent's, so with
    /// MediumWin configured a BigWin or EpicWin also counts. WinningEnumTotal bounds the name
    /// search in InitWithConfig.
    /// </summary>
    public enum WinningEnum {
        None = 0,
        MediumWin,
        BigWin,
        EpicWin,
        HourlyBonus,
        LevelUpAndProgressive,
		WinningEnumTotal
    };

    /// <summary>
    /// Loads the stored versions into the public mirrors and starts the clock for the start-up
    /// wait; the session stays off until InitWithConfig runs.
    /// </summary>
    void Awake()
    {
        lastAskedVersion = LastAskedVersion;
        lastRatedVersion = LastRatedVersion;
        RatingSessionEnable = false;
        startingPlayTime = DateTime.Now;
    }

    /// <summary>
    /// check if recur time is now
    /// </summary>
    bool isRecurTime2Show
    {
        get
        {
            DateTime now = DateTime.Now;
            // Strictly more than ActualRecurMinutes must pass, so with a gap of 0 any later moment
            // qualifies.
            if(lastShowDialogTime != DateTime.MinValue)
            {
                if((now - lastShowDialogTime).TotalMinutes > ActualRecurMinutes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }

    bool isWaitingTimeOver
    {
        get
        {
            return (DateTime.Now - startingPlayTime).TotalMinutes >= MINUTE_WAITING;
        }
    }

    /// <summary>
    /// a minus step, if fail to touch either star or cancel button
    /// </summary>
    void UpdateSteps()
    {
        // Caps k at MAX_REPEAT_STEPS, so the largest multiplier is fibonacciGoldenRatio(25) =
        // 75025.
        if(RatingStepCount < MAX_REPEAT_STEPS)
        {
            RatingStepCount ++;
        }
    }

    void SaveTimeStamp()
    {
        // Ticks are a 64-bit count, so they are stored as a string, because PlayerPrefs only holds
        // 32-bit ints.
        PlayerPrefs.SetString("Last_Asked_TimeStamp", DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
    }

    DateTime LoadTimeStamp()
    {
        // A missing key yields MinValue, which isRecurTime2Show treats as never shown.
        if(PlayerPrefs.HasKey("Last_Asked_TimeStamp"))
        {
            return new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Last_Asked_TimeStamp")));
        }
        else
        {
            return DateTime.MinValue;
        }
    }

    private void InitPlayerHourly()
    {
        string casinoCode = PlayerProgressManagerBase.GetInstance().accountSupportCode;
        // On a different account code, the new code is stored and the persisted hourly count is
        // not loaded into the mirror; a null code falls to the else branch.
        if(casinoCode != null && !casinoCode.Equals(PlayerPrefs.GetString("Rating_Hourly_Code"))) //Changing account.
        {
            PlayerPrefs.SetString("Rating_Hourly_Code", casinoCode);
        }
        else
        {
            MyHourlyPressed = HourlyPressed;
        }
    }

    private void InitRatingSession()
    {
        string thisVersion = NativeBridgeManager.AppVersion();
        if(BaseRecurMinutes > 0)
        {
            showFrequency = ShowFrequency.Repeating;
        }
        else if(BaseRecurMinutes == 0)
        {
            showFrequency = ShowFrequency.OncePerSession;
        }
        else if(BaseRecurMinutes == -1)
        {
            showFrequency = ShowFrequency.OncePerInstall;
        }
        else
        {
            showFrequency = ShowFrequency.None;
        }

        // Versions are compared part by part as numbers. Only a build newer than the last rated
        // one opens a fresh session.
        if(CompareVersions(LastRatedVersion, thisVersion) < 0) //new binary update then reset
        {
            switch(showFrequency)
            {
            case ShowFrequency.OncePerInstall:
                RatingSessionEnable = CompareVersions(LastAskedVersion, thisVersion) < 0;
                break;

            // After one decline, PlayerDeclined leaves k at 1 without marking the build rated, so
            // the next InitRatingSession reopens this build.
            case ShowFrequency.OncePerSession:
                RatingSessionEnable = CompareVersions(LastAskedVersion, thisVersion) < 0;
                if(!RatingSessionEnable)
                {
                    RatingSessionEnable = RatingStepCount > 0;
                }
                break;
            case ShowFrequency.Repeating:
                RatingSessionEnable = true;
                break;
            default:
                RatingSessionEnable = false;
                break;
            }
        }
        else
        {
            if(showFrequency == ShowFrequency.Repeating)
            {
                // Same build: Rating_Repeat_Stop is 0 before any decline, 1 after the first, and 2
                // after agreeing or a second decline, so only 2 ends the repeats.
                RatingSessionEnable = PlayerPrefs.GetInt("Rating_Repeat_Stop") < 2;
            }
            else
            {
                RatingSessionEnable = false;
            }
        }
    }

    /// <summary>
    /// Compares dot-separated parts in order, as numbers when both parse and by ordinal string
    /// otherwise, padding the shorter version with 0. For example, 1.2 against 1.10 is negative
    /// because 2 &lt; 10, and 1.2 against 1.2.0 is 0. An empty stored version compares "" with a
    /// numeric part, which is negative by ordinal order, so a first install counts as a newer
    /// build.
    /// </summary>
    private static int CompareVersions(string a, string b)
    {
        string[] pa = (a ?? string.Empty).Split('.');
        string[] pb = (b ?? string.Empty).Split('.');
        int count = Math.Max(pa.Length, pb.Length);
        for(int i = 0; i < count; i++)
        {
            string sa = i < pa.Length ? pa[i] : "0";
            string sb = i < pb.Length ? pb[i] : "0";
            int na, nb;
            int result = (int.TryParse(sa, out na) && int.TryParse(sb, out nb)) ? na.CompareTo(nb) : string.CompareOrdinal(sa, sb);
            if(result != 0)
            {
                return result;
            }
        }
        return 0;
    }

    /// <summary>
    /// Virtual, so a subclass can change the hourly press threshold.
    /// </summary>
    public virtual int HoulyPressNeeded
    {
        get {
            return HOURLY_PRESS_NEEDED;
        }
    }

    /// <summary>
    /// Set from the promo group in InitWithConfig; it stays 0 when no group matches.
    /// </summary>
    public int Incentive { get; private set; }
    
    /// <summary>
    /// The setters write PlayerPrefs and the public mirror but don't call PlayerPrefs.Save; the
    /// answer handlers and SaveTimeStamp do.
    /// </summary>
    public string LastAskedVersion
    {
        get 
        {
            return PlayerPrefs.GetString("Last_Asked_Version");
        }
        private set
        {
            PlayerPrefs.SetString("Last_Asked_Version", value);
            lastAskedVersion = value;
        }
    }
    
    public string LastRatedVersion
    {
        get
        {
            return PlayerPrefs.GetString("Last_Rated_Version");
        }
        private set
        {
            PlayerPrefs.SetString("Last_Rated_Version", value);
            lastRatedVersion = value;
        }
    }
    
    /// <summary>
    /// Step count for Reapeating Session K.
    /// </summary>
    public int RatingStepCount
    {
        // Persisted step count k; the setter also updates Step2Show.
        get
        {
            return PlayerPrefs.GetInt("Rating_Step_KValue");
        }
        private set
        {
            PlayerPrefs.SetInt("Rating_Step_KValue", value);
            Step2Show = value;
        } 
    }

    /// <summary>
    /// HourlyWar count.
    /// </summary>
    public int HourlyPressed
    {
        // ++HourlyPressed in Check2ShowRatingDialog reads the stored count, adds one and writes it
        // back through this setter.
        private set 
        {
            PlayerPrefs.SetInt("Rating_Hourly_Count", value);
            MyHourlyPressed = value;
        }
        get
        {
            return PlayerPrefs.GetInt("Rating_Hourly_Count");
        }
    }

    /// <summary>
    /// 0.0.0 compares below any real build, so the next InitRatingSession treats the running build
    /// as new; Rating_Repeat_Stop, the hourly count and the timestamp are left as they are.
    /// </summary>
    public void ClearPlayerRatingRecord()
    {
        LastAskedVersion = "0.0.0";
        LastRatedVersion = "0.0.0";
        RatingStepCount = 0;
        PlayerPrefs.Save();
    }

    //I want to Rate button
    public void PlayerAgreed(Vector3 pos)
    {
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rating_Yes));
        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.Rating_Yes);
        }
        FB.LogAppEvent("Rated");

        /// Once Agreed to rate, never ask again...
        RatingSessionEnable = false;
        // Stop value 2 keeps a Repeating session off on later launches of this build, and the
        // rated version does the same for the other frequencies.
        if(showFrequency == ShowFrequency.Repeating)
        {
            PlayerPrefs.SetInt("Rating_Repeat_Stop", 2);
        }
        LastRatedVersion = NativeBridgeManager.AppVersion();
        PlayerPrefs.Save();
    }

    //Not Now button
    public void PlayerDeclined()
    {
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rating_Later));
        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.Rating_Later);
        }
        // Saves the decline time, which InitWithConfig loads as the last showing at the next
        // setup.
        SaveTimeStamp();
        RatingSessionEnable = false;
        switch(showFrequency)
        {
        case ShowFrequency.OncePerInstall:
            LastRatedVersion = NativeBridgeManager.AppVersion();
            break;

        case ShowFrequency.OncePerSession:
            // The first decline sets k to 1 so the build can reopen; a second decline clears k and
            // marks the build rated.
            if(RatingStepCount == 0)
            {
                RatingStepCount = 1;
            }
            else
            {
                RatingStepCount = 0;
                LastRatedVersion = NativeBridgeManager.AppVersion();
            }
            break;
        case ShowFrequency.Repeating:
            // The first decline sets stop to 1, so once the session is on again the dialog shows
            // on the next qualifying event; a second decline marks the build done.
            if(PlayerPrefs.GetInt("Rating_Repeat_Stop") == 0)
            {
                PlayerPrefs.SetInt("Rating_Repeat_Stop", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Rating_Repeat_Stop", 2);
                LastRatedVersion = NativeBridgeManager.AppVersion();
            }
            break;
        }

        PlayerPrefs.Save();
    }

    //No thanks button
    public void PlayerDeferred()
    {
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rating_No));
        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.Rating_No);
        }
        switch(showFrequency)
        {
        case ShowFrequency.OncePerInstall:
            RatingStepCount = 0;
            RatingSessionEnable = false;
            return;

        case ShowFrequency.OncePerSession:
            RatingStepCount = 1;
            RatingSessionEnable = false;
            return;
        // The session stays on and the gap grows by Fibonacci steps: with BaseRecurMinutes 60, k
        // going 1, 2, 3, 4, 5 gives gaps of 60, 60, 120, 180 and 300 minutes.
        case ShowFrequency.Repeating:
            UpdateSteps();
            ActualRecurMinutes = BaseRecurMinutes * (int)fibonacciGoldenRatio(RatingStepCount);
            break;
        }

        PlayerPrefs.Save();
    }

	// The coroutine function to wait for show rating dialog.
    public IEnumerator Check2ShowRatingDialog(WinningEnum winCheck, float wait2ShowSecs = 0f)
    {
        bool bTimeOK = false;
        bool bEventOK = false;

        // Hourly path: each call counts a press in PlayerPrefs, and with the base threshold of 1
        // the time check passes from the second press on.
        if(RateOnEvent == WinningEnum.HourlyBonus && winCheck == WinningEnum.HourlyBonus)
        {
            bTimeOK = ++HourlyPressed > HoulyPressNeeded;
            bEventOK = true;
        }
        else
        {
            bTimeOK = isWaitingTimeOver;
            // Other events need the start-up wait and a rank at least RateOnEvent's.
            bEventOK = (int)winCheck >= (int)RateOnEvent;;
        }

        if(RatingSessionEnable && bEventOK && bTimeOK)
        {
            bool bShowing = false;
            switch(showFrequency)
            {
            case ShowFrequency.OncePerInstall:
                bShowing = isRecurTime2Show;
                break;
            case ShowFrequency.OncePerSession:
                bShowing = isRecurTime2Show;
                break;
            case ShowFrequency.Repeating:
                // After one decline, the dialog returns regardless of the gap.
                if(PlayerPrefs.GetInt("Rating_Repeat_Stop") == 1)
                {
                    bShowing = true;
                }
                else if(RateOnEvent == WinningEnum.HourlyBonus)
                {
                    // Hourly repeats show when the press count is a Fibonacci number, such as 2,
                    // 3, 5, 8, 13, 21 or 34.
                    bShowing = IsFibonnacci(HourlyPressed);
                }
                else
                {
                    bShowing = isRecurTime2Show;
                }
                break;
            }

            // These two platforms never show the dialog.
            if(AuthenticationUtils.ClientPlatform == PlatformType.WindowsPhone || AuthenticationUtils.ClientPlatform == PlatformType.FacebookDesktop)
            {
                bShowing = false;
            }

            if(bShowing)
            {
				// The showing is recorded only after the delay, so stopping the coroutine during
				// the wait records nothing.
				yield return new WaitForSeconds(wait2ShowSecs);
                SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle);
                DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/RateDialog");
                lastShowDialogTime = DateTime.Now;
                SaveTimeStamp();
                // Marking the build as asked lets InitRatingSession tell a first launch from a
                // relaunch of the same build.
                LastAskedVersion = NativeBridgeManager.AppVersion();
            }
        }
        else
        {
			yield return null;
		}
    }

    public void InitWithConfig(GarvetraDataModel dataModel)
    {
		// A collected rating bonus turns the session off before any config is read.
		if (PlayerProgressManagerBase.GetInstance().ratingBonusCollected)//Don't show if have been collected.
        {	
			RatingSessionEnable = false;
            return;
        }

        if(null == dataModel)
        {
            return;
        }

        System.Collections.Generic.IEnumerable<RatingInterval> intervals = dataModel.RatingIntervals();
        
        if(null != intervals)
        {
            // Only the first interval is read, because of the break below, and its Event name is
            // matched to a WinningEnum name ignoring case. If nothing matches, RateOnEvent and
            // BaseRecurMinutes keep their earlier values.
            foreach (RatingInterval interval in intervals)
            {
                for(WinningEnum x=WinningEnum.None; x < WinningEnum.WinningEnumTotal; x++)
                {
                    if(interval.Event != null && interval.Event.Equals(x.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        RateOnEvent = x;
                        // Recurs -1 stays -1 for OncePerInstall; otherwise it becomes minutes, so
                        // Recurs 2 gives 120, and with a stored k of 3 ActualRecurMinutes is 240.
                        BaseRecurMinutes = interval.Recurs == -1 ? -1 : MINUTE_PER_RECURS * interval.Recurs;
                        ActualRecurMinutes = BaseRecurMinutes * (int) fibonacciGoldenRatio(RatingStepCount);
                    }
                }
                break;
            }
        }

        // Must come after the interval setup, because it derives showFrequency from
        // BaseRecurMinutes.
        InitRatingSession();
        lastShowDialogTime = LoadTimeStamp();
        Step2Show = RatingStepCount;
        
        // A None or WinningEnumTotal match leaves no usable trigger, so the session is turned off.
        if(RateOnEvent == WinningEnum.None || RateOnEvent == WinningEnum.WinningEnumTotal)
        {
            RatingSessionEnable = false;
        }
        
        InitPlayerHourly(); //After setup.
        
        var promoGroups = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        // The first promo group with this id supplies the incentive, converted from its Group
        // value.
        var rateIncentives = promoGroups.Where(x => x.Id.Equals("RateAndReviewTest1")).ToList();
        if(rateIncentives.Count > 0)
        {
            Incentive = Convert.ToInt32(rateIncentives[0].Group);
            MyIncentive = Incentive;
        }
    }

    /// <summary>
    /// Binet's formula for the nth Fibonacci number, rounded to remove floating error: 0 gives 0, 1
    /// and 2 give 1, 5 gives 5, and 25 gives 75025.
    /// </summary>
    public static long fibonacciGoldenRatio(int input)
    {
        double Phi = Math.Pow(((1.0 + Math.Sqrt(5.0))/2.0), input);
        double phi = Math.Pow(((1.0 - Math.Sqrt(5.0))/2.0), input);
        double Sqrt5 = 1.0/Math.Sqrt(5.0);
        return (long)Math.Round(Sqrt5*(Phi - phi));
    }

    /// <summary>
    /// Walks the Fibonacci numbers from F(1) and stops after the first one above 25, so it
    /// recognises only 1, 2, 3, 5, 8, 13, 21 and 34.
    /// </summary>
    public static bool IsFibonnacci(long num)
    {
        int i = 0;
        long fibb = 0;
        while(fibb <= 25)
        {
            i += 1;
            fibb = fibonacciGoldenRatio(i);
            if(fibb == num)
            {
                return true;
            }
        }

        return false;
    }
}
