/*
 * Plays the reward celebration for an adventure. StartCelebrationEffect runs PlayCelebrationEffect
 * as a coroutine on this object, and that coroutine picks a chip or ticket doober builder by type.
 * Both builders start their effects through EffectsManager and return null, so the coroutine waits
 * one frame, clears CurrentRewardParentObject and CurrentRewardObjects, and ends. Subclasses can
 * override the builders and the two Should hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdventureCelebration : MonoBehaviour
{
    public GameObject CurrentRewardParentObject;
    public List<GameObject> CurrentRewardObjects = new List<GameObject>();
    private tk2dSprite alphaBackground;
    public tk2dSprite AlphaBackground
    {
        get
        {
            return alphaBackground;
        }
        set
        {
            // Reparenting under this object makes the background follow its transform and be
            // destroyed along with it.
            alphaBackground = value;
            if (alphaBackground != null)
            {
                alphaBackground.gameObject.transform.parent = gameObject.transform;
            }
        }
    }

    /// <summary>
    /// The base returns false; subclasses may override it, as with ShouldKeepRewardObject below.
    /// </summary>
    public virtual bool ShouldKeepAlphaForCelebration()
    {
        return false;
    }

    public virtual bool ShouldKeepRewardObject()
    {
        return false;
    }

    public void StartCelebrationEffect(AdventureCelebrationType celebrationType, decimal amount, Vector3 spawnPosition)
    {
        StartCoroutine(PlayCelebrationEffect(celebrationType, amount, spawnPosition));
    }

    public IEnumerator PlayCelebrationEffect(AdventureCelebrationType celebrationType, decimal amount, Vector3 spawnPosition)
    {
        CelebrationEffect winEffect = null;

        // Any other celebration type leaves winEffect null and takes the early exit below.
        switch (celebrationType)
        {
            case AdventureCelebrationType.StandardChipDoober:
                winEffect = GetStandardChipDoober(amount, spawnPosition);
                break;
            case AdventureCelebrationType.StandardTicketDoober:
                winEffect = GetStandardTicketDoober(amount, spawnPosition);
                break;
        }

        yield return new WaitForEndOfFrame();

        // This early exit clears the reward references but does not destroy alphaBackground.
        if (winEffect == null)
        {
            CurrentRewardParentObject = null;
            CurrentRewardObjects.Clear();
            yield break;
        }

        while (winEffect != null)
        {
            yield return new WaitForEndOfFrame();
        }

        CurrentRewardParentObject = null;
        CurrentRewardObjects.Clear();

        if (alphaBackground != null)
        {
            // The background is removed half a second later rather than at once.
            UnityEngine.Object.Destroy(alphaBackground.gameObject, .5f);
        }
    }

    protected virtual CelebrationEffect GetStandardChipDoober(decimal amount, Vector3 spawnPosition)
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, .5f, 0.0f, false);
        // The award is already in the balance that the chip meter takes at each spin (a spin may
        // start before the award is collected), so the doobers claim nothing (int.MinValue) and
        // roll the meter up to the balance as they land; the amount is cast to int.
        EffectsManager.GetInstance().SpawnChipDoobersWithClaim(new Vector3[]
        {
            spawnPosition,
        }, (int)amount, int.MinValue);
        return null;
    }

    protected virtual CelebrationEffect GetStandardTicketDoober(decimal amount, Vector3 spawnPosition)
    {
        // AddClaim registers the amount with the token meter before the chips are created, and its
        // result is handed to them. The decimal-to-int cast drops the fraction, so 12.9 becomes
        // 12, and throws OverflowException for amounts outside the int range.
        EffectsManager.GetInstance().CreateTokenChipsWithClaim(spawnPosition, TokenMeter.instance.AddClaim((int)amount), (long)amount, 24);
        return null;
    }
}
