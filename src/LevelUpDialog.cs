/*
 * Shows the level-up reward dialog. A caller sets the reached level and the chip, loyalty and
 * token amounts, and each setter either fills in its award or slides a neighbouring award left to
 * close the gap. Once the dialog finishes animating in, a level with an unlock slides the VIP icon
 * into a corner using a paused tween that a coroutine plays, and then the unlocked text is shown.
 * Pressing OK turns each positive total into a claim on its meter, with a matching fly-out effect.
 * The checkbox toggles the same persisted preference key that LevelUpEducationDialog uses.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LevelUpDialog : Dialog
{
	protected const float LEVEL_TWEEN_TIME = 0.5f;
	protected const float LEVEL_WAIT_BEFORE_START_TWEEN = 0.5f;
	
	protected GameObject youveReachedLevelTextObject;
	protected GameObject youveUnlockedTextObject;
	protected VIPIcon vipIcon;
	protected GameObject levelIconEffect;
	protected GameObject loyaltyAwardObject;
	protected tk2dTextMesh loyaltyAwardText;
	protected GameObject chipAwardObject;
	protected tk2dTextMesh chipAwardText;
	[SerializeField] protected GameObject tokenAwardObject;
	[SerializeField] protected tk2dTextMesh tokenAwardText;
	
	/// <summary>
	/// This stays -1 until SetLevel runs. ShouldDisplayUnlockedItem queries unlocks at this level,
	/// so SetLevel has to be called before the animate-in finishes.
	/// </summary>
	protected int currentLevel = -1; 
	/// <summary>
	/// The Set*AwardAmountText methods record these totals and OkButtonPressed reads them. A total
	/// of zero or less grants nothing for that award.
	/// </summary>
	protected int chipAwardTotal;
	protected int loyaltyAwardTotal;
	protected int tokenAwardTotal;

	// CHECKBOXES

	protected CheckboxBase lvUpCheckBox;

	protected override void Awake()
	{
		base.Awake();
		
		// GameObject.Find searches the whole scene by path, not just this dialog. The checkbox is
		// optional: if it is not found, no preference toggle is wired.
		GameObject never = GameObject.Find("Body/Never");
		if (never != null)
		{
			lvUpCheckBox = never.GetComponent<CheckboxBase>();
			lvUpCheckBox.OnCheckboxModifiedEvent += OnLevelUpCheckboxModified;

			/* we don't care what is in player prefs, on level up we ALWAYS want to see the dialog */

			lvUpCheckBox.IsChecked = false;
		}
		
		// The lookups below assume each child exists; a missing one throws at GetComponent or
		// SetActive.
		vipIcon = GameObjectUtils.GetChildGameObjectByName(BodyObject, "VIPIcon").GetComponent<VIPIcon>();
		
		levelIconEffect = GameObjectUtils.GetChildGameObjectByName((vipIcon).gameObject, "LevelUpEffect");
		levelIconEffect.SetActive(true);
		
		youveReachedLevelTextObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/YouveReachedLevelText");
		youveReachedLevelTextObject.SetActive(true);

		youveUnlockedTextObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/YouveUnlockedText");
		// The unlocked text and every award start hidden. The amount setters reveal the awards and
		// DisplayUnlockedItem reveals the unlocked text.
		youveUnlockedTextObject.SetActive(false);
		
		loyaltyAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/LoyaltyAward");
		loyaltyAwardText = GameObjectUtils.GetChildGameObjectByName(loyaltyAwardObject, "LoyaltyAmountText").GetComponent<tk2dTextMesh>();
		loyaltyAwardObject.SetActive(false);

		chipAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChipAward");
		chipAwardText = GameObjectUtils.GetChildGameObjectByName(chipAwardObject, "ChipAmountText").GetComponent<tk2dTextMesh>();
		chipAwardObject.SetActive(false);

		// The token award comes from serialized fields rather than a child lookup, so it must be
		// assigned in the inspector.
		tokenAwardObject.SetActive(false);

		// OK handling is installed as the base dialog's callback rather than overridden.
		okCallback = OkButtonPressed;
	}
	
	protected override void Start()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_level_window_appear, 0.5f);
		base.Start();
	}

	protected IEnumerator coTweenVIPIcon(GoTween tween)
	{
		float timeElapsed = 0f;
		// Accumulates TimeManager delta time until LEVEL_TWEEN_TIME (0.5 s) has passed, about 30
		// frames at 60 fps, before hiding the reached-level text.
		while (timeElapsed <= LEVEL_TWEEN_TIME)
		{
			timeElapsed += TimeManager.GetInstance().DeltaTime;
			yield return null;
		}
		
		youveReachedLevelTextObject.SetActive(false);
		
		// Waits for EffectsManager's tween-play coroutine to end before the unlocked text is
		// revealed.
		yield return this.StartCoroutine(EffectsManager.GetInstance().coForceTweenPlay(tween));
		
		DisplayUnlockedItem();
	}

	protected virtual bool ShouldDisplayUnlockedItem()
	{
		//returns true if we have a unlock on the level up
		if(GameManagerBase.GetInstance().IsAnyUnlockAtLevel(currentLevel))
		{
			return true;
		}
		return false;
	}

	protected virtual void DisplayUnlockedItem()
	{
		youveUnlockedTextObject.SetActive(true);
	}

	protected virtual void OkButtonPressed(Dialog dialog)
	{
		// Each award claims only when its total is positive, and AddClaim's result goes straight
		// to the effect spawner. Chips spawn 5 doobers from the chip award's position.
		if (chipAwardTotal > 0)
		{
			EffectsManager.GetInstance().SpawnChipDoobersWithClaim(new Vector3[] {chipAwardObject.transform.position}, 5, ChipMeter.instance.AddClaim(chipAwardTotal));
		}

		// The sound plays on every OK press, even when all totals are zero.
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_challenge_window_close_chipsrise);

		if (loyaltyAwardTotal > 0)
		{
			EffectsManager.GetInstance().CreateLoyaltyChipsWithClaim(loyaltyAwardObject.transform.position, LoyaltyMeter.instance.AddClaim(loyaltyAwardTotal), null);
		}
		if(tokenAwardTotal > 0)
		{
			EffectsManager.GetInstance().CreateTokenChipsWithClaim(tokenAwardObject.transform.position, 
				TokenMeter.instance.AddClaim(tokenAwardTotal), tokenAwardTotal, 16, null);
		}
	}

	protected void OnLevelUpCheckboxModified(CheckboxBase checkbox)
	{
		// Flips the stored flag: nonzero becomes 0 and zero becomes 1. A missing key is written as
		// 0, which matches LevelUpEducationDialog treating a missing key as a checked box.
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
		
		// Save writes the change to disk immediately instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();
	}

	public override void OnAnimateInComplete()
	{
		base.OnAnimateInComplete();

		// Only levels with an unlock move the icon. Otherwise the level icon effect stays active
		// and the reached-level text stays up.
		if(ShouldDisplayUnlockedItem())
		{
			levelIconEffect.SetActive(false);
	
			// The tween moves the icon to local (-540, 390), keeping its current z. It is paused
			// at once so that coTweenVIPIcon decides when it plays.
			GoTween tween = (vipIcon).gameObject.transform.localPositionTo(LEVEL_TWEEN_TIME, new Vector3(-540, 390f, (vipIcon).gameObject.transform.localPosition.z), false);
			tween.easeType = GoEaseType.SineOut;
			tween.pause();
			
			StartCoroutine(coTweenVIPIcon(tween));
		}
	}

	public override void OnAnimateOutComplete()
	{
		base.OnAnimateOutComplete();
	}

	public virtual void SetLevel(int level)
	{
		currentLevel = level;
		// Also pushes the level to the player progress manager, so calling SetLevel has effects
		// outside this dialog.
		PlayerProgressManagerBase.GetInstance().UpdatePlayerLevel(currentLevel);
		vipIcon.SetLevel(level);
	}

	public virtual void SetLoyaltyAwardAmountText(int loyaltyAwardValue)
	{
		loyaltyAwardTotal = loyaltyAwardValue;

		if (loyaltyAwardTotal > 0)
		{
			loyaltyAwardText.gameObject.SetActive(true);
			loyaltyAwardObject.gameObject.SetActive(true);

			tk2dTextMeshUtils.SetText(loyaltyAwardText, Language.FormatNumberWithSperators(loyaltyAwardValue) + "\nLOYALTY");
		}
		else
		{
			// A zero loyalty award stays hidden and the chip award slides 300 units left into its
			// space. Offsets add up: with zero loyalty and zero tokens, the chip award ends 600
			// units left of its scene position.
			chipAwardObject.transform.localPosition += Vector3.left * 300;
		}
	}

	public virtual void SetTokenAwardAmountText(int tokenAwardValue)
	{
		tokenAwardTotal = tokenAwardValue;

		if (tokenAwardTotal > 0)
		{
			tokenAwardText.gameObject.SetActive(true);
			tokenAwardObject.gameObject.SetActive(true);
			tk2dTextMeshUtils.SetText(tokenAwardText, Language.FormatNumberWithSperators(tokenAwardValue));
		}
		else
		{
			// This is the same shift as for a missing loyalty award: the chip award moves, not the
			// token award.
			chipAwardObject.transform.localPosition += Vector3.left * 300;
		}
	}

	public virtual void SetChipAwardAmountText(int chipAwardValue)
	{
		chipAwardTotal = chipAwardValue;

		if (chipAwardTotal > 0)
		{
			chipAwardText.gameObject.SetActive(true);
			chipAwardObject.gameObject.SetActive(true);

			tk2dTextMeshUtils.SetText(chipAwardText, Language.FormatNumberWithSperators(chipAwardValue) + "\n" + ConfigManager.Config.CURRENCY_NAME.ToUpper());
		}
		else
		{
			// A zero chip award moves the loyalty award left instead. Because each setter only
			// moves a different object, the order of the setter calls doesn't change the final
			// offsets.
			loyaltyAwardObject.transform.localPosition += Vector3.left * 300;
		}
	}
}
