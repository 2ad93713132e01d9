using UnityEngine;
using System;

/// <summary>
/// Rolls toward targets above or below, interpolating from the value held when the target was set.
/// </summary>
public class RollUpDownTextField : RollUpTextField
{
	private decimal startingValue;
	public decimal LerpValue(decimal t, decimal a, decimal b){
		return ((b-a)*t) + a;
	}
	
	public override void SetRollUpTarget(decimal target, bool jumpToValueIfZero = false) {
			
		ClearAllClaims();
		
		if (jumpToValueIfZero && currentValue == 0) {
			ForceJumpToValue(target);
		} else if (rollUpTarget != target) {
			// New Rollup
			// Update interpolates from the value shown now, so a roll cut short by a new target
			// carries on from where it was.
			startingValue = displayedValue;
			lerpTime = 0;
			currentValue = rollUpTarget;
			rollUpTarget = target;
		}
	}
	
    
	protected override void Update () {		
			if (currentValue != rollUpTarget)
			{
				lerpTime += System.Convert.ToDecimal(TimeManager.GetInstance().DeltaTime);
				displayedValue = LerpValue(lerpTime / lerpTargetTime, startingValue, rollUpTarget);
				// Past lerpTargetTime the ratio exceeds 1, so the value is pinned to the target.
				if (lerpTime > lerpTargetTime) {
					displayedValue =  rollUpTarget;
				}
				if (displayedValue == rollUpTarget)
				{
					currentValue = rollUpTarget;
				}
			}
	}
}
