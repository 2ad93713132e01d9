/*
 * Flies a sprite into a target and reacts on arrival. InitParams flags the optional popsicle to
 * wait for a spin, then starts MoveToPosition. After a 0.75 s pause, the sprite moves to a point
 * offset from the target while making one full turn over 0.2 s. Arrival plays a gong, shakes the
 * target and puts a burst effect under it. The sprite then drops 165 units, spins back and fades
 * out over 1 s. CleanUp removes the burst instance.
 */
using System.Collections;
using UnityEngine;

public class LionFestivalDooberFlyScript : MonoBehaviour
{
  protected Popsicle CurrentPopsicle;
  protected GameObject MeterBurstPrefab;
  protected GameObject MeterBurstPrefabInstant;
  public Vector3 Destination = Vector3.zero;

  public void InitParams(GameObject target, Vector3 offset, GameObject meterBurstPrefab, Popsicle popsicle = null)
  {
    if (popsicle != null)
    {
      this.CurrentPopsicle = popsicle;
      this.CurrentPopsicle.waitForSpin = true;
    }
    this.MeterBurstPrefab = meterBurstPrefab;
    this.Destination = target.transform.position;
    // The 0.2 s argument is the flight time; Destination keeps the target's position at call time.
    this.StartCoroutine(this.MoveToPosition(target, this.Destination, 0.2f, meterBurstPrefab));
  }

  public virtual IEnumerator MoveToPosition(
    GameObject target,
    Vector3 newPosition,
    float time,
    GameObject meterBurstPrefab)
  {
    float elapsedTime = 0.0f;
    Vector3 startingPos = this.transform.position;
    // The landing point is 105 units right of and 25 units below the given position, at the
    // target's current z.
    newPosition = new Vector3(newPosition.x + 105f, newPosition.y - 25f, target.transform.position.z);
    yield return new WaitForSeconds(0.75f);
    float angleZ = 0.0f;
    float deltaT = 0.0f;
    // Rotation follows the same fraction as position, so the sprite makes one full turn by the
    // time it arrives.
    while (elapsedTime < time)
    {
      deltaT = elapsedTime / time;
      this.transform.position = Vector3.Lerp(startingPos, newPosition, deltaT);
      angleZ = Mathf.Lerp(0.0f, 360f, deltaT);
      this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angleZ);
      elapsedTime += Time.deltaTime;
      yield return null;
    }
    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f, 0.0f);
    this.StartCoroutine(this.GongShakeFX(target));
    // The burst is parented to the target and centered on it, so it follows the target.
    this.MeterBurstPrefabInstant = Object.Instantiate<GameObject>(meterBurstPrefab);
    this.MeterBurstPrefabInstant.transform.parent = target.transform;
    this.MeterBurstPrefabInstant.transform.localPosition = Vector3.zero;
    yield return null;
    // After one frame the sprite is snapped to the exact landing point, because the lerp loop can
    // end with the fraction below 1.
    this.transform.position = newPosition;
    this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 360f);
    this.transform.localPositionTo(1f, this.transform.localPosition + Vector3.down * 165f);
    this.StartCoroutine(this.RotateFinal(1f));
    this.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.GetComponent<tk2dSprite>(), 0.0f, 1f));
  }

  public void CleanUp()
  {
    // Does nothing when no burst prefab was given; otherwise destroys the spawned instance.
    if (!this.MeterBurstPrefab)
      return;
    Object.Destroy(this.MeterBurstPrefabInstant);
  }

  private IEnumerator RotateFinal(float time)
  {
    float angleZ = 0.0f;
    float deltaT = 0.0f;
    for (float elapsedTime = 0.0f; elapsedTime < time; elapsedTime += Time.deltaTime)
    {
      deltaT = elapsedTime / time;
      // Turns from 350 to -120 degrees over the given time, matching the 1 s fade and drop.
      angleZ = Mathf.Lerp(350f, -120f, deltaT);
      this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angleZ);
      yield return null;
    }
  }

  /// <summary>
  /// Shakes the target with six 0.05 s scale tweens that shrink toward 1: 1.06, 0.95, 1.04, 0.97,
  /// 1.02, 0.99. It then resets the scale to exactly one.
  /// </summary>
  private IEnumerator GongShakeFX(GameObject target)
  {
    for (int i = 0; i < 6; ++i)
    {
      target.transform.scaleTo(0.05f, i % 2 == 0 ? 1.06f - 0.01f * i : 0.94f + 0.01f * i);
      yield return new WaitForSeconds(0.05f);
    }
    target.transform.localScale = Vector3.one;
    yield return null;
  }
}
