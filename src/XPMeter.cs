/*
 * Shows the player's level and progress through it. The roll-up is put in percentage mode and
 * holds 0 to 100, computed from experience between the current level's ExperienceBegin and
 * ExperienceEnd. The progress bar fills from the displayed value divided by 100, refreshed each
 * frame while the roll-up moves. OnUpdateXPDisplay jumps straight to the values on the first call
 * or when experience did not rise, and otherwise animates the gain with a bounce and a short-lived
 * effect. SetLevel loads the level bounds that both percentage methods read.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 618		// some functions are deprecated

public class XPMeter : Meter
{
	private const float PROGRESS_EMPTY_WIDTH = 20.0f;
	private const float PROGRESS_FULL_WIDTH = 185.0f;
	
	public tk2dSprite vipIcon;
	public tk2dTextMesh levelMesh;
	public ProgressBarController progressBar;
    public MeterBuffController MeterBuff;

	/// <summary>
	/// Zero means nothing has been shown yet, so the next update jumps instead of animating.
	/// </summary>
	private decimal lastXP = 0;
	/// <summary>
	/// Level bounds set by SetLevel and read by SetExperience and RollUpExperience.
	/// </summary>
	private decimal currentLevelExp;
	private decimal nextLevelExp;
	
	private static XPMeter _instance;
	
	public static XPMeter instance
	{
		get
		{
			if (_instance == null)
			{
				throw new System.Exception("There is no instance of XPMeter");
			}
			return _instance;
		}
		set
		{
			if (_instance != null)
			{
				throw new System.Exception("There can only be one instance of XPMeter");
			}
			_instance = value;
		}
	}
	
	protected override void Awake()
	{
		instance = this;
		meterRollUp.setIsPercentage(true);
		base.Awake();
		EventManager.UpdateVipDisplay += OnUpdateXPDisplay;
		EventManager.VIPIconEffectForLevelUp += OnVIPIconEffectForLevelUp;
		meterButton.ButtonPressedEvent += OpenVIPLevelEducationDialog;
	}
	
	private void OnVIPIconEffectForLevelUp(int newLevel)
	{
		LevelUpEventTriggered(newLevel);
	}
	
	public void OnUpdateXPDisplay()
	{
        PlayerProgressManagerBase progressMa = PlayerProgressManager.GetInstance();
		try
		{
			// Example: lastXP 0 jumps; lastXP 500 with a balance of 500 or 450 jumps; lastXP 500
			// with a balance of 620 rolls up with a bounce and effect.
			if (lastXP == 0 || lastXP >= progressMa.experienceBalance)
			{
				JumpToValues(progressMa.currentLevel, progressMa.experienceBalance);
			}
			else
			{
                RollUpExperience(progressMa.experienceBalance);
				EffectsManager.GetInstance().BounceTargetObject(this.meterBezierTarget.gameObject);
				// The spawned effect object is destroyed after one second.
				Destroy(EffectsManager.GetInstance().SmallEffectsCtrller.CreateAndAttachEffects(
					"Bundles/main/prefabs/widgets/ExpMeterEffect", gameObject, new Vector3(-140, 0, 0)), 1);
			}
			// Recorded only when no exception was thrown.
			lastXP = progressMa.experienceBalance;
		}
		catch
		{
            // On any exception this falls back to animating experience and then setting the level
            // text and bounds.
            RollUpExperience(progressMa.experienceBalance);
            SetLevel(progressMa.currentLevel);
		}
	}
	
	public void OpenVIPLevelEducationDialog(BaseButton button)
	{
		
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/LevelUpEducationDialog", dialog => 
		                                                    { 
			LevelUpEducationDialog levelUpEducationDialog = (LevelUpEducationDialog)dialog;
			levelUpEducationDialog.SetNextLevelAwards();
			
			{
				var universalAnalyticsManager = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;       
				var customTrackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_BenefitsView);  
				var parametersExtendedData = new Dictionary<string, string>();
				parametersExtendedData.Add("st3", ViewManager.GetInstance().GetTopViewName());        
				universalAnalyticsManager.LogEventWithParameters(customTrackingEvent, parametersExtendedData); 
			}
			
			if (SlotsConfig.LEANPLUM_ENABLED)
			{
				var leanplumManager = DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance;
				var leanplumEventId = DorveRo.Segmentation.LeanplumEventId.LevelUp_BenefitsView;
				var parametersInline = new Dictionary<string, object>();
				parametersInline.Add ("view", ViewManager.GetInstance ().GetTopViewName ());
				leanplumManager.Track (leanplumEventId, parametersInline);
			}
			
			
		}, DialogManager.DialogTagEnum.None, 
		                                                    null, false);
	}

	private void UpdateVIPIcon()
	{
        PlayerProgressManager.GetInstance().UpdatePlayerLevel(PlayerProgressManager.GetInstance().currentLevel);
	}
	
	public void SetExperience(decimal exp)
	{
		if (meterRollUp != null)
		{
			// Floors getXpPercentage times 100 and clamps it to 0..100; a result of 0.456 gives
			// 45, 1.2 gives 100 and -0.1 gives 0.
			var xpPercentage = System.Math.Floor(Util.getXpPercentage(exp, currentLevelExp, nextLevelExp) * 100);
            if (xpPercentage > 100)
            {
                xpPercentage = 100;
            }
            else if (xpPercentage < 0)
            {
                xpPercentage = 0;
            }
            meterRollUp.SetRollUpTarget(xpPercentage);
            // The bar fills from the value currently displayed, not the target; Update keeps it in
            // step as the roll-up moves.
            UpdateBarFill(meterRollUp.displayedValue * 0.01M);
		}
	}	
	public void RollUpExperience(decimal exp)
	{
		if (meterRollUp != null)
		{
			var xpPercentage = System.Math.Floor(Util.getXpPercentage(exp, currentLevelExp, nextLevelExp) * 100);
			// Only the upper bound is clamped here, unlike SetExperience, which also clamps below
			// 0.
			if (xpPercentage > 100)
			{
				xpPercentage = 100;
			}
			meterRollUp.SetRollUpTarget(xpPercentage);
			UpdateBarFill(meterRollUp.displayedValue * 0.01M);
		}
	}

	public void JumpToValues(int level, decimal exp)
	{
		SetLevel(level);
		SetExperience(exp);
	}
	
	public void SetLevel(int level)
	{
		if (levelMesh != null)
		{
			tk2dTextMeshUtils.SetText(levelMesh, "" + level);
			
			// Bounds come from the manager's current levelInfo, not from the level argument, and
			// nothing here runs when levelMesh is null.
			this.currentLevelExp = PlayerProgressManagerBase.GetInstance().levelInfo.ExperienceBegin;
			this.nextLevelExp = PlayerProgressManagerBase.GetInstance().levelInfo.ExperienceEnd;
		}
	}
	
	void Update()
	{
		// Refills only while the roll-up is moving; a displayed 45 gives a fill of 0.45.
		if (meterRollUp.displayedValue != meterRollUp.GetRollupTarget())
		{
			UpdateBarFill(meterRollUp.displayedValue * 0.01M);
		}
	}
	
	private void UpdateBarFill (decimal displayedXPValue)
	{
		progressBar.SetProgressMeter((float)displayedXPValue);
	}
	
	public void CutOff()
	{
		meterRollUp.CutOff();
	}
	
	public void LevelUpEventTriggered(int level)
	{
		EffectsManager.GetInstance().CreateVIPMeterLevelUpEffect(level, this);
	}

	public GameObject GetBezierTarget ()
	{
		return meterBezierTarget;
	}
	
	public void ResetMeter()
	{
		this.JumpToValues(PlayerProgressManager.GetInstance().currentLevel, PlayerProgressManager.GetInstance().experienceBalance);
		// Recording the balance after the jump means the next update animates only later gains.
		lastXP = PlayerProgressManager.GetInstance().experienceBalance;
	}
}
