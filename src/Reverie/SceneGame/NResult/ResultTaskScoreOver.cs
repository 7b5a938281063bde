/*
 * Drives the score-over result screen, a shorter phase machine that derives from Task directly and
 * keeps its own score. OnAwake loads this screen's menu prefab and spawns the nested factory task
 * bound to this owner. OnStart enters the fade-in and starts a three-second UniRx timer that later
 * plays the menu music. The fade-in plays a high-score jingle, the shared dialog collection runs
 * until it exits, and the select phase waits for the next button before fading out. The factory
 * shows only the current score.
 */
using UnityEngine;
using System;
using UniRx;

using Reverie;
using AlviZa;
using AlviZa.Scene;

namespace Reverie.SceneGame.NResult
{
	public class ResultTaskScoreOver : Task 
	{
		/// <summary>
		/// Names and lookup helpers for the score-over menu prefab.
		/// </summary>
		static class Define
		{
			public static string[] MenuImagePaths =
				new string[]{
					"scenegame/result/"
				};

			public static string[] MenuImages = 
				new string[]{
					"menu_resultscoreover",
				};

			public static int MAX_RANK=10;

			public static int ResourceID {
				get {
					return (int)AssetBundleManager.AssetBundleType.Resource1;
				}
			}
			public static string getImagePathsAssets()
			{
				return "MenuPrefabs/@@@@@/" + MenuImagePaths [0];
			}

			public static string[] getImageNameAssets() 
			{
				// A fresh copy on each call, so no caller can change Define.MenuImages.
				int size = MenuImages.Length;
				string[] resultMenuImages = new string[size];
				for (int i = 0; i < size; i++) {
					resultMenuImages [i] = MenuImages [i];
				}
				return resultMenuImages;
			}

			public enum MenuID
			{
				top,
				max
			}
		}

		/// <summary>
		/// Distinct values are required because OnUpdate switches on them.
		/// </summary>
		private const int PHASE_INIT = 0;

		private const int PHASE_FADE_IN = 3;
		private const int PHASE_OPENCOLLECTIONDIALOG = 11;


		private const int PHASE_SELECT = 4;

		private const int PHASE_FADE_OUT = 5;
		//----------------------------------------
		//	メニュースプライト制御
		//----------------------------------------

		ResultTaskScoreOver.__Result_MenuSpriteFactory fMenuSpriteFactory;

		//----------------------------------------
		//	処理
		//----------------------------------------

		//結果画面で開きたいDialog用
		ResultDialogOpenCollection fResultDialogOpenCollection {
			get{
				return ResultManager.resultDialogOpenCollection;
			}
			set{
				ResultManager.resultDialogOpenCollection = value;
			}
		}

		/// <summary>
		/// Starts as Disposable.Empty so that OnDestroy can dispose it even when OnStart never
		/// replaced it.
		/// </summary>
		IDisposable fBgmTimer = Disposable.Empty;

		/// <summary>
		/// Set through Score and read by the factory, which shows it without an int cast.
		/// </summary>
		long fscore;
		public long Score
		{
			set {
				fscore = value;
			}
		}


		public override void OnAwake () 
		{
			base.OnAwake();
			
			//	アセットバンドルからメニュープレハブを抽出する
			pdb.LoadMenuSyncOnly(
				Define.getImageNameAssets(), 
				Define.getImagePathsAssets(), 
				Define.ResourceID
			);
			
			//	メニュースプライトファクトリ生成
			fMenuSpriteFactory 	= AddTask(
				typeof( ResultTaskScoreOver.__Result_MenuSpriteFactory ),
				"menusprite_ResultTask",true
			) as ResultTaskScoreOver.__Result_MenuSpriteFactory;

			// Must run before the factory's first update, because opening the menu reads fscore
			// through finner.
			fMenuSpriteFactory.InitInner(this);
		}

		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------

		public override void OnStart()
		{
			base.OnStart();
			SetPhase(PHASE_FADE_IN);

			//3秒後に音楽再生
			fBgmTimer = Observable.Timer(TimeSpan.FromSeconds(3))
				.Subscribe(_ => 
					{
							// Runs on the timer's single tick, three seconds after OnStart, unless
							// OnDestroy has already disposed the subscription.
							SoundManager.Play("bgm_menu", false, 2 );
					});
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Disposing stops a timer that has not yet fired, so the music does not start after
			// this task is gone.
			fBgmTimer.Dispose();
			/*--	メニューの解放	--*/
			pdb.UnloadMenu(
				Define.getImagePathsAssets(),
				Define.ResourceID
			);
		}
		//----------------------------------------
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			switch( GetPhase() ) {
			case PHASE_INIT:		_Init();		break;
			case PHASE_FADE_IN:	_FadeIn();	break;
			case PHASE_FADE_OUT:	_FadeOut();	break;
			//--
			case PHASE_SELECT:	_select();break;
			case PHASE_OPENCOLLECTIONDIALOG: _opencollectdialog(); break;

			}
		}

		void _Init()
		{
			_DLog("_Init start" );
			// Idles at phase time 0 and moves to the fade-in at phase time 1.
			if (phaseTime==0) {
			}
			if (phaseTime==1) {
				SetPhase(PHASE_FADE_IN);
				_DLog("_Init to PHASE_FADE_IN " );
				
			}
		}
			
		void _FadeIn()
		{
			_DLog("_FadeOut s" );
		    if (GetPhaseTime() == 0) {
				// The jingle starts with the wipe on phase time 0, and the menu music follows
				// later from the OnStart timer.
				SoundManager.Play("jingle_hiscore", false, 2 );
				ResultTask.wipe.Play(WipeMenuSprite.WipeType.BlackFadeIn, -8f, 0f, 0f, 1);
				_DLog("_FadeIn wipe.Play" );
			}
			else if (!ResultTask.wipe.IsPlaying()) {
				// Unlike the other result tasks, this one sets up no interstitial ad before the
				// dialog collection.
				SetPhase(PHASE_OPENCOLLECTIONDIALOG);
			}
		}

		void _FadeOut()
		{
			if (GetPhaseTime() == 0) {
				ResultTask.wipe.Play(WipeMenuSprite.WipeType.BlackFadeOut, -8f, 0f, 0f, 1);
				_DLog("_FadeOut wipe.Play" );
			}
			else if (!ResultTask.wipe.IsPlaying()) {
				// Exits with whatever GetExitCode returns; nothing in this task calls SetExitCode.
				Exit(GetExitCode());
			}
		}

		public override void OnSuspend()
		{
			base.OnSuspend();
		}

		void _opencollectdialog()
		{
			// Creates the collection only when the shared ResultManager slot is empty, then waits
			// for it to exit.
			if (fResultDialogOpenCollection == null) {
				fResultDialogOpenCollection = AddTask(typeof(ResultDialogOpenCollection),
					"resultDialogOpenCollection", true) as ResultDialogOpenCollection;
			} else {
				if( fResultDialogOpenCollection != null && fResultDialogOpenCollection.IsExited()) {
					SetPhase(PHASE_SELECT);
				}
			}
		}

		void _select() {
	
			// The next button is the only way out of the select phase.
			if (fMenuSpriteFactory.IsButtonDecideNext()) {
				_DLog("retry");
				SoundManager.Play("se_tap", false, 2 );
				//------------------
				GoogleAnalyticsWrapper.OnTrackEvent("Result1", "NextButton", "MainScreen",0);
				//------------------
				SetPhase(PHASE_FADE_OUT);
			}
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		private static void _DLog(string msg)
		{
		}

		//----------------------------------------
		//	メニュースプライト制御用クラス
		//----------------------------------------
		class __Result_MenuSpriteFactory : MenuSpriteFactory
		{
			class Inner
			{
				/// <summary>
				/// Lets the factory read the owner's private fscore.
				/// </summary>
				public readonly ResultTaskScoreOver owner;
				public Inner( ResultTaskScoreOver owner ) { this.owner = owner; }
			};

			Inner finner;

			private const int PHASE_INIT		= 0;
			private	const int PHASE_SELECT		= 1;
			private	const int PHASE_EXIT		= 2;

			public __Result_MenuSpriteFactory()
			{

			}

			public override void OnAwake()
			{
				base.OnAwake();
			}

			public override void OnStart()
			{
				base.OnStart();
			}

			public override void OnDestroy()
			{
				base.OnDestroy();
			}

			public override void OnUpdate()
			{
				base.OnUpdate();

				switch( GetPhase() ) {
				case PHASE_INIT:		_Init();		break;
				case PHASE_SELECT:		_select();		break;
				case PHASE_EXIT:		_Exit();		break;
				}
			}

			public bool isExitPhase()
			{
				return phase == PHASE_EXIT;
			}

			public void SetVisibleMenuSprite(bool val)
			{
				// Has no effect until the base class reports the menu as created.
				if(f_createdMenu==false)
				{
					return;
				}
				for(int i = 0; i < f_menuSprites.Length; i++) {
					f_menuSprites[i].SetVisible(val);
				}
			}

			public void Reinit()
			{
				// PHASE_INIT reopens the menu and rewrites the score on the next update.
				SetPhase(PHASE_INIT);
			}

			public bool IsButtonDecideNext()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_next");
			}

			public void InitInner(ResultTaskScoreOver owner)
			{
				finner = new Inner(owner);
			}

			public void _setScore()
			{
				// Passes the long score straight to SetNumberValue, with no int conversion.
				f_menuSprites[(int)Define.MenuID.top].SetNumberValue( "number_00_l_blue0", finner.owner.fscore, MenuSprite.AlignmentType.Right, false );
			}

			void _Init()
			{
				__OpenMenu();
				SetPhase(PHASE_SELECT);
			}

			void _select() {
			}

			void _Exit()
			{

			}

			void __OpenMenu()
			{
				// No SNS position is set up here, so there is no need to check whether the menu
				// already existed.
				base.__OpenMenu(
					Define.MenuImages, 
					Define.ResourceID,
					true
					);
				_setScore ();
			}

			protected static void dlog(string msg)
			{
			}

		}; // __Result_MenuSpriteFactory

	}; // ResultTaskScoreOver



}; // Reverie.SceneGame.NResult
