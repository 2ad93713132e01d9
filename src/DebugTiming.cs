/*
 * Shared stopwatch for timing logs. PrintTime logs its elapsed milliseconds with a tag, and the
 * value reads 0 until something starts the stopwatch.
 */
using System.Diagnostics;

public class DebugTiming
{
    public static Stopwatch stopwatch = new Stopwatch();

    public static void PrintTime(string tag)
    {
        UnityEngine.Debug.Log(string.Format("TIME: {0}, {1}", stopwatch.ElapsedMilliseconds, tag));
    }
}
