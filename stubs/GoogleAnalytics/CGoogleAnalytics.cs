// Stand-in for the analytics plugin (not the service): each hit is printed with Debug.Log.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public class Tracker
	{
		public void TrackEvent(string category, string label, string action, int value) { Hit("event", category + "/" + label + "/" + action + "/" + value); }
		public void TrackSession(bool start) { Hit("session", start ? "start" : "end"); }
		public void TrackAppview(string description) { Hit("appview", description); }
		public void TrackScreenview(string description) { Hit("screenview", description); }
		public void TrackTiming(string category, string variable, string label, int ms) { Hit("timing", category + "/" + variable + "/" + label + "/" + ms); }
		public void SetCustomMetric(int id, int value) { Hit("metric", id + "=" + value); }
		public void SetCustomDimension(int id, string value) { Hit("dimension", id + "=" + value); }

		static void Hit(string kind, string text) { Debug.Log("Analytics " + kind + ": " + text); }
	}

	readonly Tracker mTracker = new Tracker();

	public Tracker analytics { get { return mTracker; } }
}
