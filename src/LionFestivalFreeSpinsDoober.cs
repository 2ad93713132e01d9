/*
 * A MonoBehaviour whose Start and LateUpdate do nothing and whose InitParams ignores its arguments
 * and only waits one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FlatBuffers;

internal class LionFestivalFreeSpinsDoober : MonoBehaviour
{
    public void Start()
    {

    }

    public IEnumerator InitParams(Vector3 pos, Vector3 dest, Vector3 offset, GameObject meterBurstPrefab, string _gameName = null, Popsicle popsicle = null)
    {
        yield return null;
    }

    void LateUpdate()
    {

    }
}
