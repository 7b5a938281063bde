// Stand-in for the device's local-notification plugin (not the OS service): nothing is scheduled
// on a device here; each notification it is given is printed.
using UnityEngine;

namespace AlviZa
{
	public class LocalnotifyObject
	{
		static readonly LocalnotifyObject sInstance = new LocalnotifyObject();

		public static LocalnotifyObject getInstance() { return sInstance; }

		/// <summary>time counts seconds from 1970-01-01 local time, as Utility.GetUnixTime does.</summary>
		public void sendNotification(string message, int time, int id, int interval)
		{
			var at = new System.DateTime(1970, 1, 1).AddSeconds(time).ToString("yyyy-MM-dd HH:mm:ss");
			Debug.Log("LocalPush: notification " + id + " at " + at + " (" + time + "), every " + interval + " s: " + message);
		}
	}
}
