/*
 * Runs a quest reward celebration as a coroutine. PlayCelebrationEffect picks an effect by
 * CelebrationType through virtual factory methods, waits while that effect still exists, then
 * clears the shared reward state and removes the alpha background. Callers set
 * CurrentRewardParentObject, CurrentRewardObjects and AlphaBackground before starting it, because
 * the factory methods read them. In this class only GetChipFlyEffect can return an effect; the
 * other factory methods return null here, which ends the coroutine after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestCelebrationFactory : MonoBehaviour
{
    public enum CelebrationType
    {
        StandardChipDoober,
        ChipFlyEffect,
        ChipWaterfallBig,
        ChipWaterfallSmall,
    }

    public GameObject CurrentRewardParentObject = null;
    public List<GameObject> CurrentRewardObjects = new List<GameObject>();

    private tk2dSprite alphaBackground = null;

    /// <summary>
    /// Game alpha background used to fade out when celebration starts
    /// </summary>
    public tk2dSprite AlphaBackground
    {

        get { return alphaBackground; }
        set
        {
            // Reparenting places the background under this factory's object; assigning null only
            // clears the field.
            alphaBackground = value;

            if (alphaBackground != null)
                alphaBackground.gameObject.transform.parent = this.gameObject.transform;
        }
    }

    public virtual bool ShouldKeepAlphaForCelebration()
    {      
        return false;
    }

    public virtual bool ShouldKeepRewardObject()
    {      
        return false;
    }

    public IEnumerator PlayCelebrationEffect(CelebrationType celebrationType, decimal amount, SubViewController view)
    {
        CelebrationEffect winEffect = null;
        switch (celebrationType)
        {
            case CelebrationType.StandardChipDoober:
                winEffect = GetStandardChipDoober(amount, view);
                break;
            case CelebrationType.ChipFlyEffect:
                winEffect = GetChipFlyEffect();
                break;
            case CelebrationType.ChipWaterfallBig:
                winEffect = GetChipWaterfallBig(amount, view);
                break;
            case CelebrationType.ChipWaterfallSmall:
                winEffect = GetChipWaterfallSmall(amount, view);
                break;
        }

        yield return new WaitForEndOfFrame();

        if (winEffect == null)
        {
            CurrentRewardParentObject = null;
            CurrentRewardObjects.Clear();
            yield break;
        }

        // Because winEffect is a Unity object, it compares equal to null once destroyed, so the
        // loop ends when the effect's GameObject has been destroyed. The check runs once per
        // frame.
        while (winEffect != null)
        {
            yield return new WaitForEndOfFrame();
        }

        CurrentRewardParentObject = null;
        CurrentRewardObjects.Clear();

        // The background goes half a second later, after the reward state has been cleared.
        if (alphaBackground != null)
            Destroy(alphaBackground.gameObject, 0.5f);
    }

    protected virtual CelebrationEffect GetChipWaterfallSmall(decimal amount, SubViewController view)
    {
        return null;
    }

    protected virtual CelebrationEffect GetChipWaterfallBig(decimal amount, SubViewController view)
    {
        return null;
    }

    protected virtual CelebrationEffect GetStandardChipDoober(decimal amount, SubViewController view)
    {
        // Needs at least one entry in CurrentRewardObjects. The decimal amount is truncated to
        // int, so an amount of 12.9 spawns and claims 12.
        EffectsManager.GetInstance().SpawnChipDoobersWithClaim(new Vector3[] {CurrentRewardObjects[0].transform.position}, (int)amount, ChipMeter.instance.AddClaim((int)amount));  

        return null;
    }

    protected virtual CelebrationEffect GetChipFlyEffect()
    {
        // Adds the fly component to CurrentRewardParentObject and runs the flyoff on that
        // component, so the flyoff belongs to that object.
        var effect = QuestRewardFlyEffect.CreateQuestRewardFlyEffect(CurrentRewardParentObject);

        if (effect != null)
            effect.StartCoroutine(effect.WaitToFlyoff(CurrentRewardObjects, alphaBackground));

        return effect;
    }
}
