/*
 * Holds the timing and easing values for a reel spin, which AReelSpinStrategy exposes through its
 * ConfigurationData property, together with a list of common sub-strategies.
 */
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class ReelSpinConfiguration : AViewStrategy
	{
		/// <summary>
		/// The phase times, the ending delay and the symbol position delta have no initializer, so
		/// they stay 0 until set.
		/// </summary>
		protected float beginningSpinTime;
		protected float middleSpinTime;
		protected float endingSpinTime;
		protected float endingDelayTime;
		protected float symbolPositionDelta;
		/// <summary>
		/// Both easing adjustments start at the same value and can be set independently.
		/// </summary>
		protected float beginningEasingAdjustment = 1.70158f;
		protected float endingEasingAdjustment = 1.70158f;
		/// <summary>
		/// Intro and nudge times have defaults, unlike the spin phase times.
		/// </summary>
		protected float introTime = 0.4f;
		protected float nudgeTime = 0.2f;
		/// <summary>
		/// Stays null until assigned; no empty list is created here.
		/// </summary>
		private List<AReelSpinSubStrategy> commonSubStrategies;

		public ReelSpinConfiguration ()
		{
		}

		public float BeginningSpinTime
		{
			get
			{
				return beginningSpinTime;
			}
			set
			{
				beginningSpinTime = value;
			}
		}
		
		public float BeginningEasingAdjustment
		{
			get
			{
				return beginningEasingAdjustment;
			}
			set
			{
				beginningEasingAdjustment = value;
			}
		}
		
		public float MiddleSpinTime
		{
			get
			{
				return middleSpinTime;
			}
			set
			{
				middleSpinTime = value;
			}
		}
		
		public float EndingSpinTime
		{
			get
			{
				return endingSpinTime;
			}
			set
			{
				endingSpinTime = value;
			}
		}
		
		public float EndingDelayTime
		{
			get
			{
				return endingDelayTime;
			}
			set
			{
				endingDelayTime = value;
			}
		}
		
		public float EndingEasingAdjustment
		{
			get
			{
				return endingEasingAdjustment;
			}
			set
			{
				endingEasingAdjustment = value;
			}
		}
		
		public float SymbolPositionDelta
		{
			get
			{
				return symbolPositionDelta;
			}
			set
			{
				symbolPositionDelta = value;
			}
		}
		
		public float IntroTime
		{
			get
			{
				return introTime;
			}
			set
			{
				introTime = value;
			}
		}
		
		public float NudgeTime
		{
			get
			{
				return nudgeTime;
			}
			set
			{
				nudgeTime = value;
			}
		}

		public List<AReelSpinSubStrategy> CommonSubStrategies
		{
			get
			{
				return commonSubStrategies;
			}
			set
			{
				commonSubStrategies = value;
			}
		}
	}
}
