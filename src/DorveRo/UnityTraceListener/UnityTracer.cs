/*
 * Routes Trace output by kind. Plain Write and WriteLine go to the information callback, and
 * category writes go to the category callback. TraceEvent picks the callback from the event type,
 * and its formatted overload formats the text first and then reuses the plain overload.
 */
using System;
using System.Diagnostics;

namespace DorveRo.UnityTraceListener
{
    /// <summary>
    /// Trace listener that hands System.Diagnostics.Trace output to the given callbacks:
    /// errors, warnings and information by level, and Trace.Write(message, category) by category.
    /// A callback that is not set drops its messages.
    /// </summary>
    public class UnityTracer : TraceListener
    {
        public Action<string> OnTraceError { get; set; }
        public Action<string> OnTraceWarning { get; set; }
        public Action<string> OnTraceInformation { get; set; }
        public Action<string, string> OnTraceCategory { get; set; }

        public override void Write(string message)
        {
            if (OnTraceInformation != null)
            {
                OnTraceInformation(message);
            }
        }

        /// <summary>
        /// No line break is added; WriteLine forwards to Write, so callbacks get the same text from
        /// either.
        /// </summary>
        public override void WriteLine(string message)
        {
            Write(message);
        }

        public override void Write(string message, string category)
        {
            if (OnTraceCategory != null)
            {
                // The category goes first and the message second, the reverse of this method's
                // parameters.
                OnTraceCategory(category, message);
            }
        }

        public override void WriteLine(string message, string category)
        {
            Write(message, category);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            Action<string> callback;
            switch (eventType)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    callback = OnTraceError;
                    break;
                case TraceEventType.Warning:
                    callback = OnTraceWarning;
                    break;
                // Information, Verbose and the activity events such as Start, Stop and Transfer
                // all land here.
                default:
                    callback = OnTraceInformation;
                    break;
            }

            if (callback != null)
            {
                callback(message);
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // With null args the format goes out unformatted; otherwise format "{0} spins" with
            // args {3} gives "3 spins".
            TraceEvent(eventCache, source, eventType, id, args == null ? format : string.Format(format, args));
        }
    }
}
