/*
 * Start and LateUpdate do nothing, and InitParams yields one frame and ignores all of its
 * arguments.
 */
using UnityEngine;
using System.Collections;

internal class ChinaMysteryFreeSpinsDoober : MonoBehaviour
{
  public void Start()
  {
  }

  public IEnumerator InitParams(Vector3 pos, Vector3 dest, Vector3 offset, GameObject meterBurstPrefab, string _gameName = null, Popsicle popsicle = null)
  {
    yield return null;
  }

  private void LateUpdate()
  {
  }
}
