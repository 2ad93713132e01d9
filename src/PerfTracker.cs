/*
 * Lazily created singleton that writes timing lines to the Unity console. Each line carries a
 * phase, category, activity and the seconds elapsed since the tracker was created. Track splits a
 * "Category/Activity" string and silently drops input that doesn't match. The first access to
 * Instance starts the stopwatch and logs a start marker.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;

class PerfTracker
{
    const string StartIdentifier = "<color=lightblue>PROFILE START</color>";
    const string LogTemplate = "<color=lightblue>PROFILE[{0}][{1}][{2}][{3}]</color>";
    static PerfTracker instance;
    Stopwatch clock;

    public PerfTracker()
    {
        clock = new Stopwatch();
        clock.Start();
    }

    /// <summary>
    /// Accepts exactly two word-character runs around one slash. "Load/Assets" gives category Load
    /// and activity Assets, while "Load" or "Load/Big Assets" is ignored.
    /// </summary>
    static readonly Regex categoryAndActivityParser = new Regex(@"^(\w+)/(\w+)$", RegexOptions.IgnoreCase);
    static readonly System.Object syncRoot = new System.Object();
    public static PerfTracker Instance
    {
        get
        {
            // Checking again inside the lock stops a thread that waited on the lock from creating
            // a second tracker and a second start marker.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new PerfTracker();
                        Debug.Log(StartIdentifier);
                    }
                }
            }

            return instance;
        }
    }

    public void Track(string phase, string categoryAndActivity)
    {
        Match match = categoryAndActivityParser.Match(categoryAndActivity);
        if (match.Success)
        {
            // The phase is upper-cased: Track("begin", "Load/Assets") at 1.5 seconds logs
            // PROFILE[BEGIN][Load][Assets][1.5].
            this.Log(phase.ToUpperInvariant(), match.Groups[1].Value, match.Groups[2].Value);
        }
    }

    void Log(string phase, string category, string activity)
    {
        Debug.Log(String.Format(LogTemplate, phase, category, activity, clock.Elapsed.TotalSeconds));
    }
}
