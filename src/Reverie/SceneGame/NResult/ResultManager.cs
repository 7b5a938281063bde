/*
 * Drives the result screen as a phase machine. SetFlagToWait moves it from awake-wait to init. It
 * then runs the interstitial task, an optional score-over task, and either the normal or the
 * reward result task as child tasks, and exits with Title or Game. Score, high score, rally count
 * and both result flags must be set before init's second frame, because the choice is made then
 * and the values go to each child when it is created. OnAwake stores the instance that the static
 * wipe and dialog accessors read.
 */
using AlviZa;
using System;
using UnityEngine;

namespace Reverie.SceneGame.NResult
{
	public class ResultManager : Task
	{
		public enum ExitCode {
			Title,
			Game,
		}

		/// <summary>
		/// OnUpdate has no case for PHASE_AWAKE_WAIT, so the task idles there until SetFlagToWait.
		/// </summary>
		const int PHASE_AWAKE_WAIT = 0;
		const int PHASE_INIT = 1;
		const int PHASE_RESULT_SCOREOVER = 2;
		const int PHASE_RESULT_NORMAL = 3;
		const int PHASE_RESULT_REWARD = 4;
		const int PHASE_EXIT = 6;

		const int PHASE_AD_INTERSTITIAL = 11;

		/// <summary>
		/// Set in OnAwake; the static accessors throw NullReferenceException if used before any
		/// instance has awoken.
		/// </summary>
		static ResultManager finstance;

		private ResultTask fResultTaskReward;
		private ResultTaskNormal fResultTaskNormal; 
		private ResultTaskScoreOver fResultTaskScoreOver; 

		private ResultInterstitialTask fResultInterstitialTask;

		private int f_nextPhase;

		bool f_mainMenuCreated = false;
		bool f_isNormalResult = false;

		public bool isNormalResult
		{
			set{ f_isNormalResult = value; }
		}

		// スコアオーバー状態かどうか
		bool f_okScoreOver = true;
		public bool okScoreOver
		{
			set{ f_okScoreOver = value; }
		}

		public long score
		{
			set{ f_score = value; }
		}
		long f_score = 0;	// ゲームスコア

		public long highscore
		{
			set{ f_highscore = value; }
		}
		long f_highscore = 0;	// ハイスコア



		protected int f_GetedRacketType;
		public int GetedRacketType
		{
			get{ return f_GetedRacketType; }
		}
		
		
		public int RarryCount
		{
			set{ f_rarryCount = value; }
		}
		protected int f_rarryCount;
		
		public WipeMenuSprite f_wipe;
		public static WipeMenuSprite wipe
		{
			get{ return finstance.f_wipe; }
		}

		protected ResultBootScene fResultBootScene;
		public ResultBootScene resultBootScene
		{
			get{ return fResultBootScene; }
			set{ fResultBootScene = value; }
		}

		public  ResultDialogOpenCollection fResultDialogOpenCollection;
		public  static ResultDialogOpenCollection  resultDialogOpenCollection
		{
			get{ return finstance.fResultDialogOpenCollection; }
			// Passes this manager's boot scene to the dialog, so resultBootScene must be set
			// before this setter or the dialog receives null.
			set{ finstance.fResultDialogOpenCollection = value;
				finstance.fResultDialogOpenCollection.resultBootScene = finstance.resultBootScene;
			
			}
		}


		/** カメラを名前で取得する. 
		 */
		private static Camera GetCamera(String name)
		{
			GameObject cmr = GameObject.Find (name);
			if (cmr != null) {
				Camera cam = cmr.GetComponent<Camera>();
				if(cam != null)
				{
					return cam;
				}
			}
            return null;
		}

		public bool isLoadEnd{
			get{
				// True only once the task is past both awake-wait and init and has spent more than
				// one frame in the current phase.
				if (phase != PHASE_AWAKE_WAIT && phase != PHASE_INIT && phaseTime > 1) {
					return true;
				}
				return false;
			}
		}

		public override void OnAwake() {
			base.OnAwake();
			// The sprite menu loaded here is unloaded in OnDestroy with the same name and bundle
			// type.
			finstance = this;

			// スプライトメニューをロードする
			pdb.LoadMenuSyncOnly("menu_plane_sprite","MenuPrefabs/@@@@@/common/", (int)AssetBundleManager.AssetBundleType.Resource1);


			// タスクを作る
			f_wipe = AddTask(typeof(WipeMenuSprite), "wipe", true) as WipeMenuSprite;

		}
		public override void OnStart() {
			base.OnStart();
		}
		public override void OnDestroy() {
			base.OnDestroy();
			pdb.UnloadMenu("menu_plane_sprite",(int)AssetBundleManager.AssetBundleType.Resource1);

			// Every exit, not only the reward path, calls reloadMovieRewardCheckOk on the ad
			// manager.
			AlviZa.MovieRewardCallTask.GetInstance().adfmgr.reloadMovieRewardCheckOk(); 

		}
		public override void OnUpdate() {
			base.OnUpdate ();

			// フェイズごとに処理するロジック
			switch (GetPhase()) {
				// 初期処理
			case PHASE_INIT:
				_Init();
				break;
			case PHASE_AD_INTERSTITIAL:
				_ad_interstitial();
				break;
			case PHASE_RESULT_SCOREOVER:
				_result_scoreover();
				break;
			case PHASE_RESULT_NORMAL:
				_result_scorenormal();
				break;
			case PHASE_RESULT_REWARD:
				_result_scorereward();
				break;
				// 終了待ちフェイズ
			case PHASE_EXIT:
				_Exit();
				break;
			}
		}

		void _Init()
		{
			_DLog("_Init start");
			if (f_mainMenuCreated) {
			}
			else {
				OpenMainMenu();
			}
			
			if (phaseTime == 0) {
			}

			// Score-over wins whenever f_okScoreOver is true, which is its default; otherwise
			// isNormalResult picks normal or reward, e.g. false and false gives reward. The choice
			// waits in f_nextPhase until the interstitial exits.
			if (phaseTime == 1) {
				int nextphase = PHASE_RESULT_NORMAL;
				if(f_isNormalResult){
					nextphase = PHASE_RESULT_NORMAL;
				}else{
					nextphase = PHASE_RESULT_REWARD;
				}

				if(f_okScoreOver){
					nextphase = PHASE_RESULT_SCOREOVER;
				}

				f_nextPhase = nextphase;

				SetPhase(PHASE_AD_INTERSTITIAL);
				_DLog("_Init to PHASE_AD_INTERSTITIAL");
			}
		}

		
		/// <summary>
		/// Plays a black fade-in on the first frame, then picks the next phase the same way _Init
		/// does once the wipe stops.
		/// </summary>
		void _FadeIn()
		{
			if (GetPhaseTime() == 0) {
				f_wipe.Play(WipeMenuSprite.WipeType.BlackFadeIn,
				            10.0f,
				            0.0f, 0.0f, ConstParams.SORTORDER_WIPE);
				_DLog("_FadeIn Work.wipe.Play");
			}
			else if (!f_wipe.IsPlaying()) {
				int nextphase = PHASE_RESULT_NORMAL;
				if(f_isNormalResult){
					nextphase = PHASE_RESULT_NORMAL;
				}else{
					nextphase = PHASE_RESULT_REWARD;
				}
				
				if(f_okScoreOver){
					nextphase = PHASE_RESULT_SCOREOVER;
				}

				SetPhase(nextphase);
			}

		}

		/// <summary>
		/// Plays the BlackBlank wipe on the first frame and calls Exit on each later frame once the
		/// wipe has stopped.
		/// </summary>
		void _FadeOut()
		{
			if (GetPhaseTime() == 0) {
				f_wipe.Play(WipeMenuSprite.WipeType.BlackBlank,
				       -8.0f,
				       0.0f, 0.0f, 1);
				_DLog("_FadeOut Work.wipe.Play");

			}

			else if (!f_wipe.IsPlaying()) {
				// 終了
				Exit (GetExitCode());
				_DLog("_FadeOut Exit");
			}
		}

		void _ad_interstitial()
		{
			if (phaseTime == 0) {
				_DLog("_ad_interstitial start");
				// Created only on the first frame of the phase; later frames just poll it.
				fResultInterstitialTask = AddTask(typeof(ResultInterstitialTask), "resultInterstitialTask", true) as ResultInterstitialTask;
			}

			if (fResultInterstitialTask != null && fResultInterstitialTask.IsExited()) {
				_DLog("f_nextPhase "+f_nextPhase);

				SetPhase (f_nextPhase);
			}


		}

		void _Exit()
		{
			Exit (GetExitCode());
		}


		public override void OnSuspend()
		{
			base.OnSuspend ();
		}
		public override void OnResume()
		{
			base.OnResume ();
		}
		
		/// <summary>
		/// Only acts in awake-wait; later calls are ignored.
		/// </summary>
		public void SetFlagToWait() {
			if (phase == PHASE_AWAKE_WAIT) {
				SetPhase(PHASE_INIT);
			}
		}

		void _result_scoreover()
		{
			// The null check keeps a single child even if the phase is entered again.
			if (phaseTime == 0 && fResultTaskScoreOver == null) {
				fResultTaskScoreOver = AddTask(typeof(ResultTaskScoreOver),"resultTaskScoreOver", true) as ResultTaskScoreOver;
				fResultTaskScoreOver.Score = f_score;
			}
			if (fResultTaskScoreOver != null && fResultTaskScoreOver.IsExited()) {
				// After score-over the choice between normal and reward is repeated without the
				// score-over branch, so score-over runs at most once per result.
				int nextphase = PHASE_RESULT_NORMAL;
				if(f_isNormalResult){
					nextphase = PHASE_RESULT_NORMAL;
				}else{
					nextphase = PHASE_RESULT_REWARD;
				}
				SetPhase(nextphase);
			}

		}
		void _result_scorenormal()
		{
			if (phaseTime == 0 && fResultTaskNormal == null) {
				fResultTaskNormal = AddTask(typeof(ResultTaskNormal),"resultTaskNormal", true) as ResultTaskNormal;
				fResultTaskNormal.Score = f_score;
				fResultTaskNormal.HighScore = f_highscore;
				fResultTaskNormal.RarryCount = f_rarryCount;
			}
			if (fResultTaskNormal != null && fResultTaskNormal.IsExited()) {
				int exitcode = fResultTaskNormal.GetExitCode();
				f_GetedRacketType = fResultTaskNormal.GetedRacketType;
				// The child's Game code maps to ExitCode.Game; any other code becomes Title.
				if(exitcode == (int)ResultTaskBase.ExitCode.Game){
					SetExitCode((int)ExitCode.Game);
				}else{
					SetExitCode((int)ExitCode.Title);
				}
				SetPhase(PHASE_EXIT);
			}

		}
		void _result_scorereward()
		{
			if (phaseTime == 0 && fResultTaskReward == null) {
				fResultTaskReward = AddTask(typeof(ResultTask),"resultTask", true) as ResultTask;
				fResultTaskReward.Score = f_score;
				fResultTaskReward.HighScore = f_highscore;
				fResultTaskReward.RarryCount = f_rarryCount;
			}
			if (fResultTaskReward != null && fResultTaskReward.IsExited()) {
				int exitcode = fResultTaskReward.GetExitCode();
				f_GetedRacketType = fResultTaskReward.GetedRacketType;
				// Only the reward path reloads the movie reward before exiting.
				AlviZa.MovieRewardCallTask.GetInstance().adfmgr.reloadMovieReward(); 
				if(exitcode == (int)ResultTaskBase.ExitCode.Game){
					SetExitCode((int)ExitCode.Game);
				}else{
					SetExitCode((int)ExitCode.Title);
				}
				SetPhase(PHASE_EXIT);
			}

		}



		void OpenMainMenu()
		{
			if (!f_mainMenuCreated) {
				f_mainMenuCreated = true;
			}
		}

		void UpdateTitleAnimation()
		{
			if (f_mainMenuCreated) {
			}
		}


		void OnGUI()
		{
		}

		static void _DLog(string msg)
		{
		}
	}

}
