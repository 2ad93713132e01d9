/*
 * Shows a number that counts up smoothly toward a target on a tk2d text mesh. `Update` moves
 * `displayedValue` from `currentValue` to `rollUpTarget` over `lerpTargetTime` seconds of unscaled
 * time. Lowering the target jumps straight to it instead of counting down. Pending amounts can be
 * registered as numbered claims and later redeemed, one at a time or all together; redeeming
 * restarts the roll from the value now shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollUpTextField : MonoBehaviour {
    protected decimal _currentValue = 0;
    public decimal currentValue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;         
        }
    }

    protected decimal _displayedValue = 0;

    public decimal displayedValue
    {
        get
        {
            return _displayedValue;
        }
        set
        {
            // Stored floored, so the text always shows whole numbers, with a "%" suffix when
            // percentage mode is on.
            _displayedValue = System.Math.Floor(value);

            // Text is only written when the object is active and a mesh was found.
            if (gameObject.activeSelf && textmesh != null)
            {
				if (isPercentage)
				{
	                tk2dTextMeshUtils.SetText(textmesh, Util.formatNumber(_displayedValue)+"%");
				}
				else
				{
	                tk2dTextMeshUtils.SetText(textmesh, Util.formatNumber(_displayedValue));
				}
            }
        }
    }    

    protected decimal rollUpTarget = 0;
    protected int accumulatingClaimId = 0;

    protected tk2dTextMesh textmesh;
    
    /// <summary>
    /// Pending claim amounts keyed by claim id; ids start at 1 and increase by one per claim.
    /// </summary>
    protected Dictionary<int,long> potentials = new Dictionary<int,long>();
	
	protected decimal lerpTime = 0;//Time since we started the lerp->goto
	protected decimal lerpTargetTime = 1.8M; //Time we wish the entire lerp->goto transition to take
	public bool Paused = false;
	
	protected bool isPercentage = false;
	
    

    private void Awake()
    {
		if (gameObject.activeSelf)
		{
			// The mesh is fetched only if the object is active at `Awake`; otherwise
			// `displayedValue` changes never reach the screen.
			textmesh = gameObject.GetComponent<tk2dTextMesh>();
		}
	}

    //If we are rolling, Set our current to our starting point.
    public virtual void SetRollUpTarget(decimal target, bool jumpToValueIfZero = false) {
        ClearAllClaims();
        if (jumpToValueIfZero && currentValue == 0) {
            ForceJumpToValue(target);
        } else if (rollUpTarget != target) {
            // Lowering the target skips the animation. Setting `lerpTime` to the full duration
            // makes `GetCompletionRatio` return 1.
            if (rollUpTarget > target)
            {
                ForceJumpToValue(target);
                lerpTime = lerpTargetTime;
            }
            else
            {
                // New Rollup
                lerpTime = 0;
                // The new roll starts from the old target, not from the value currently shown.
                currentValue = rollUpTarget;
                rollUpTarget = target;
            }
        }
    }
    
    public void UpdateRollUpTarget(decimal target) {
        if (rollUpTarget > target) {
            ForceJumpToValue(target);
            lerpTime = lerpTargetTime;
        } else {
            rollUpTarget = target;
        }
    }
    
    protected virtual void Update () {
        if (currentValue != rollUpTarget && !Paused)
        {
			lerpTime += System.Convert.ToDecimal(UnityEngine.Time.unscaledDeltaTime);
        	// The result is linear in elapsed time and capped at the target. For example, from 100
        	// to 280 after 0.9 of 1.8 s gives 190. Once the ratio reaches 1 the cap makes the
        	// shown value equal the target and the roll ends.
        	displayedValue = System.Math.Min(rollUpTarget,currentValue+(rollUpTarget-currentValue) * (lerpTime/lerpTargetTime));
            if (displayedValue == rollUpTarget)
            {
                currentValue = rollUpTarget;
            }
        }
    }

    protected void ClearAllClaims()
    {
        potentials.Clear();
    }

    public decimal GetRollupTarget()
    {
        return rollUpTarget;
    }

    public decimal GetLerpTargetTime()
    {
        return lerpTargetTime;
    }

    public void SetLerpTargetTime(decimal targetTime)
    {
        lerpTargetTime = targetTime;
    }
    
    public decimal GetCompletionRatio()
    {
        return lerpTime / lerpTargetTime;
    }

    public int AddClaim(int Value)
    {
        accumulatingClaimId++;
        // Throws if the id is already present in the dictionary.
        potentials.Add(accumulatingClaimId, Value);
        return accumulatingClaimId;
    }

    public int AddClaim(long Value)
    {
        accumulatingClaimId++;
        potentials.Add(accumulatingClaimId, Value);
        return accumulatingClaimId;
    }

    public void ForceJumpToValue(decimal value)
    {
        currentValue = value;
        rollUpTarget = value;
        displayedValue = value;
    }
    public void RedeemRollup(int claimId)
    {
        // A positive id redeems that single claim. Zero or a negative id redeems every pending
        // claim at once.
        if (claimId > 0)
        {
            if (potentials.ContainsKey(claimId))
            {
				// Restarting from the value shown keeps the count from jumping back when more is
				// added mid-roll.
				currentValue = displayedValue;
                //Now add that potential.
                rollUpTarget = rollUpTarget + potentials[claimId];
                //We are done with this potential, remove it.
                potentials.Remove(claimId);
                lerpTime = 0;
            }
            else
            {
                PSLog.LogWarning("Claimed a invalid id: " + claimId);
            }
        }
        else
        {
            //Total the claim amount from all the potentials.
            decimal totalClaimedAmount = 0;
            foreach (KeyValuePair<int, long> potential in potentials)
            {
                totalClaimedAmount += potential.Value;
            }

            rollUpTarget += totalClaimedAmount;
            currentValue = displayedValue;
            lerpTime = 0;
            ClearAllClaims();
        }

    }
    
    public void CutOff(){
    	displayedValue = rollUpTarget;
    	currentValue = rollUpTarget;
    }
    
    public void setIsPercentage(bool setPercentage){
    	isPercentage = setPercentage;
    }
}
