/*
 * Static wrappers over the KKSDK Analytics calls. Most build a one-entry dictionary from their
 * arguments and forward it, either as a tracked event or as a user-property set, add or set-once
 * call. TrackEvent passes its dictionary through as given.
 */
using System.Collections.Generic;
using UnityEngine;
using KKSDK;

public static class TGAEvent
{
    /// <summary>
    /// events may be omitted and is then forwarded as null.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, object> events = null)
    {
        Analytics.SetThinkTrackEvent(eventName, events);
    }

    /// <summary>
    /// 用户新手引导跟踪
    /// </summary>
    /// <param name="step">步骤1,2,3</param>
    public static void TrackGuide(int step)
    {
        // The step number is the only property of the guide_finish event.
        var properties = new Dictionary<string, object>() {
            {"step",step }
        };
        Analytics.SetThinkTrackEvent("guide_finish", properties);
    }

    public static void TrackUserCumulativeProperty(string propertyName, int cumulativeNum)
    {
        var properties = new Dictionary<string, dynamic>(){
            { propertyName, cumulativeNum }
        };
        // Sent through SetThinkUserAdd, whereas the TrackUserUpdateProperty overloads use
        // SetThinkUser.
        Analytics.SetThinkUserAdd(properties);
    }

    public static void TrackUserUpdateProperty(string propertyName, int latestNum)
    {
        var properties = new Dictionary<string, dynamic>(){
            { propertyName, latestNum }
        };
        Analytics.SetThinkUser(properties);
    }

    public static void TrackUserUpdateProperty(string propertyName, string latestValue)
    {
        var properties = new Dictionary<string, dynamic>(){
            { propertyName, latestValue }
        };
        Analytics.SetThinkUser(properties);
    }

    /// <summary>
    /// eventName becomes the property key and eventProperty its value.
    /// </summary>
    public static void TrackUserOnceProperty(string eventName, string eventProperty)
    {
        var properties = new Dictionary<string, dynamic>(){
            { eventName, eventProperty }
        };
        Analytics.SetThinkUserOnce(properties);
    }
}
