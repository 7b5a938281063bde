/*
 * Fetches ad timing settings and exits. OnStart enters the fetch phase. At its first tick,
 * _GetMaster adds a MasterConnectionWWWClientWrapperTask child, sets OnCompleteGetMaster as the
 * child's callback and posts. The callback copies counts and times into AdfurikunManagerCountTimer
 * for each ad kind and switches to PHASE_EXIT, where the next update calls Exit. The parent
 * BootAdfurikunTask reads AdBootIntervalTime after that.
 */
using UnityEngine;

using SceneGame.Common;
using AD_KIND = Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID;

///マスター取得

namespace SceneGame
{
		public class LoadAdfurikunWWWTask : AlviZa.Task
		{
				const int PHASE_INIT_MASTER_GET = 0;
				const int PHASE_INIT_MASTER_GETERROR = 1;
				private const int PHASE_EXIT = 2;
		
				private AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask		con;

				/// <summary>
				/// Defaults of 1 remain after a failed fetch, because only the success path of
				/// OnCompleteGetMaster overwrites them.
				/// </summary>
				int f_adboot_inter_time = 1;		// 広告待機時間
				int f_adboot_step = 1;		// ブート成功までの回数

				public int	AdBootIntervalTime{
						get {return f_adboot_inter_time;}
				}

				public int AdBootStep{
						get {return f_adboot_step;}
				}


				public LoadAdfurikunWWWTask ()
				{
				}

				public override void OnAwake ()
				{
						base.OnAwake ();
				}

				public override void OnStart ()
				{
						base.OnStart ();
						_DLog ("OnStart start");
						SetPhase (PHASE_INIT_MASTER_GET);
						_DLog ("OnStart end");			
				}
		
				public override void OnDestroy ()
				{
						base.OnDestroy ();
				}
		
				public override void OnUpdate ()
				{
						base.OnUpdate ();			
						switch (GetPhase ()) {
						case PHASE_INIT_MASTER_GET:
								_GetMaster ();
								break;
						case PHASE_EXIT:
								// Exit runs on the update after the callback sets PHASE_EXIT;
								// BootAdfurikunTask waits for this through IsExited.
								Exit (-1);
								break;

						}
				}

				// マスターを取得する通信にする
				void _GetMaster ()
				{
						// Runs once, at the first tick of the fetch phase.
						if (phaseTime == 0) {
								_DLog ("GameConnection");

								con = null;
								if (con == null) {
										con = AddTask (typeof(AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask), "MasterConnectionWWWClientWrapperTask", true) as AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask;
								}

								// 取得完了後に"OnCompleteGetMaster"が呼ばれる
								con.finishFunc = new AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask.FinishFunc (OnCompleteGetMaster);

								con.POST ("https://assets.example/app/master.json");
						} 
				}

				private void OnCompleteGetMaster (AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask result)
				{

						//サーバー取得エラーの時
						if (result.CheckErrorCode ()) {
								// マスター取得エラー
						} else {
								// AD_1_SPLASH takes step1 and time1; AD_2_PAUSE, AD_3_CLICK and
								// INTER take step2 and time2, and AdBootIntervalTime is time2. For
								// example, adinter_time2 = 300 sets each of those timer maximums
								// to 300 and makes BootAdfurikunTask require a 300 second gap.
								dlog("step : " + result.result.adinter_step1 + " time : "+ result.result.adinter_time1);
								f_adboot_inter_time = result.result.adinter_time2;
								f_adboot_step = result.result.adinter_step2;


								//マスターの情報を保存
								//スプラッシュタイマーと回数をセット
								//Aボタン可能回数を初期化
								//インタース時間を初期化
								AdfurikunManagerCountTimer.GetInstance().SetTimeCountMax((int)AD_KIND.AD_1_SPLASH,result.result.adinter_step1);
								AdfurikunManagerCountTimer.GetInstance().SetTimerMax((int)AD_KIND.AD_1_SPLASH,result.result.adinter_time1);
								//ポーズ回数と時間をセット
								AdfurikunManagerCountTimer.GetInstance().SetTimeCountMax((int)AD_KIND.AD_2_PAUSE,result.result.adinter_step2);
								AdfurikunManagerCountTimer.GetInstance().SetTimerMax((int)AD_KIND.AD_2_PAUSE,result.result.adinter_time2);
								//クリック時間をセット
								AdfurikunManagerCountTimer.GetInstance().SetTimeCountMax((int)AD_KIND.AD_3_CLICK,result.result.adinter_step2);
								AdfurikunManagerCountTimer.GetInstance().SetTimerMax((int)AD_KIND.AD_3_CLICK,result.result.adinter_time2);

								//動画のインタースの時間と回数をセット
								AdfurikunManagerCountTimer.GetInstance().SetTimeCountMax((int)AD_KIND.INTER,result.result.adinter_step2);
								AdfurikunManagerCountTimer.GetInstance().SetTimerMax((int)AD_KIND.INTER,result.result.adinter_time2);

						}

						// Reached on both success and error, so the parent always sees this task
						// exit once the callback fires.
						SetPhase(PHASE_EXIT);
				}
		
		
				private static void _DLog (string msg)
				{
				}

				private static void dlog (string msg)
				{
				}

		}
}
