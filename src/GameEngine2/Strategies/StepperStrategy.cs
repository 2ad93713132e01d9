/*
 * Steps an index through ValidValues with up and down buttons, showing the title once and the
 * selected value in tk2d text meshes. Init wires both button strategies to the press methods and
 * then sets CurrentValueIndex, whose setter does the work: it clamps the index, writes the value
 * and enables or disables the buttons. UpButtonEnabled, UpButtonLocked and DownButtonEnabled are
 * not stored here but read and written on the button strategies.
 */
using System;
using GameEngine2;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	// Strategy to provide stepper behavior which will be attached to a game object.
	// This strategy will take care of managing the current state of this object
	// and relegate the appearance/animation/behavior to the various
	// strategies in the completeStrategy.  (Ref: GoF p.315)

	
	public class StepperStrategy : AStepperStrategy
	{
		protected UIElementButtonStrategy upButton;
		protected UIElementButtonStrategy downButton;
		protected GameObject titleObject;
		protected GameObject valueObject;
		protected long[] validValues;
		protected int currentValueIndex;
		protected int minimumValueIndex;
		protected int maximumValueIndex;
		protected String titleValue;

		public StepperStrategy() : base()
		{
		}

		/// <summary>
		/// UpButton, DownButton, TitleObject and ValueObject must be assigned before this runs.
		/// </summary>
		public override void Init()
		{
			// initialize buttons
			StartCoroutine(UpButton.Init());
			// The button init coroutines only start here; the delegates below are set before they
			// finish.
			StartCoroutine(DownButton.Init());
			
			// setup up button
			UpButton.setButtonPressedEvent(delegate(BaseButton btn) {
				UpButtonPressed();
			});
			UpButton.setLockedButtonPressedEvent(delegate(BaseButton btn) {
				LockedUpButtonPressed();
			});
			
			// setup down button
			DownButton.setButtonPressedEvent(delegate(BaseButton btn) {
				DownButtonPressed();
			});
			DownButton.setLockedButtonPressedEvent(delegate(BaseButton btn) {
				LockedDownButtonPressed();
			});
			
			// setup title label
			tk2dTextMesh textMesh = TitleObject.GetComponent<tk2dTextMesh>();
        	tk2dTextMeshUtils.SetText(textMesh, TitleValue);
			
			// set default state
			UpButtonLocked = false;
			// Without ValidValues the index is left untouched; with it, assigning
			// MinimumValueIndex runs the setter to display the first value and set button states.
			if (ValidValues != null)
			{
				CurrentValueIndex = MinimumValueIndex;
			}
		}

		public override void UpButtonPressed ()
		{
			// A locked up button does not step; the setter still clamps any step that goes too
			// far.
			if (!UpButtonLocked)
			{
				CurrentValueIndex++;
			}
		}
		
		public override void LockedUpButtonPressed ()
		{
		}
		
		public override void DownButtonPressed ()
		{
			// No check here; going below MinimumValueIndex is clamped by the setter.
			CurrentValueIndex--;
		}
		
		public override void LockedDownButtonPressed ()
		{
		}
				
		#region GETSET
 		public override UIElementButtonStrategy UpButton
		{
			get
			{
				return upButton;
			}
			set
			{
				upButton = value;
			}
		}
		
		public override UIElementButtonStrategy DownButton
		{
			get
			{
				return downButton;
			}
			set
			{
				downButton = value;
			}
		}
		
		public override GameObject TitleObject
		{
			get
			{
				return titleObject;
			}
			set
			{
				titleObject = value;
			}
		}
		
		public override GameObject ValueObject
		{
			get
			{
				return valueObject;
			}
			set
			{
				valueObject = value;
			}
		}
		
		public override bool UpButtonEnabled
		{
			get
			{
				return upButton.ButtonComponent.IsEnabled;
			}
			set
			{
				upButton.ButtonComponent.SetButtonEnabled(value);
			}
		}
		
		public override bool UpButtonLocked
		{
			get
			{
				// Lock state lives on the up button strategy itself.
				return upButton.IsLocked;
			}
			set
			{
				upButton.IsLocked = value;
			}
		}
		
		public override bool DownButtonEnabled
		{
			get
			{
				return downButton.ButtonComponent.IsEnabled;
			}
			set
			{
				downButton.ButtonComponent.SetButtonEnabled(value);
			}
		}
		
		public override long[] ValidValues
		{
			get
			{
				return validValues;
			}
			set
			{
				validValues = value;
			}
		}
		
		public override int CurrentValueIndex
		{
			get
			{
				return currentValueIndex;
			}
			set
			{
				// Stored before validation, so with null ValidValues the raw value is kept and
				// nothing is displayed.
				currentValueIndex = value;
				if (ValidValues == null)
				{
					PSLog.LogWarning("StepperStrategy.SetCurrentValueIndex: ValidValues is null.");
					return;
				}

				// check if setting to minimum/maximum
				if (currentValueIndex < MinimumValueIndex)
				{
					PSLog.LogWarning("StepperStrategy.SetCurrentValueIndex: currentValueIndex less than MinimumValueIndex. Using MinimumValueIndex.");
					currentValueIndex = MinimumValueIndex;
				}
				// Example: with five ValidValues, minimum 0 and maximum 10, setting 7 passes the
				// maximum check and is then cut to the last array index, 4.
				if (currentValueIndex > MaximumValueIndex)
				{
					PSLog.LogWarning("StepperStrategy.SetCurrentValueIndex: currentValueIndex greater than MaximumValueIndex. Using MaximumValueIndex.");
					currentValueIndex = MaximumValueIndex;
				}
				else if (currentValueIndex > (ValidValues.Length - 1))
				{
					PSLog.LogWarning("StepperStrategy.SetCurrentValueIndex: currentValueIndex out of range. Using maximum value available.");
					currentValueIndex = ValidValues.Length - 1;
				}
				
				long totalBet = ValidValues[currentValueIndex];
				tk2dTextMesh textMesh = ValueObject.GetComponent<tk2dTextMesh>();
        		tk2dTextMeshUtils.SetText(textMesh, totalBet.ToString());
				// Down is enabled only above the minimum and up only below the maximum; e.g. with
				// maximum 3 at index 3, only down stays enabled.
				DownButtonEnabled = currentValueIndex > MinimumValueIndex;
				UpButtonEnabled = currentValueIndex < MaximumValueIndex;
			}
		}
		
		public override int MinimumValueIndex
		{
			get
			{
				return minimumValueIndex;
			}
			set
			{
				minimumValueIndex = value;
			}
		}
		
		public override int MaximumValueIndex
		{
			get
			{
				return maximumValueIndex;
			}
			set
			{
				maximumValueIndex = value;
			}
		}
		
		public override String TitleValue
		{
			get
			{
				return titleValue;
			}
			set
			{
				titleValue = value;
			}
		}

		#endregion
	}
}
