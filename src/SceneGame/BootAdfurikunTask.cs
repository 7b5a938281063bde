/*
 * Runs at boot to decide whether a pause-slot interstitial ad is shown. It starts a
 * LoadAdfurikunWWWTask child and takes its interval once that child exits. It then seeds
 * AdfurikunManagerCountTimer for AD_2_PAUSE with the saved launch count and with a flag saying
 * whether enough seconds have passed since the last shown ad. When triggered, it shows the ad and
 * records the outcome in PlayerData. Losing connectivity at any point jumps to PHASE_EXIT.
 */
using UnityEngine;

using AlviZa;
using Evmevio.AdfurikunLib;
using SceneGame.Common;
using AD_KIND = Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID;

namespace SceneGame
{
		public class BootAdfurikunTask : Task
		{
				/// <summary>
				/// Phases in order: fetch settings, wait for the trigger, show the ad, exit. This
				/// task never calls Exit itself; other code detects the end through isExitPhase.
				/// </summary>
				const int PHASE_GETMASETER = 0;
				const int PHASE_WAIT_INTERSTITIAL = 1;//インタース出るまで待つ
				const int PHASE_FIRST_SPLASH_AFTER_INTERSTITIAL = 2; //インタースが出て見失って、スプラッシュ
				const int PHASE_EXIT = 3;

				private static BootAdfurikunTask finstance;

				private LoadAdfurikunWWWTask	fLoadAdfurikunWWWTask = null;//マスター取得

				/// <summary>
				/// Seconds required since the last shown ad; it stays 1 unless the settings task
				/// provides another value.
				/// </summary>
				int f_adboot_inter_time = 1;		// 広告待機時間

				bool loadedComplete = false; //読み込み終わったら
				/// <summary>
				/// Only read at the first tick of PHASE_WAIT_INTERSTITIAL, so it must already be
				/// true then; otherwise ChangeInterStitial has to advance the phase.
				/// </summary>
				public bool visibleInterstial = false; //毎回毎回フェーズを変えないように

				public static BootAdfurikunTask GetInstance()
				{
						return finstance;
				}

				public override void OnAwake ()
				{
						base.OnAwake ();
						finstance = this;

				}

				public override void OnStart ()
				{
						base.OnStart ();				
				}
				
				public override void OnDestroy ()
				{
						base.OnDestroy ();
				}
		
				public override void OnUpdate ()
				{
						base.OnUpdate ();			
						switch (GetPhase ()) {
						
						case PHASE_GETMASETER:
								_GetMaster ();
								break;					
						case PHASE_WAIT_INTERSTITIAL:
								_Wait_interstitial ();
								break;
						case PHASE_FIRST_SPLASH_AFTER_INTERSTITIAL:
								_first_splash_after_interstitial ();
								break;
						case PHASE_EXIT:
								break;
						}

						// 通信が切れたら
						if(phase != PHASE_EXIT && !Utility.IsInternetConnecting()){
								dlog("to Exit");
								SetPhase(PHASE_EXIT);
						}
				}

				// マスターデータを取得
				void _GetMaster ()
				{
						if (phaseTime == 0) {

								// マスター取得スタート
								if (fLoadAdfurikunWWWTask == null) {
										fLoadAdfurikunWWWTask = AddTask (typeof(LoadAdfurikunWWWTask), "LoadAdfurikunWWWTask", true) as LoadAdfurikunWWWTask;
								}
			
						} else {
								// 終了したら
								if (fLoadAdfurikunWWWTask != null) {
										// Until the child exits, this phase only ends through the
										// offline jump.
										if (fLoadAdfurikunWWWTask.IsExited ()) {
												// If the fetch failed, the child still holds its
												// default of 1, so any gap of one second or more
												// passes the time check.
												f_adboot_inter_time = fLoadAdfurikunWWWTask.AdBootIntervalTime;
												dlog("to PHASE_WAIT_INTERSTITIAL");
												SetPhase(PHASE_WAIT_INTERSTITIAL);
										}
								}
						}
				}


				// wait_interstitial
				void _Wait_interstitial ()
				{
						//広告の設定が少し遅くなった
						if (phaseTime == 0) {
								// Guards the seeding so the saved count and time flag are written
								// to the timer once per task.
								if(!loadedComplete){
										int count = GetFromSaveDataAdCount ();
					
										//　確認 return true 広告だよ,return false 広告はダメ
										bool andTimerCheck = CheckBootPrevTimeIntervalAdTime ();

										//読み込んだ回数を保存
										AdfurikunManagerCountTimer.GetInstance().SetTimeCount((int)AD_KIND.AD_2_PAUSE,count);
										AdfurikunManagerCountTimer.GetInstance().SetTimerFlag((int)AD_KIND.AD_2_PAUSE ,andTimerCheck);
										loadedComplete = true;
								}


								// スプラッシュが出てる時か、訪問済みじゃないと上書きされて、訪問回数が増えるので注意
								if(visibleInterstial){
										dlog("to PHASE_FIRST_SPLASH_AFTER_INTERSTITIAL");
										SetPhase(PHASE_FIRST_SPLASH_AFTER_INTERSTITIAL);
								}
						}
				}
					
		


				// インタースすっかりみましたっとリス登録
				void _first_splash_after_interstitial ()
				{
						if (phaseTime == 0) {
								// Registers the close callback before showing, so the ad's close
								// reaches InterstitialClosed.
								AdfurikunManagerCountTimer.GetInstance().setCallback_Inter(AD_KIND.AD_2_PAUSE,InterstitialClosed);

								bool showedAd = AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunIntersAd(AD_KIND.AD_2_PAUSE);
								dlog("show ad " + (showedAd == false ? "none visible" : "visible"));
								if (showedAd == false) {
										// When no ad appears, the not-shown path still runs,
										// incrementing the launch count and moving to PHASE_EXIT.
										InterstitialClosed (1,false);
								}
						} 

				}

				// インタース回数の保存をするか
				bool CheckBootPrevTimeIntervalAdTime ()
				{
						bool returnChecking = false;

						int now = GetNowUnixTime ();		 		// 今
						int prevUnixTime = PlayerData.InterAdForPreviousDisplayUnixTime;	// 最後に表示したunix時間
						int timeLag = now - prevUnixTime;			//最後に表示してから広告したときの時間差
						int settingTimeLag = f_adboot_inter_time; 	//設定秒数
						dlog("timeLag =  " + timeLag + " >= settingTimeLag = " + settingTimeLag);
						// Example: now 5000, last shown 4700, setting 300 gives a lag of 300 and
						// true; with a setting of 600 it returns false.
						if (timeLag >= settingTimeLag) {		
								returnChecking = true;
						}
						return returnChecking;
				}



				// インタース終わったよをInterstitialClosedに登録
				// インタースを見た回数をセーブ
				private void InterstitialClosed (int index,bool showed)
				{
					
						//インタースが表示された時回数を保存するかをチェック
						if (showed) {
								// A shown ad resets the launch count to 0 and stamps the current
								// time; a missed one adds 1 to the count. Both paths save.
								PlayerData.InterAdForAppLaunchTimes = 0;
								PlayerData.InterAdForPreviousDisplayUnixTime = Utility.GetUnixTime (-1);
								PlayerData.Save ();
								dlog ("InterstitialClosed 表示したため回数をリセットし時間保存 PlayerData.InterAdForPreviousDisplayUnixTime = " + PlayerData.InterAdForPreviousDisplayUnixTime);
						} else {
								//　非表示ならば保存回数を増やす
								PlayerData.InterAdForAppLaunchTimes++;		
								PlayerData.Save ();
								dlog ("InterstitialClosed 非表示のため回数を増やす save PlayerData.InterAdForAppLaunchTimes = " + PlayerData.InterAdForAppLaunchTimes);
						}

					
						dlog("InterstitialClosed to PHASE_EXIT");

						//次フェーズでフラグを立てて終了
						SetPhase (PHASE_EXIT);
				}

				//interstial待ちかをチェック
				public bool isWaitInterstitial(){

						// True only after the timer has been seeded and while still waiting, so
						// ChangeInterStitial cannot skip the settings fetch.
						if (loadedComplete && phase ==  PHASE_WAIT_INTERSTITIAL) {
								return true;
						}

						return false;
				}

				//Interstitialのフェーズにする
				public void ChangeInterStitial(){
						if(isWaitInterstitial()){
								SetPhase (PHASE_FIRST_SPLASH_AFTER_INTERSTITIAL);
						}
				}

				//フェーズがエキジットになったか
				public bool isExitPhase(){
						return phase == PHASE_EXIT;
				}

				protected int GetFromSaveDataUnixTimePrevBootTime ()
				{
						return PlayerData.InterAdForPreviousDisplayUnixTime;
				}
		
				protected int GetFromSaveDataAdCount ()
				{
						return PlayerData.InterAdForAppLaunchTimes;
				}

				protected static int GetNowUnixTime ()
				{
						return  Utility.GetUnixTime (-1);
				}


				private static void _DLog (string msg)
				{
				}

				private static void dlog (string msg)
				{
				}
		}
}
