/*
 * Drives the normal result screen, a phase machine with no reward movie that OnUpdate steps each
 * frame. OnAwake loads the result menu prefab from an asset bundle and spawns a nested menu sprite
 * factory task bound to this owner. OnStart plays the menu music and enters the fade-in. After the
 * wipe, an interstitial ad is set up, and the dialog collection stored on ResultManager runs until
 * it exits. The select phase then polls the SNS dialog and the retry and title buttons, storing an
 * exit code before leaving. The wipe is the one exposed statically by ResultTask.
 */
using UnityEngine;
using UniRx;

using Reverie;
using AlviZa;
using AlviZa.Scene;

namespace Reverie.SceneGame.NResult
{
	public class ResultTaskNormal : ResultTaskBase 
	{
		static class Define
		{
			public static string[] MenuImagePaths =
				new string[]{
					"scenegame/result/"
				};

			public static string[] MenuImages = 
				new string[]{
					"menu_resultscorenormal",
				};

			public static int MAX_RANK=10;

			public static int ResourceID {
				get {
					return (int)AssetBundleManager.AssetBundleType.Resource1;
				}
			}
			/// <summary>
			/// Joins the fixed prefix with the only entry of MenuImagePaths.
			/// </summary>
			public static string getImagePathsAsset()
			{
				return "MenuPrefabs/@@@@@/" + MenuImagePaths [0];
			}

			public static string[] getImageNameAssets() 
			{
				// A fresh copy on each call, so the names used to load in OnAwake and unload in
				// OnDestroy stay the same.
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
		/// These values must stay distinct because OnUpdate switches on them.
		/// </summary>
		private const int PHASE_INIT = 0;

		private const int PHASE_FADE_IN = 3;
		private const int PHASE_OPENCOLLECTIONDIALOG = 11;


		private const int PHASE_SELECT = 4;
		private const int PHASE_FADE_OUT = 5;

		/// <summary>
		/// OnUpdate has no case for this value, so retry leaves this task without running any
		/// further phase handler.
		/// </summary>
		private const int PHASE_AD  = 21;
		//----------------------------------------
		//	メニュースプライト制御
		//----------------------------------------

		ResultTaskNormal.__Result_MenuSpriteFactory fMenuSpriteFactory;

		//----------------------------------------
		//	処理
		//----------------------------------------

		//結果画面で開きたいDialog用
		ResultDialogOpenCollection fResultDialogOpenCollection {
			// The collection lives in a static ResultManager slot, shared with the other result
			// tasks, rather than in this task.
			get{
				return ResultManager.resultDialogOpenCollection;
			}
			set{
				ResultManager.resultDialogOpenCollection = value;
			}
		}

		/// <summary>
		/// Set only through HighScore and read by the factory when it fills the high score sprite.
		/// </summary>
		long fhighscore;
		public long HighScore
		{ 
			set {
				fhighscore = value;
			}
		}


		public override void OnAwake () 
		{
			// The prefab must be loaded before the factory is added, and InitInner must run before
			// the factory's first update, because that update reads finner.
			base.OnAwake();
			
			//	アセットバンドルからメニュープレハブを抽出する
			pdb.LoadMenuSyncOnly(
				Define.getImageNameAssets(), 
				Define.getImagePathsAsset(), 
				Define.ResourceID
			);
			
			//	メニュースプライトファクトリ生成
			fMenuSpriteFactory 	= AddTask(
				typeof( ResultTaskNormal.__Result_MenuSpriteFactory ),
				"menusprite_ResultTask",true
			) as ResultTaskNormal.__Result_MenuSpriteFactory;

			fMenuSpriteFactory.InitInner(this);
		}

		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------

		public override void OnStart()
		{
			base.OnStart();
			// Goes straight to the fade-in, so _Init runs only if the phase is later reset to 0.
			SetPhase(PHASE_FADE_IN);

			SoundManager.Play("bgm_menu", false, 2 );
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			/*--	メニューの解放	--*/
			pdb.UnloadMenu(
				Define.getImageNameAssets(),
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
		    // Phase time 0 starts the wipe, and later frames wait for it to end before the ad
		    // setup and the dialog collection.
		    if (GetPhaseTime() == 0) {
				ResultTask.wipe.Play(WipeMenuSprite.WipeType.BlackFadeIn, -8f, 0f, 0f, 1);
			}
			else if (!ResultTask.wipe.IsPlaying()) {
				ResultBootScene obj = GameObject.Find("ResultScene").GetComponent<ResultBootScene>();
				obj.SetResultIntersAd();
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
				// Exits with the code stored in the select phase.
				Exit(GetExitCode());
			}
		}

		public override void OnSuspend()
		{
			base.OnSuspend();
		}

		void _select() {

			// This branch does not return. A retry or title press in the same frame runs
			// afterwards and overwrites its exit code and phase.
			if (isSNSDialogClosed()) {
				SetExitCode((int)ExitCode.Title);
				SetPhase(PHASE_FADE_OUT);
			}
			// Retry stores the Game code and enters PHASE_AD. A title press in the same frame
			// still wins, because it is checked last.
			if (fMenuSpriteFactory.IsButtonDecidedRetry()) {
				//------------------
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "RetryButton", "MainScreen",0);
				//------------------
				_DLog("retry");
				SoundManager.Play("se_decision", false, 2 );
				ResultBootScene obj = GameObject.Find("ResultScene").GetComponent<ResultBootScene>();
				obj.SetIntersAd();
				SetExitCode((int)ExitCode.Game);
				SetPhase(PHASE_AD);

			}
			if (fMenuSpriteFactory.IsButtonDecidedTitle()) {
				//------------------
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "TitleButton", "MainScreen",0);
				//------------------
				_DLog("title");
				SoundManager.Play("se_cancel", false, 2 );
				SetExitCode((int)ExitCode.Title);
				SetPhase(PHASE_FADE_OUT);
			}
		}

		void _opencollectdialog()
		{
			// Creates the collection only when the shared slot is empty; otherwise it waits, so an
			// already exited one lets the phase pass at once.
			if (fResultDialogOpenCollection == null) {
				fResultDialogOpenCollection = AddTask(typeof(ResultDialogOpenCollection),
					"resultDialogOpenCollection", true) as ResultDialogOpenCollection;
			} else {
				if( fResultDialogOpenCollection != null && fResultDialogOpenCollection.IsExited()) {
					SetPhase(PHASE_SELECT);
				}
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
			/// <summary>
			/// Gives the factory access to the owner's score fields and its SNS setup.
			/// </summary>
			class Inner
			{
				public readonly ResultTaskNormal owner;
				public Inner( ResultTaskNormal owner ) { this.owner = owner; }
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
				// PHASE_INIT reopens the menu and refreshes both scores on the next update.
				SetPhase(PHASE_INIT);
			}

			/// <summary>
			/// Reads the decided state by button name from the top menu; the name must exist in the
			/// loaded prefab.
			/// </summary>
			public bool IsButtonDecidedRetry()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_retry");
			}

			public bool IsButtonDecidedTitle()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_title");
			}

			public void InitInner(ResultTaskNormal owner)
			{
				finner = new Inner(owner);
			}

			public void _setScore()
			{
				// Both long scores are cast to int unchecked, so 2147483648 would show as
				// -2147483648.
				UpdateScore((int)finner.owner.fscore);
				UpdateHighScore((int)finner.owner.fhighscore);
			}

			public void UpdateScore(int _score)
			{
				f_menuSprites[(int)Define.MenuID.top].SetNumberValue( "number_00_l_blue0",_score, MenuSprite.AlignmentType.Right, false );
			}

			public void UpdateHighScore(int _score)
			{
				f_menuSprites[(int)Define.MenuID.top].SetNumberValue( "number_01_l_blue0",_score, MenuSprite.AlignmentType.Right, false );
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
				// Captured before the base call creates the menu, so the SNS position is set up
				// only on the first open.
				bool f_createdMenu_TEMP = f_createdMenu;
				base.__OpenMenu(
					Define.MenuImages, 
					Define.ResourceID,
					true
					);
				if(f_createdMenu_TEMP==false)
				{
					InitPositionSNS();
				}
				_setScore ();
			}

			void InitPositionSNS()
			{
				// The snsbase object in the top menu is where the owner places the SNS sprites.
				GameObject ChildObject =
					f_menuSprites[(int)Define.MenuID.top].GetGameObject ("snsbase");
				finner.owner.InitCreateSpriteMenSNS (ChildObject);
			}

			protected static void dlog(string msg)
			{
			}

		}; // __Result_MenuSpriteFactory

	}; // ResultTaskNormal



}; // Reverie.SceneGame.NResult
