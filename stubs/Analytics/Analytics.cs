// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events are recorded and written to the console.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		// Every event since the last StandIn.Reset, oldest first.
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		static Analytics()
		{
			StandIn.OnReset += () => Events.Clear();
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Debug.Log("[Analytics] " + customEventName + " " + JsonSerializer.Serialize(eventData));
		}
	}
}
