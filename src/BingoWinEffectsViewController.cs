/*
 * Switches every object in the FireWorks list on or off together; the bingo win sequence enables
 * them for prizes of 50 or more.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoWinEffectsViewController : MonoBehaviour
{
    public List<GameObject> FireWorks;

    public void EnableFireWorks(bool enable)
    {
        foreach (GameObject go in FireWorks)
        {
            go.SetActive(enable);
        }
    }
}
