/*
 * Bonus transition that fades its "Shroud" sprite in to full alpha over 1 s when showing or
 * preparing to load, and fades it back out before running the base end step. Hiding destroys the
 * transition's parent object after one frame.
 */
using System.Collections;
using UnityEngine;

public class LionFestivalBonusGameTransition : BonusGameTransition
{
  public GameObject Shroud;

  /// <summary>
  /// Replaces the base Awake and only looks up the Shroud child.
  /// </summary>
  protected override void Awake() => this.Shroud = this.transform.Find("Shroud").gameObject;

  protected override IEnumerator PrepareToLoad()
  {
    yield return this.StartCoroutine(this.coShowTransition());
  }

  /// <summary>
  /// Does nothing here, replacing the base share-status update.
  /// </summary>
  protected override void UpdateShareStatus()
  {
  }

  public override IEnumerator coShowTransition()
  {
    yield return this.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.Shroud.GetComponent<tk2dSprite>(), 1f, 1f));
  }

  public override IEnumerator coHideTransition()
  {
    yield return null;
    Object.Destroy(this.transform.parent.gameObject);
  }

  public override IEnumerator coEndTransition()
  {
    yield return this.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.Shroud.GetComponent<tk2dSprite>(), 0.0f, 1f));
    yield return this.StartCoroutine(this.Base_BonusGameTransition_coEndTransition());
  }
}
