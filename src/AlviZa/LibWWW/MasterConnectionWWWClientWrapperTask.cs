/*
 * Fetches a settings JSON from a URL and reports back through finishFunc. POST opens and sends the
 * session. FinishedDelegate runs on done or fail and, when no error is found, parses the body with
 * LitJson into MasterListResult. FinishedDelegateDispose handles timeout. finishFunc is called on
 * each of these outcomes, so callers check errorCode or read result inside it.
 */
using UnityEngine;
using AlviZa.LibWWW;

namespace AlviZa.LibWWW
{
	public class MasterConnectionWWWClientWrapperTask : WWWClientWrapperTask
	{
		public MasterListResult result;

		public delegate void FinishFunc (MasterConnectionWWWClientWrapperTask task);//終了時のコールバック用
		public FinishFunc finishFunc = null;


		public MasterConnectionWWWClientWrapperTask ()
		{
		}

		public virtual void POST (string url)
		{
			SessionStart (url);
			SessionRequest ();
			// When offline, SessionStart and SessionRequest return before any client exists, so no
			// delegate will fire; this call is the only notification the caller gets.
			if (errorCode == ERROR_OFFLINE && finishFunc != null) {
				finishFunc (this);
			}
		}

		override protected void FinishedDelegate (WWW www)
		{
			base.FinishedDelegate (www);
			//エラーの時はエラーフラグを立てる
			if (CheckError (www)) {
				dlog ("WWW Error: " + www.error);
				if (finishFunc != null) {
					finishFunc (this);
				}
			} else {
				dlog ("WWW Ok!: " + www.text);
				// JSON keys map onto MasterListResult's public fields by name; a key with no
				// matching field is not copied into result.
				result = LitJson.JsonMapper.ToObject<MasterConnectionWWWClientWrapperTask.MasterListResult> (www.text);
				dlog (result.ToString ());
				if (finishFunc != null) {
					finishFunc (this);
				}
			}
		}

		//タイムアウトもエラーとして終了を知らせる
		override protected void FinishedDelegateDispose ()
		{
			base.FinishedDelegateDispose ();
			if (finishFunc != null) {
				finishFunc (this);
			}
		}

		private static void dlog (string msg)
		{
		}

		public class MasterListResult : BaseResult
		{
			public int originalt;
			public int adinter_time1;
			public int adinter_time2;
			public int adinter_step1;
			public int adinter_step2;

			public override string ToString ()
			{
				string resut = base.ToString () + "\n";
				resut += "originalt : " + originalt;
				resut += "adinter_time1 : " + adinter_time1;
				resut += "adinter_time2 : " + adinter_time2;
				resut += "adinter_step1 : " + adinter_step1;
				resut += "adinter_step2 : " + adinter_step2;
				return resut;
			}
		}
	}
}
