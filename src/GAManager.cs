/*
 * Forwards a named design event to GameAnalytics, with no extra data.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GAManager : MonoBehaviour
{
    public void LogDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }
}
