// Stand-in for the KKSDK analytics plug-in: each call is logged and kept, in the order made.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace KKSDK
{
    public static class Analytics
    {
        /// <summary>Every call so far, as "Method name {properties}".</summary>
        public static readonly List<string> Calls = new List<string>();

        static void Keep(string call)
        {
            Calls.Add(call);
            Debug.Log("Analytics." + call);
        }

        public static void SetThinkTrackEvent(string eventName, Dictionary<string, object> properties) =>
            Keep($"SetThinkTrackEvent {eventName} {JsonConvert.SerializeObject(properties)}");
        public static void SetThinkUser(Dictionary<string, object> properties) => Keep("SetThinkUser " + JsonConvert.SerializeObject(properties));
        public static void SetThinkUserAdd(Dictionary<string, object> properties) => Keep("SetThinkUserAdd " + JsonConvert.SerializeObject(properties));
        public static void SetThinkUserOnce(Dictionary<string, object> properties) => Keep("SetThinkUserOnce " + JsonConvert.SerializeObject(properties));
    }
}
