// Stand-in for the analytics SDK: it prints each event it would send.
using UnityEngine;

public static class CustomAnalytics
{
    public static void logDesignEvent(string eventName) => Debug.Log("Analytics: " + eventName);
}
