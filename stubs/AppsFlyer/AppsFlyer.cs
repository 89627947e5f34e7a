// Stand-in for the AppsFlyer attribution SDK: nothing is sent anywhere. init keeps the key and the
// callback object's name; each tracked event is kept in order with its values.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static string DevKey { get; private set; }
    public static string CallbackObjectName { get; private set; }
    /// <summary>Every event tracked so far: its name and its values.</summary>
    public static IReadOnlyList<KeyValuePair<string, Dictionary<string, string>>> Events { get { return events; } }

    public static void init(string devKey, string callbackObjectName)
    {
        DevKey = devKey;
        CallbackObjectName = callbackObjectName;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
    }
}

/// <summary>Names of the SDK's standard events and event values.</summary>
public static class AFInAppEvents
{
    public const string PURCHASE = "purchase";
    public const string REVENUE = "revenue";
    public const string CONTENT_TYPE = "content_type";
    public const string CONTENT_ID = "content_id";
    public const string CURRENCY = "currency";
}

/// <summary>The object that receives the SDK's callbacks; the stand-in sends none.</summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour { }
