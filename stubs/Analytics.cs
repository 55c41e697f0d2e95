// Stand-in for Unity Analytics (UnityEngine.Analytics): each custom event is recorded in Analytics.events (name and
// a copy of its data, as sent at that moment) and printed; the record is cleared on UnityEngine.Host.OnReset.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

		static Analytics()
		{
			Host.OnReset += events.Clear;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Dictionary<string, object> data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			events.Add((customEventName, data));
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
