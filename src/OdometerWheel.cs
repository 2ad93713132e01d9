/*
 * A single digit reel that animates between decimal values by scrolling a two-digit text
 * vertically. SetupWheel places the reel at once and sets the height and speed that later moves
 * use. ChangeWheelValue is a coroutine that rolls through whole digits one at a time, wrapping
 * between 9 and 0, then settles on the target's fractional part and calls the optional callback.
 * CurrentValue is updated at each step, and the reel's local y is the only position the class
 * animates, through linear tweens that are each snapped to their exact end.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One digit reel. The text shows two stacked digits (n and n+1); the y offset from 0 to half the
/// reel height scrolls between them, so 3.5 sits at 65×0.5×0.5 = 16.25.
/// </summary>
public class OdometerWheel : MonoBehaviour
{
    #region PUBLIC VARIABLES
    public tk2dTextMesh NumberReel;

    public decimal CurrentValue;
    #endregion

    #region PRIVATE VARIABLES
    /// <summary>
    /// Defaults until SetupWheel replaces both values.
    /// </summary>
    float ReelHeight = 65f;
    float NumbersPerSecond = 1.0f;
    #endregion
    
    /// <summary>
    /// No tween runs here, so the reel jumps straight to the value. Call this before
    /// ChangeWheelValue so later moves use the intended height and speed.
    /// </summary>
    public void SetupWheel(decimal value, float reelHeight, float NumberSpeed)
    {
        CurrentValue = value;
        ReelHeight = reelHeight;
        setTextOnReel(value);
        adjustReelForValue(value);
        NumbersPerSecond = NumberSpeed;
    }

    /// <summary>
    /// goUp picks the direction regardless of which value is larger, so a higher target reached by
    /// going down wraps through 0. An equal target still invokes doneCb.
    /// </summary>
    public IEnumerator ChangeWheelValue(decimal targetValue, bool goUp, System.Action doneCb)
    {
        if (this.CurrentValue == targetValue)
        {
            if (doneCb != null)
                doneCb();
            yield break;
        }

        if (goUp)
        {
            // Same whole part, as with 3.2 to 3.7, gives zero steps and only the fractional roll.
            int fullDigitChangesAway = (int)System.Math.Truncate(targetValue) - (int)System.Math.Truncate(this.CurrentValue);
            if (fullDigitChangesAway < 0)
            {
                // Wraps past 9: from 8 to 2 is 10-8+2 = 4 steps.
                fullDigitChangesAway = 10 - (int)System.Math.Truncate(this.CurrentValue);
                fullDigitChangesAway += (int)System.Math.Truncate(targetValue);
            }
            
            for (int i = 0; i < fullDigitChangesAway; i++)
            {
                yield return StartCoroutine(coAdjustToNextWholeNumber(NumbersPerSecond, goUp));

                // Each finished step rebuilds the pair for the new whole digit with the offset
                // reset to that digit.
                this.CurrentValue = System.Math.Truncate(this.CurrentValue) + 1;
                if (this.CurrentValue >= 10)
                    this.CurrentValue = 0;


                setTextOnReel(this.CurrentValue);
                adjustReelForValue(this.CurrentValue);
            }

            yield return StartCoroutine(coAdjustReelToFractionalPart(targetValue, NumbersPerSecond, goUp));

            this.CurrentValue = targetValue;
        }
        else
        {
            // Without wrapping, 5 down to 3 gives 5 - 3 = 2 steps. When the target is higher, it
            // wraps: 2 down to 7 gives 10 - 7 + 2 = 5 steps (2, 1, 0, 9, 8, 7).
            int cur = (int)System.Math.Truncate(this.CurrentValue);
            int tar = (int)System.Math.Ceiling(targetValue);
            int fullDigitChangesAway = cur - tar;
            if (targetValue > this.CurrentValue)
            {
                fullDigitChangesAway = 10 - (int)System.Math.Ceiling(targetValue);
                fullDigitChangesAway += (int)System.Math.Truncate(this.CurrentValue);
            }

            // A current fraction means the reel must first drop to its own whole number, costing
            // one extra step.
            if (this.CurrentValue - cur > 0)
            {
                fullDigitChangesAway = fullDigitChangesAway + 1;
            }

            // Only the stored value drops to its whole part here; the reel stays where it is until
            // the loop moves it.
            this.CurrentValue = cur;

            for (int i = 0; i < fullDigitChangesAway; i++)
            {
                // At the bottom of the reel the text is swapped to the next lower pair and the
                // reel moved to the top, so it can keep rolling down.
                if (NumberReel.transform.localPosition.y == 0)
                {
                    this.CurrentValue = System.Math.Ceiling(this.CurrentValue - 1);
                    // Wraps 0 down to 9.
                    if (this.CurrentValue == -1)
                        this.CurrentValue = 9;
                    setTextOnReel(this.CurrentValue);
                    NumberReel.transform.localPosition = new Vector3(0, ReelHeight, 0);
                }
                // Each downward roll ends at y = 0, which is what the check at the top of the next
                // pass looks for.
                yield return StartCoroutine(coAdjustToNextWholeNumber(NumbersPerSecond, goUp));
            }

            // A fractional target lies in the next lower pair, so swap to it before the last roll.
            if (targetValue != System.Math.Truncate(targetValue) && NumberReel.transform.localPosition.y == 0)
            {
                this.CurrentValue = System.Math.Ceiling(this.CurrentValue - 1);
                if (this.CurrentValue == -1)
                    this.CurrentValue = 9;
                setTextOnReel(this.CurrentValue);
                NumberReel.transform.localPosition = new Vector3(0, ReelHeight, 0);
            }

            yield return StartCoroutine(coAdjustReelToFractionalPart(targetValue, NumbersPerSecond, goUp));

            this.CurrentValue = targetValue;
        }

        if (doneCb != null)
            doneCb();
    }

    void setTextOnReel(decimal value)
    {
        int truncatedValue = (int)System.Math.Truncate(value);
        int lowerVal = truncatedValue;
        int upperVal = truncatedValue + 1;

        // Wraps -1 to 9, so the pair reads "90".
        if (lowerVal == -1)
        {
            lowerVal = 9;
            upperVal = lowerVal + 1;
        }


        if (upperVal == 10)
            upperVal = 0;
        // The two digits are joined into one string, so 9 shows as "90".
        NumberReel.SetText((lowerVal.ToString() + upperVal.ToString()));
    }

    void adjustReelForValue(decimal value)
    {
        float TruncatedValue = (float)System.Math.Truncate(value);
        float fractionalPart = (float)value - TruncatedValue;
        NumberReel.transform.localPosition = new Vector3(0, (ReelHeight * fractionalPart) * .5f, 0);
    }

    /// <summary>
    /// Time is the fractional distance over NumbersPerSecond, so half a digit at 1 per second takes
    /// 0.5 seconds. A zero distance skips the tween but still sets the final position.
    /// </summary>
    IEnumerator coAdjustReelToFractionalPart(decimal value, float NumbersPerSecond, bool up)
    {
        float textUpper = (float)System.Math.Truncate(value);
        if (up == false)
        {
            textUpper = (float)System.Math.Truncate(value) + 1;
        }
        // Going down, the distance is measured from the next whole number: 2.3 gives |2.3-3| =
        // 0.7.
        float fractionalPart = Mathf.Abs((float)value - textUpper);
        float distance = ReelHeight * fractionalPart * .5f;
        float time = fractionalPart / NumbersPerSecond;
        Vector3 newPos = new Vector3(0, distance * 1, 0);
        if (up == false)
        {
            // Mirrored from half the reel height, so both directions land on the same y. For 2.3
            // going down, distance is 65 × 0.7 × 0.5 = 22.75 and y is 32.5 - 22.75 = 9.75, which
            // equals 65 × 0.3 × 0.5.
            newPos = new Vector3(0, (ReelHeight / 2) - distance, 0);
        }

        if (time > 0)
        {
            var moveTween = NumberReel.transform.localPositionTo(time, newPos);
            moveTween.easeType = GoEaseType.Linear;
            moveTween.play();
            yield return StartCoroutine(moveTween.waitForCompletion());
        }

        NumberReel.transform.localPosition = newPos;
    }

    /// <summary>
    /// Rolling up goes to the full ReelHeight and rolling down goes to 0. Time scales with the
    /// distance left, so a full 65-unit roll at 1 per second takes 1 second.
    /// </summary>
    IEnumerator coAdjustToNextWholeNumber(float NumbersPerSecond, bool up)
    {
        float targetReelHeight = ReelHeight;
        if (up == false)
        {
            targetReelHeight = 0;
        }
        float currentY = NumberReel.transform.localPosition.y;

        float dist = Mathf.Abs(targetReelHeight - currentY);
        float fractionalPart = dist / ReelHeight; 
        float time = fractionalPart / NumbersPerSecond;
        Vector3 newPos = new Vector3(0, targetReelHeight, 0);

        if (time > 0)
        {
            var moveTween = NumberReel.transform.localPositionTo(time, newPos);
            moveTween.easeType = GoEaseType.Linear;
            moveTween.play();
            yield return StartCoroutine(moveTween.waitForCompletion());
        }

        // Setting the exact end after the tween keeps y at exactly 0 or ReelHeight, which the
        // equality checks in ChangeWheelValue depend on.
        NumberReel.transform.localPosition = newPos;
    }
}
