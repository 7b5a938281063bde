// Stand-in for the native tweet-with-image plugin (not the plugin): there is no native posting
// here, so Post answers false and the caller opens the web intent instead.
using UnityEngine;

namespace AlviZa
{
	public static class TwitterUtils
	{
		public static bool Post(string message, string url, Texture2D image) { return false; }
	}
}
