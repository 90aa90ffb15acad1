// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGA): events are kept in memory, nothing is sent.
using System.Collections.Generic;

public static class TalkingDataGA
{
    /// <summary>What was recorded, in order: the event name and its values.</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

    public static void OnStart(string appId, string channelId)
    {
        OnEvent("TalkingDataGA.OnStart", new Dictionary<string, object> { { "appId", appId }, { "channelId", channelId } });
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        lock (Events) Events.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, parameters));
    }
}
