using UnityEngine;

/// <summary>
/// Shows the player's level as tinted text and icon, plus a bar whose width tracks experience
/// between the current and next level thresholds.
/// </summary>
public class VIPMeter : MonoBehaviour
{
	private const float PROGRESS_EMPTY_WIDTH = 20;  // empty progress amount - enough to show border
	private const float PROGRESS_FULL_WIDTH  = 323; // complete - just slightly bigger than the border
	private decimal currentLevelExp = 0;            // first xp for our level
	private decimal nextLevelExp = 0;               // first xp for level after ours, also max xp for our level

	public tk2dSprite vipIcon;
	public tk2dTextMesh levelMesh;
	public RollUpTextField experienceRollUp;
	public tk2dSlicedSprite progressFill;           // this gets scaled to represent experience
	public MeterBuffController MeterBuff;

	/// <summary>
	/// Jumps the displayed experience straight to the given value.
	/// </summary>
	/// <param name="exp">Amount of experience.</param>
	public void SetExperience(decimal exp)
	{
		if (experienceRollUp != null)
		{
			experienceRollUp.ForceJumpToValue(exp);
			// Nothing is redrawn when there is no roll-up field.
			UpdateBarFill(exp);
		}
	}
	/// <summary>
	/// Starts the experience roll-up.
	/// </summary>
	/// <param name="exp">Amount of experience.</param>
	public void RollUpExperience(decimal exp)
	{
		if (experienceRollUp != null)
		{
			experienceRollUp.SetRollUpTarget(exp);
			// Uses the value currently displayed, not the target, so the bar starts from where the
			// roll-up is and Update carries it forward.
			UpdateBarFill(experienceRollUp.displayedValue);
		}
	}

	// Jump to level and XP values
	public void JumpToValues(int level, decimal exp)
	{
		SetLevel(level);
		SetExperience(exp);
	}

	/// <summary>
	/// Sets the level text and color, and the XP thresholds of the player's current level
	/// </summary>
	/// <param name="level">New level</param>
	public void SetLevel(int level)
	{
		if (levelMesh != null)
		{
			levelMesh.SetText(string.Empty + level);
			tk2dSlicedSprite barFill = progressFill;
			Color levelColor = VIPColors.GetPlayerLevelColor();
			vipIcon.color = levelColor;
			barFill.color = levelColor;

			// Thresholds come from the progress manager, not from the level argument, so that
			// manager must already hold the new level's info.
			currentLevelExp = PlayerProgressManagerBase.GetInstance().levelInfo.ExperienceBegin;
			nextLevelExp = PlayerProgressManagerBase.GetInstance().levelInfo.ExperienceEnd;
		}
	}

	private void Update()
	{
		//Check and update bar fill here
		if (experienceRollUp.displayedValue != experienceRollUp.GetRollupTarget())
		{
			UpdateBarFill(experienceRollUp.displayedValue);
		}
	}

	// Scale the tk2dSlicedSprite on the XP Meter.
	private void UpdateBarFill(decimal displayedXPValue)
	{
		// Ratio of progress within this level, e.g. thresholds 1000 and 3000 with 2000 shown gives
		// 0.5. Throws if both thresholds are equal, including the initial 0 and 0 before SetLevel
		// runs.
		decimal xpRatio = (displayedXPValue - currentLevelExp) / (nextLevelExp - currentLevelExp); //This results in the percentage of XP towards the next level

		// Clamped so experience outside the level's range never shrinks the bar below the border
		// or past it; 0.5 gives a width of 171.5.
		progressFill.dimensions = new Vector2 (Mathf.Lerp (PROGRESS_EMPTY_WIDTH, PROGRESS_FULL_WIDTH, Mathf.Clamp01((float)xpRatio)), progressFill.dimensions.y);
	}

	/// <summary>
	/// Cut off the experience roll-up.
	/// </summary>
	public void CutOff()
	{
		experienceRollUp.CutOff();
	}

	public void LevelUpEventTriggered(int level)
	{

	}
}
