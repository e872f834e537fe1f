// Stand-in of the GameAnalytics SDK (an analytics service that is not rebuilt here): design events go to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName) => Debug.Log("Design event: " + eventName);
    }
}
