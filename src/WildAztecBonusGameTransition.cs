using System.Collections;
using UnityEngine;

/// <summary>
/// Holds pertinent methods for playing <c>WildAztecBonusGame</c> entry and exit transitions
/// </summary>
public class WildAztecBonusGameTransition : BonusGameTransition
{
    public GameObject Shroud;

    /// <summary>
    /// Called through: <c>Base_BonusGameTransition.Awake</c>,
    /// called for initialization
    /// </summary>
    protected override void Awake()
    {
        // Any initialization goes here:
        this.Shroud = this.transform.Find("Shroud").gameObject;
    }
    /// <summary>
    /// Called through: <c>Base_BonusGameTransition.coShowTransition</c>,
    /// </summary>
    protected override IEnumerator PrepareToLoad()
    {
        // Loading waits for the shroud to finish fading in, so the bonus game loads behind a fully
        // opaque cover.
        yield return StartCoroutine(coShowTransition());
    }
    /// <summary>
    /// Called through: <c>Base_BonusGameTransition.coShowTransition</c>
    /// </summary>
    protected override void UpdateShareStatus()
    {
    }

    /// <summary>
    /// Start the transition
    /// </summary>
    /// <returns></returns>
    public override IEnumerator coShowTransition()
    {
        // Shroud is found by name in Awake, so the prefab must have a child called "Shroud" with a
        // tk2dSprite.
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.Shroud.GetComponent<tk2dSprite>(), 1f, 1f)); // change alpha to 1 over 1 second
    }

    /// <summary>
    /// Called as soon as we are done loading the bonus game asset bundles so we can do some processing without the player seeing.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator coHideTransition()
    {
        // Finished loading bundle, so hide the transition (because we can)...
        yield return null;
        // The wait of one frame lets callers resume first; destroying the parent removes the whole
        // transition hierarchy, so nothing on it can be used afterwards.
        Destroy(this.transform.parent.gameObject); // destroy the entire thing.
    }

    public override IEnumerator coEndTransition()
    {
        // Fade out fully before the base end logic runs, so the reveal finishes before cleanup.
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.Shroud.GetComponent<tk2dSprite>(), 0f, 1f)); // change alpha to 0 over 1 second

        yield return StartCoroutine(Base_BonusGameTransition_coEndTransition());
    }
}
