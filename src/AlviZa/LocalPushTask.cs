using UnityEngine;

namespace AlviZa
{
	public class LocalPushTask : Task
	{

		/// <summary>
		/// Seconds added to the current Unix time, matching the comments: 3 × 86400 = 259200.
		/// </summary>
		int[] intervaltimes = { 
			259200, 	// 3日
			604800, 	// 1週間
			864000, 	// 10日
	};

		enum Phase
		{
			init,
			exit
		}

		static string[] Texts = new string[]
		{
				"localpush"
		};

		public override void OnAwake ()
		{
			base.OnAwake ();
		}

		public override void OnStart ()
		{
			base.OnStart ();
		}
		
		public override void OnDestroy ()
		{
			base.OnDestroy ();
			pdb.UnloadText (Texts);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			switch (GetPhase ()) {
		
			case (int)Phase.init:
				_Init ();
				break;
			case (int)Phase.exit:
				_Exit ();
				break;
			}
		}

		private void _Init ()
		{
			if (phaseTime == 10) {
				dlog ("loadtext");
				//ExcelTextData テキスト取得
				//"localpush"の(1-6)の文言
				pdb.LoadText (Texts, "TextPrefabs/japanese/");
				return;
			}
			if (phaseTime == 30) {
				dlog ("GetText localpush");
				// Ids 1, 2 and 3 pair with intervals 259200, 604800 and 864000; the text load at
				// phaseTime 10 comes before these reads.
				sendNotificationIntervalTime (Utility.GetText ("localpush", 1), 1, intervaltimes [0]);

				sendNotificationIntervalTime (Utility.GetText ("localpush", 3), 2, intervaltimes [1]);

				sendNotificationIntervalTime (Utility.GetText ("localpush", 5), 3, intervaltimes [2]);

				return;
			}

			if (phaseTime == 60) {
				dlog ("Phase.exit");
				SetPhase ((int)Phase.exit);
				return;
			}

		}

		private void _Exit ()
		{

			Exit (-1);
		}

		private void sendNotification (string msg, int id)
		{
			int fireTime = Utility.GetUnixTime (-1);
			LocalnotifyObject.getInstance ().sendNotification (msg, fireTime, id, 0);
		}

		private void sendNotificationIntervalTime (string msg, int id, int intervaltime)
		{
			// Fire time is now plus the interval: a current time of 1000000 with 259200 gives
			// 1259200. The interval is also passed as the last argument.
			int fireTime = Utility.GetUnixTime (-1) + intervaltime;
			LocalnotifyObject.getInstance ().sendNotification (msg, fireTime, id, intervaltime);

			dlog ("time = " + fireTime + " id = " + id + " msg = " + msg);
		}

		private static void dlog (string msg)
		{
		}
	}
}
