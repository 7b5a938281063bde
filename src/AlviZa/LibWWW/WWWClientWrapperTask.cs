/*
 * Base task for one HTTP request through WWWClient. SessionStart builds the client and wires its
 * done and fail callbacks to FinishedDelegate and its dispose callback to FinishedDelegateDispose.
 * SessionRequest then sends it, so the two must be called in that order. Both first check
 * connectivity and, when offline, set ERROR_OFFLINE and return. errorCode is shared state where
 * zero means no error.
 */
using UnityEngine;
using System.Collections;
using AlviZa;

namespace AlviZa.LibWWW
{
	public class WWWClientWrapperTask : Task
	{
		/// <summary>
		/// Error codes stored in errorCode; 0 is reserved for success, which CheckErrorCode relies
		/// on.
		/// </summary>
		public static readonly int ERROR_OFFLINE = 0x00000001;//インターネット接続がない
		public static readonly int ERROR_MAINTENANCE = 0x00000002;//メンテ中
		public static readonly int ERROR_OTHER = 0x00000003;//その他
		public static readonly int ERROR_VERSIONUP = 0x00000004;//バージョンアップが必要
		public static readonly int ERROR_TIMEOUT = 0x00000005;//タイムアウトエラー
		protected string parser = "OnComplete"; //コールバックで処理をするときサーバーから取得したものをパースする
		protected string callback = "OnCompleteConnect";
		protected string callbackfounc;

		public string errorMessage = "";
		public int errorCode = 0;
		public BaseResult result;

		public WWWClient fWWWClient;

		public WWWClientWrapperTask ()
		{
		}

		public override void OnAwake ()
		{
			base.OnAwake ();
		}

		public virtual void SessionStart (string url)
		{
			if (!CheckConnect())
				return;
			fWWWClient = new WWWClient (this, url);
			fWWWClient.OnDone = new WWWClient.FinishedDelegate (FinishedDelegate);
			fWWWClient.OnFail = new WWWClient.FinishedDelegate (FinishedDelegate);
			fWWWClient.OnDisposed = new WWWClient.DisposedDelegate (FinishedDelegateDispose);
		}

		public virtual void SessionRequest ()
		{
			if (!CheckConnect())
				return;
			fWWWClient.Request ();
		}

		/// <summary>
		/// True for any nonzero errorCode, whichever stage set it.
		/// </summary>
		public bool CheckErrorCode(){
			if (errorCode == 0) {
				return false;
			}
			return true;
		}

		private bool CheckConnect() {
			if (!Utility.IsInternetConnecting ()) {
				errorCode = ERROR_OFFLINE;
				this.SendMessage(callbackfounc, "");
				return false;
			}
			return true;
		}

		protected bool CheckError (WWW www)
		{
			//既にエラー発生済みの場合は何もしない
			if (errorCode != 0) {
				return true;
			}
			if (!string.IsNullOrEmpty (www.error)) {
				dlog ("www.error " + www.error);
				errorCode = ERROR_OTHER;
				errorMessage = www.error;
			} else {
				// エラーなし
				return false;
			}
			return true;
		}

		virtual protected void FinishedDelegate (WWW www)
		{
			_IndicatorOff ();
			//エラーの時はエラーフラグを立てる
			if (CheckError (www)) {
				dlog ("WWW Error: " + www.error);
			} else {
				dlog ("WWW Ok!: " + www.text);
			}

		}

		virtual protected void FinishedDelegateDispose ()
		{
			_IndicatorOff ();
			dlog ("WWW dispose timeout!: ");
			// Timeout overwrites errorCode with ERROR_TIMEOUT even if an earlier code was set.
			errorCode = ERROR_TIMEOUT;
		}

		virtual protected void _IndicatorOff ()
		{
		}

		IEnumerator WaitForRequest (WWW www)
		{
			yield return www;

			// check for errors
			if (www.error == null) {
				dlog ("WWW Ok!: " + www.text);
				this.SendMessage(callbackfounc, www.text);
			} else {
				dlog ("WWW Error: " + www.error);
			}
		}

		private void dlog (string msg)
		{
			Debug.Log ("WWWClientWrapper : " + msg);
		}
	}
}
