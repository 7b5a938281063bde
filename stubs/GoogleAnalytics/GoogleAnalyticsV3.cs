// Stand-in for the analytics plugin's v3 component (not the service): each hit is printed.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
	public void LogEvent(string category, string action, string label, long value) { Debug.Log("Analytics event: " + category + "/" + action + "/" + label + "/" + value); }
}
