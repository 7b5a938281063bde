/*
 * Builds share links for a Facebook feed dialog, a LINE message and a Twitter intent, and opens
 * each with Application.OpenURL; these static methods keep no state between calls. TextureTweet is
 * a Task that captures the whole screen at the end of a frame and hands it to TwitterUtils.Post.
 * When that post returns false, it opens a tweet intent with the same text instead.
 * OnFeedTwitterCapture adds a TextureTweet to the given task and starts the capture at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace AlviZa
{
	public class SNSPanel
	{
		private const string FACEBOOK_APP_ID = "";

		public SNSPanel ()
		{

		}

		public static
		void
    OnFeedFacebook (
			string i_caption,
			string redirect_url,
			string link_url,
				string i_name)
		{
			string url = "https://www.facebook.com/dialog/feed?app_id=";

			/* touch */
			url += ("&display=touch");

			// The caption and the link are joined with a space and escaped as one value, so the
			// link also appears inside the caption text.
			url += ("&caption=" + WWW.EscapeURL ((i_caption) + " " + (link_url)));
			url += ("&link=" + WWW.EscapeURL (link_url));
			url += ("&redirect_uri=" + WWW.EscapeURL (redirect_url));
			url += ("&name=" + WWW.EscapeURL (i_name));
			Application.OpenURL (url);
		}

		public static
		void
    OnFeedLINE (
			string message,
			string image_url,
                    string game_site_url)
        {
            // Newlines are removed from the message before the site URL is appended, and the whole
            // text is escaped as a single path segment.
            string url = "http://line.naver.jp/R/msg/text/"
							+ WWW.EscapeURL((message).Replace("\n", "") + " " + game_site_url);

			Application.OpenURL (url); 

			_DLog("url " + url);
		}

		public static
		void OnFeedTwitter (string message,
									string image_url,
									string game_site_url,
									string tag = "サンプルちゃんねる",
									string tag2 = "トミック")
		{
			// The tags are appended with a "#" in front of each and escaped together with the
			// text; for example, message "Hi", site "u" and tags "a","b" give "Hi u #a #b" before
			// escaping.
			string url = "https://twitter.com/intent/tweet?text=" + UnityEngine.WWW.EscapeURL(message
				                          + " " + game_site_url
				                          + " #" + tag + " #" + tag2 );
						
			UnityEngine.Application.OpenURL(url);
		}

		public class TextureTweet:Task
		{

			public string
			  fmessage;

			public string
			  fgame_site_url;


			public string
			  ftag;

			public
			void
			  OnCaptureAndTweet (string message, string game_site_url, string tag)
			{
				fmessage = message;

				fgame_site_url = game_site_url;

				ftag = tag;

				// The coroutine is started by name, so this string must match the method name
				// CaptureAndTweet.
				StartCoroutine ("CaptureAndTweet");
			}

			private
			System.Collections.IEnumerator
			  CaptureAndTweet ()
			{
				// ReadPixels reads the frame that has been rendered, so the capture waits until
				// rendering for this frame has finished.
				yield return new WaitForEndOfFrame ();

				Texture2D
				  texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				// Apply uploads the pixels just read into the texture before it is posted.
				texture.Apply ();

				string message_ = fmessage
				                                  					+ " " + fgame_site_url
				                                  					+ " #" + ftag;

				bool
				  ret = TwitterUtils.Post (message_, "", texture);
				if (!ret) {
					string
					  url = "https://twitter.com/intent/tweet?text=" + message_;
					Application.OpenURL (url);
				}

				dlog ("" + message_);

				// The texture is destroyed after the post or fallback so that each capture frees
				// its screen-sized buffer.
				UnityEngine.Object.Destroy (texture);
			}
	
			private static
			void
			  dlog (string msg)
			{
				Debug.Log ("TextureTweet:  " + msg);
			}
		}

		public static void OnFeedTwitterCapture( Task task,
													string message,
													string image_url,
													string game_site_url,
													string tag = "未定")
		{
			// The "as" cast yields null if the added task is not a TextureTweet, and the next line
			// needs a non-null result.
			var textureTweet = task.PAddTask(typeof(TextureTweet), "texturetweet", true) as TextureTweet;

			textureTweet.OnCaptureAndTweet(message, game_site_url, tag);
		}

		private static
		void 
		  _DLog (string msg)
		{
			Debug.Log ("SNSPanel:  " + msg);
		}
	
	}
}
