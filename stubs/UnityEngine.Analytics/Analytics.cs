// Stand-in for Unity Analytics (no analytics service here): CustomEvent prints the event and its
// values, e.g. `Analytics event setSfxVolumeMultiplier: sfxVolumeMultiplier=73`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string values = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Console.WriteLine("Analytics event " + customEventName + ": " + values);
            return AnalyticsResult.Ok;
        }
    }
}
