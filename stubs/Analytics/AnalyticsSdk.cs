// Stand-in for the platform analytics SDK that SdkManager reports to: it records each event instead of sending it.
using System.Collections.Generic;

namespace Analytics
{
    public static class AnalyticsSdk
    {
        /// <summary>Every reported event, in order, as "name" or "name:value".</summary>
        public static readonly List<string> reported = new List<string>();

        public static void OnEvent(string eventName, string value)
        {
            reported.Add(value == null ? eventName : eventName + ":" + value);
        }
    }
}
