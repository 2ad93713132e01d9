// Prints the game's "remotelog/..." trace lines (errors the player would send to the backend's log) to the
// console; the game's own listener (UnityTracer) prints the rest.
using System;
using System.Diagnostics;

namespace DorveRo.Host
{
    public sealed class RemoteLogListener : TraceListener
    {
        public override void Write(string message) { }

        public override void WriteLine(string message) { }

        public override void Write(string message, string category)
        {
            if (category != null && category.StartsWith("remotelog/")) Console.Error.WriteLine("[" + category + "] " + message);
        }

        public override void WriteLine(string message, string category) { Write(message, category); }
    }
}
