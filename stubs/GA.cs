// Stand-in for the GameAnalytics service (an analytics server, not rebuilt): a design event is only
// printed.
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName) { Debug.Log("Analytics event: " + eventName); }
        }
    }
}
