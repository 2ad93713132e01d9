/*
 * Static holder whose public ForceCrash method has an empty body, so calling it does nothing.
 */
using UnityEngine;

public static class Crash
{
    static void InfiniteLoop(int i)
    {
        InfiniteLoop(i++);
    }

    public static void ForceCrash()
    {
    }
}
