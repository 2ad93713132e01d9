/*
 * Logs ITrackingEvent objects, either alone or with caller-supplied parameter dictionaries; the
 * JSON dictionary is optional and defaults to null.
 */
using System.Collections.Generic;

namespace DorveRo.Analytics
{
    public interface IUniversalAnalyticsManager
    {
        void LogEvent(ITrackingEvent tEvent);
        void LogEventWithParameters(ITrackingEvent tEvent, Dictionary<string, string> parameters, Dictionary<string, string> jsonParameters = null);
    }
}
