/*
 * Static methods forward screen and event logging to one shared GoogleAnalyticsV3 instance, and
 * silently do nothing while that instance is null.
 */
using UnityEngine;

/// <summary>
/// Unity adds a GoogleAnalyticsV3 component to any GameObject this is attached to.
/// </summary>
[RequireComponent(typeof(GoogleAnalyticsV3))]
public class GoogleAnalyticsManager: MonoBehaviour 
{
	private static GoogleAnalyticsV3 sGoogleAnalyticsV3;
	
	public static void LogScreen (string title)
	{
		// Calls before the instance is set are dropped, not queued.
		if(sGoogleAnalyticsV3 == null)
			return;
			
		sGoogleAnalyticsV3.LogScreen(title);
	}
	public static void LogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		if(sGoogleAnalyticsV3 == null)
			return;
		
		sGoogleAnalyticsV3.LogEvent(eventCategory, eventAction, eventLabel, value);
	}
}
