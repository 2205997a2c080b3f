// Stand-in for the Google Analytics v3 plugin: LogEvent writes the event to the log.
using UnityEngine;

public class EventHitBuilder
{
	public string category, action, label;
	public long value;

	public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(EventHitBuilder builder)
	{
		// Unlike the plugin, nothing is sent to Google Analytics.
		Debug.Log("Analytics event: category=" + builder.category + " action=" + builder.action + " label=" + builder.label + " value=" + builder.value);
	}
}
