// Plain stand-in for the GameAnalytics SDK: prints progression events and reaches no server.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
        {
            Debug.Log("GameAnalytics: " + status + " " + progression01);
        }
    }
}
