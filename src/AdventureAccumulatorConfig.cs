/*
 * Holds serializable display settings for an adventure accumulator: two fill colors and four
 * integer timer settings. Both constructors set the same defaults as the field initializers.
 */
using System;
using UnityEngine;

[Serializable]
public class AdventureAccumulatorConfig
{
	public CustomUIColor AccumulatorFillColor;
	public CustomUIColor AccumulatorArmFillColor;
	public int TimerFlashFrequency =3600 ;
	public int TimerFlashLength = 5;
	public int TimerShowThreshold = 900;
	public int TimerRemove = 600;

	public AdventureAccumulatorConfig() {
		TimerFlashFrequency =3600;
		TimerFlashLength = 5;
		TimerShowThreshold = 900;
		TimerRemove = 600;
		AccumulatorFillColor = new CustomUIColor(new Color(255f/255f, 130f/255f, 0f, 1f));
		AccumulatorArmFillColor = new CustomUIColor(new Color(1, 1, 1, 1f));
	}

	/// <summary>
	/// Only the two colors come from config, each wrapped in a new CustomUIColor; the timer fields
	/// get the same defaults as the parameterless constructor.
	/// </summary>
	public AdventureAccumulatorConfig(AdventureAccumulatorConfig config) {		
		TimerFlashFrequency =3600;
		TimerFlashLength = 5;
		TimerShowThreshold = 900;
		TimerRemove = 600;
		AccumulatorFillColor = new CustomUIColor(config.AccumulatorFillColor);
		AccumulatorArmFillColor = new CustomUIColor(config.AccumulatorArmFillColor);
	}
}
