// Stand-in for Unity Analytics (UnityEngine.Analytics): logs each event and keeps their names for tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        private static readonly List<string> Sent = new List<string>();

        /// <summary>
        /// Names of the custom events sent so far in this process, oldest first (for tests).
        /// </summary>
        public static IReadOnlyList<string> SentEvents
        {
            get { return Sent; }
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("[Analytics stand-in] user id " + userId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty
                : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log("[Analytics stand-in] event " + customEventName + data);
            Sent.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
