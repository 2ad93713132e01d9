/*
 * Previews the next level before it is reached. SetNextLevelAwards reads the player's current
 * level and level info, fills in the XP still needed and the chip, loyalty and token awards, then
 * hides any award whose amount was zero. At the maximum level it shows a fixed max-level message
 * instead, keeps the current level number, and hides the token award and the award caption. Start
 * chooses between a corner icon and a centre icon depending on whether the shown level unlocks
 * anything, so the level must be set before Start runs. The checkbox mirrors and toggles the same
 * level-up preference that LevelUpDialog writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Network;

public class LevelUpEducationDialog : Dialog
{
	protected tk2dTextMesh xpToLevelText;

	protected VIPIcon centerLevelIcon;
	protected VIPIcon cornerLevelIcon;

	protected GameObject chipAwardObject;
	protected tk2dTextMesh chipAmountText;

	protected GameObject loyaltyAwardObject;
	protected tk2dTextMesh loyaltyAmountText;

	[SerializeField] protected GameObject tokenAwardObject;
	[SerializeField] protected tk2dTextMesh tokenAmountText;

	protected tk2dTextMesh titleTextMesh;
	protected GameObject awardText;

	/// <summary>
	/// The amount setters set these flags when an amount is exactly zero, and modifyIfValuesAreZero
	/// reads them.
	/// </summary>
	protected bool tokenZero = false;
	protected bool loyaltyZero = false;
	protected bool chipsZero = false;

	protected CheckboxBase lvUpCheckBox;
	/// <summary>
	/// This stays -1 until SetNextLevelNumber runs, and Start checks unlocks at this level.
	/// </summary>
	protected int nextLevel = -1; 

	protected override void Awake()
	{
		base.Awake();

		// As in LevelUpDialog, the checkbox is looked up across the whole scene and is optional.
		GameObject never = GameObject.Find("Body/Never");
		if (never != null)
		{
			lvUpCheckBox = never.GetComponent<CheckboxBase>();
			lvUpCheckBox.OnCheckboxModifiedEvent += OnLevelUpCheckboxModified;

			// The box is checked when the stored flag is nonzero or absent, so a player who never
			// touched it sees it checked.
			if (PlayerPrefs.HasKey("PlayerPrefs_LevelUpDialogOn"))
			{
				int displayLevelUpDialog = PlayerPrefs.GetInt("PlayerPrefs_LevelUpDialogOn");
				if (Convert.ToBoolean(displayLevelUpDialog))
				{
					lvUpCheckBox.IsChecked = true;
				}
				else
				{
					lvUpCheckBox.IsChecked = false;
				}
			}
			else
			{
				lvUpCheckBox.IsChecked = true;
			}
		}

		// The child lookups below assume each object exists; the token objects come from
		// serialized fields instead.
		xpToLevelText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/XPToLevelText").GetComponent<tk2dTextMesh>();

		centerLevelIcon = GameObjectUtils.GetChildGameObjectByName(BodyObject, "CenterVIPIcon").GetComponent<VIPIcon>();
		cornerLevelIcon = GameObjectUtils.GetChildGameObjectByName(BodyObject, "CornerVIPIcon").GetComponent<VIPIcon>();

		chipAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChipAward");
		chipAmountText = GameObjectUtils.GetChildGameObjectByName(chipAwardObject, "ChipAmountText").GetComponent<tk2dTextMesh>();

		loyaltyAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/LoyaltyAward");
		loyaltyAmountText = GameObjectUtils.GetChildGameObjectByName(loyaltyAwardObject, "LoyaltyAmountText").GetComponent<tk2dTextMesh>();

		titleTextMesh = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-titleText").GetComponent<tk2dTextMesh>();

		awardText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/NP-awardText");
	}

	protected override void Start()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_HUD_XP_meter_click_open);

		// Unlocking levels show the corner icon and hide the centre one; other levels do the
		// reverse. This runs once, in Start, so setting the level afterwards does not switch
		// icons.
		if (GameManagerBase.GetInstance().IsAnyUnlockAtLevel(nextLevel))
		{
			DisplayUnlockedItem();
		}
		else
		{
			HideAllUnlockables();
		}

		base.Start();
	}

	public void SetNextLevelAwards()
	{
		//current level is not max so do the set up
		if (PlayerProgressManager.GetInstance().currentLevel != PlayerProgressManager.GetInstance().maxLevel)
		{
			// The next level is the current level plus one. XP to go is ExperienceEnd minus the
			// current balance, e.g. 12,000 - 9,500 = 2,500.
			SetNextLevelNumber(PlayerProgressManager.GetInstance().currentLevel + 1);

			SetExperienceToNextLevel((long)(PlayerProgressManager.GetInstance().levelInfo.ExperienceEnd - PlayerProgressManager.GetInstance().experienceBalance));
			SetChipAwardAmountText((long)PlayerProgressManager.GetInstance().levelInfo.CreditsAwardedForCompletion);
			SetLoyaltyAwardAmountText((long)PlayerProgressManager.GetInstance().levelInfo.LoyaltyAwardedForCompletion);
			SetTokenAwardAmountText((long)PlayerProgressManager.GetInstance().levelInfo.PremiumAwardedForCompletion);

			// All three awards are shown first and the zero ones hidden afterwards. This relies on
			// the setters above having already raised the zero flags.
			SetChipAwardVisible(true);
			SetLoyaltyAwardVisible(true);
			SetTokenAwardVisible(true);

			modifyIfValuesAreZero();
		}
		else
		{
			//current level is max, call special set up function 
			SetMaxLevel();
		}
	}

	protected void SetMaxLevel()
	{
		// At max level the icons show the current level, since there is no next one.
		SetNextLevelNumber(PlayerProgressManager.GetInstance().currentLevel);

		// Chip and loyalty award amounts and visibility are left untouched on this path.
		tk2dTextMeshUtils.SetText(titleTextMesh, "MAX LEVEL");
		tk2dTextMeshUtils.SetText(xpToLevelText, "Reached Max Level\nMore Levels Coming Soon!");

		//no token award at max level, there are no more level ups
		SetTokenAwardVisible(false);

		//here we turn off the "AWARD!" text because the next level is the same level
		awardText.SetActive(false);
	}

	protected void OnLevelUpCheckboxModified(CheckboxBase checkbox)
	{
		// Same flip as in LevelUpDialog: nonzero becomes 0, zero becomes 1, and missing becomes 0.
		// Since Awake shows a missing key as checked, unchecking the box writes 0.
		if (PlayerPrefs.HasKey("PlayerPrefs_LevelUpDialogOn"))
		{
			int displayLevelUpDialog = PlayerPrefs.GetInt("PlayerPrefs_LevelUpDialogOn");
			if (Convert.ToBoolean(displayLevelUpDialog))
			{
				PlayerPrefs.SetInt("PlayerPrefs_LevelUpDialogOn", 0);
			}
			else
			{
				PlayerPrefs.SetInt("PlayerPrefs_LevelUpDialogOn", 1);
			}
		}
		else
		{
			PlayerPrefs.SetInt("PlayerPrefs_LevelUpDialogOn", 0);
		}

		PlayerPrefs.Save();
	}

	protected virtual void DisplayUnlockedItem()
	{
		// The two icons are exclusive: after this method or HideAllUnlockables, exactly one of
		// them is active.
		cornerLevelIcon.gameObject.SetActive(true);
		centerLevelIcon.gameObject.SetActive(false);
	}

	protected virtual void HideAllUnlockables()
	{
		cornerLevelIcon.gameObject.SetActive(false);
		centerLevelIcon.gameObject.SetActive(true);
	}

	private void OnViewRewardsButtonPressed(BaseButton button)
	{
		// The button is disabled first, so it cannot be pressed again while the Rewards menu
		// opens.
		button.SetButtonEnabled(false);
		ShowRewardView();
	}

	private void ShowRewardView()
	{
		EventManager.OnTransitionToMenu("Rewards", false);
	}

	public virtual void SetNextLevelNumber(int nextLevelNum)
	{
		nextLevel = nextLevelNum;

		centerLevelIcon.SetLevel(nextLevelNum);
		cornerLevelIcon.SetLevel(nextLevelNum);
	}

	public virtual void SetExperienceToNextLevel(long xpToNextLevel)
	{
		//localize
		Dictionary<string, string> tokenDict= new Dictionary<string, string>() { { "{0}", Language.FormatNumberWithSperators(xpToNextLevel) } };
		string exp = Language.Get("DIALOG_VIP_LEVEL_EDU_XP_TO_NEXT_LVL", tokenDict);

		tk2dTextMeshUtils.SetText(xpToLevelText, exp);
	}

	public void SetLoyaltyAwardVisible(bool isVisible)
	{
		// SetActive is called only when the state actually changes.
		if (loyaltyAwardObject.activeSelf != isVisible)
		{
			loyaltyAwardObject.SetActive(isVisible);
		}
	}

	public void SetLoyaltyAwardAmountText(long loyaltyAmount)
	{
		// The amount text comes from a localized template whose "{0}" token receives the
		// separator-formatted number. The award's visibility is managed separately.
		Dictionary<string, string> tokenDict = new Dictionary<string, string>() { { "{0}", Language.FormatNumberWithSperators(loyaltyAmount) } };
		string loyal = Language.Get("DIALOG_VIP_LEVEL_EDU_LOYALTY_AMNT", tokenDict);
		tk2dTextMeshUtils.SetText(loyaltyAmountText, loyal);
		if ( loyaltyAmount == 0)
		{
			loyaltyZero = true;
		}
	}

	public void SetTokenAwardVisible(bool isVisible)
	{
		if (tokenAwardObject.activeSelf != isVisible)
		{
			tokenAwardObject.SetActive(isVisible);
		}
	}

	public void SetTokenAwardAmountText(long tokenAmount)
	{
		// The displayed token count is doubled while DoubleMLMController is running (25 shows as
		// 50), but the zero check uses the raw amount.
		tk2dTextMeshUtils.SetText(tokenAmountText, Language.FormatNumberWithSperators(GetDisplayTokenAmount(tokenAmount)));
		if( tokenAmount == 0)
		{
			tokenZero = true;
		}
	}

	private long GetDisplayTokenAmount(long tokenAmount)
	{
		if (DoubleMLMController.Instance.State == DoubleMLMController.ActiveStates.Running)
		{
			return tokenAmount * 2;
		}
		
		return tokenAmount;
	}

	public void SetChipAwardVisible(bool isVisible)
	{
		if (chipAwardObject.activeSelf != isVisible)
		{
			chipAwardObject.SetActive(isVisible);
		}
	}

	public virtual void SetChipAwardAmountText(long chipAmount)
	{
		Dictionary<string, string> tokenDict = new Dictionary<string, string>() { { "{0}", Language.FormatNumberWithSperators(chipAmount) } };
		string chips = Language.Get("DIALOG_VIP_LEVEL_EDU_CHIP_AMNT", tokenDict);
		tk2dTextMeshUtils.SetText(chipAmountText, chips);
		if(chipAmount == 0)
		{
			chipsZero = true;
		}
	}

	public override bool OnAndroidBackButtonPressed()
	{
		//we don't want to leave the Level up Edu because it is accessible from the unlimited map
		return true;
	}

	/// <summary>
	/// Hides each award flagged as zero and never shows one, so it has to run after the visibility
	/// setters.
	/// </summary>
	public virtual void modifyIfValuesAreZero()
	{
		if(loyaltyZero)
		{
			loyaltyAwardObject.SetActive(false);
		}
		if(chipsZero)
		{
			chipAwardObject.SetActive(false);
		}
		if(tokenZero)
		{
			tokenAwardObject.SetActive(false);
		}
	}  
}
