/*
 * Drives the reward variant of the result screen as a phase machine that OnUpdate steps each
 * frame. OnAwake loads the result menu prefab from an asset bundle, spawns a nested menu sprite
 * factory task bound to this owner, and registers OpenDialog as the MovieRewardCallTask callback.
 * After the fade-in, the dialog collection shared through ResultManager runs until it exits, and
 * then the select phase polls the buttons. The movie button can lead through the movie-playing
 * phase to a racket reward dialog. Retry, title and a closed SNS dialog each store an exit code
 * and leave through the fade-out or the ad phase.
 */
using UnityEngine;
using Reverie;
using AlviZa;
using AlviZa.Scene;

namespace Reverie.SceneGame.NResult
{
	public class ResultTask : ResultTaskBase 
	{
		/// <summary>
		/// Names and lookup helpers for the single menu this task loads in OnAwake and frees in
		/// OnDestroy.
		/// </summary>
		static class Define
		{
			public static string[] MenuImagePaths =
				new string[]{
					"scenegame/result/"
				};

			public static string[] MenuImages = 
				new string[]{
					"menu_resultscorereward",
				};

			public static int MAX_RANK=10;

			public static int ResourceID {
				get {
					return (int)AssetBundleManager.AssetBundleType.Resource1;
				}
			}
			public static string getImagePathsAssets()
			{
				// Prefixes the only entry of MenuImagePaths to give the folder that
				// LoadMenuSyncOnly reads from.
				return "MenuPrefabs/@@@@@/" + MenuImagePaths [0];
			}

			public static string[] getImageNameAssets() 
			{
				// Returns a fresh copy of MenuImages, so a caller that edits the result cannot
				// change the names that loading and unloading both depend on.
				int size = MenuImages.Length;
				string[] resultMenuImages = new string[size];
				for (int i = 0; i < size; i++) {
					resultMenuImages [i] = MenuImages [i];
				}
				return resultMenuImages;
			}

			/// <summary>
			/// top is 0, the index in f_menuSprites of the one menu that holds every button and
			/// number sprite.
			/// </summary>
			public enum MenuID
			{
				top,
				max
			}
		}

		/// <summary>
		/// The phase values are not contiguous but must stay distinct, because OnUpdate switches on
		/// them and C# rejects duplicate case labels.
		/// </summary>
		private const int PHASE_INIT = 0;

		private const int PHASE_FADE_IN = 3;
		private const int PHASE_OPENCOLLECTIONDIALOG = 11;


		private const int PHASE_SELECT = 4;

		private const int PHASE_FADE_OUT = 5;

		private const int PHASE_DIALOGOPEN_REWARDMOVIE = 12;
		private const int PHASE_MOVIEPLAYING = 21;

		/// <summary>
		/// OnUpdate has no case for this value, so no phase handler of this task runs after retry
		/// moves here.
		/// </summary>
		private const int PHASE_AD  = 31;
		//----------------------------------------
		//	メニュースプライト制御
		//----------------------------------------

		ResultTask.__Result_MenuSpriteFactory fMenuSpriteFactory;
		Dialog fdialog;

		//----------------------------------------
		//	処理
		//----------------------------------------
		//結果画面で開きたいDialog用

		ResultDialogOpenCollection fResultDialogOpenCollection {
			// Backed by a static slot on ResultManager instead of a field, so the collection is
			// shared with the other result tasks that use the same slot.
			get{
				return ResultManager.resultDialogOpenCollection;
			}
			set{
				ResultManager.resultDialogOpenCollection = value;
			}
		}


		/// <summary>
		/// Set only through HighScore and read only by the nested factory when it fills the high
		/// score sprite.
		/// </summary>
		long fhighscore;

		public long HighScore
		{ 
			set {
				fhighscore = value;
			}
		}

		/// <summary>
		/// Static so that ResultTaskNormal and ResultTaskScoreOver use this same wipe through
		/// ResultTask.wipe.
		/// </summary>
		public static WipeMenuSprite wipe { get { return ResultManager.wipe;}}

		public override void OnAwake () 
		{
			// Order matters here. The prefab must be loaded before the factory that builds sprites
			// from it is added, and InitInner must follow at once because the factory's first
			// PHASE_INIT update reads the owner through finner.
			base.OnAwake();
			
			//	アセットバンドルからメニュープレハブを抽出する
			pdb.LoadMenuSyncOnly(
					Define.getImageNameAssets(), 
					Define.getImagePathsAssets(), 
					Define.ResourceID
					);
			
			//	メニュースプライトファクトリ生成
			fMenuSpriteFactory 	= AddTask(
					typeof( ResultTask.__Result_MenuSpriteFactory ),
					"menusprite_ResultTask",true
					) as ResultTask.__Result_MenuSpriteFactory;

			fMenuSpriteFactory.InitInner(this);

			MovieRewardCallTask.GetInstance().fcallback = OpenDialog;
		}

		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------
		//-------------------------------------------------------

		public override void OnStart()
		{
			base.OnStart();
			// Goes straight to the fade-in, so _Init runs only if the phase is later set back to
			// 0.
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
			case PHASE_DIALOGOPEN_REWARDMOVIE: _dialogopen_rewardmovie(); break;
			case PHASE_MOVIEPLAYING: 	_moviePlaying(); break;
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
		    // Phase time 0 starts the black fade-in once, and every later frame only polls the
		    // wipe until it stops.
		    if (GetPhaseTime() == 0) {
				wipe.Play(WipeMenuSprite.WipeType.BlackFadeIn, -8f, 0f, 0f, 1);
				_DLog("_FadeIn wipe.Play" );
			}
			else if (!wipe.IsPlaying()) {
				// Once the wipe ends, the interstitial ad is set up on the ResultScene object
				// before the dialog collection starts.
				ResultBootScene obj = GameObject.Find("ResultScene").GetComponent<ResultBootScene>();
				obj.SetResultIntersAd();
				SetPhase(PHASE_OPENCOLLECTIONDIALOG);
			}
		}

		void _FadeOut()
		{
			if (GetPhaseTime() == 0) {
				wipe.Play(WipeMenuSprite.WipeType.BlackFadeOut, -8f, 0f, 0f, 1);
				_DLog("_FadeOut wipe.Play" );
			}
			else if (!wipe.IsPlaying()) {
				// Exits with the code that the select phase or the reward dialog phase stored.
				Exit(GetExitCode());
			}
		}

		public override void OnSuspend()
		{
			base.OnSuspend();
		}
			
		void _opencollectdialog()
		{
			// Creates a collection only when the shared slot is empty. If one is already stored,
			// this phase waits for it to exit, and one that has already exited lets the phase pass
			// on its first frame.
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
			// The movie branch returns only when PlayMovieReward reports success. On false, the
			// SNS, retry and title checks still run in the same frame.
			if (fMenuSpriteFactory.IsButtonDecidedMovieWatch ()) {
				if (MovieRewardCallTask.GetInstance().adfmgr.PlayMovieReward ()) {
					//------------------
					GoogleAnalyticsWrapper.OnTrackEvent("Result2", "AnimationButton", "MainScreen",0);
					//------------------
					SetPhase (PHASE_MOVIEPLAYING);
					_DLog (" to PHASE_MOVIEPLAYING");
					return;
				}
			}
			// A closed SNS dialog goes to the title and returns before the retry and title buttons
			// are read.
			if (isSNSDialogClosed()) {
				SetExitCode((int)ExitCode.Title);
				SetPhase(PHASE_FADE_OUT);
				return;
			}
			// Retry and title have no return between them. If both report decided in one frame,
			// the title branch runs last, and its Title code and PHASE_FADE_OUT replace Game and
			// PHASE_AD.
			if (fMenuSpriteFactory.IsButtonDecidedRetry()) {
				//------------------
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "RetryButton", "MainScreen",0);
				//------------------
				SoundManager.Play("se_decision", false, 2 );

				_DLog("retry");
				ResultBootScene obj = GameObject.Find("ResultScene").GetComponent<ResultBootScene>();
				obj.SetIntersAd();
				SetExitCode((int)ExitCode.Game);
				SetPhase(PHASE_AD);
			}
			if (fMenuSpriteFactory.IsButtonDecidedTitle()) {
				//------------------
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "TitleButton", "MainScreen",0);
				//------------------
				SoundManager.Play("se_cancel", false, 2 );

				_DLog("title");
				SetExitCode((int)ExitCode.Title);
				SetPhase(PHASE_FADE_OUT);
			}
		}

		void _moviePlaying() {
			// While the movie is prepared, the menu music is stopped on every frame and nothing
			// else happens.
			if (MovieRewardCallTask.GetInstance().adfmgr.myAdfurikunMovieManager.PlayPrepared) {
				SoundManager.StopBGM ();
				return;
			}
			// From phase time 60 on, a failed prepare restarts the music and returns to button
			// polling. With neither flag set, the phase stays here.
			if (phaseTime >= 60){
				if (MovieRewardCallTask.GetInstance().adfmgr.myAdfurikunMovieManager.PlayPrepareMiss) {
					SoundManager.Play("bgm_menu", false, 2 );
					dlog ("to PHASE_SELECT");
					SetPhase (PHASE_SELECT);
				}
			}
		}

		void _dialogopen_rewardmovie() {
			// The music restarts at phase time 0, the dialog is built at 15, and later frames wait
			// for it to close.
			if (phaseTime == 0) {
				SoundManager.Play("bgm_menu", false, 2 );
				return;
			}
			if (phaseTime == 15) {
				// Shows an OK dialog for the racket type received by OpenDialog and saves that
				// type to PlayerData before the player dismisses it.
				fdialog = AddTask(typeof( Dialog ), "dialog", true) as Dialog;
				Dialog.RacketDialog.InfoData data = new Dialog.RacketDialog.InfoData();
				data.rackettype = f_GetedRacketType;
				fdialog.InitializedRacket (Dialog.DialogType.Ok, string.Empty, data, -10000f);
				PlayerData.RacketType = f_GetedRacketType;
				PlayerData.Save ();
				dlog ("!! opendialog return !!");
			} else if (phaseTime > 15 && fdialog != null && fdialog.IsExited ()) {
				if (fdialog != null && fdialog.IsExited ()) {
					//------------------
					GoogleAnalyticsWrapper.OnTrackEvent("Result2", "TitleButton", "RewardDialog",0);
					//------------------
					SoundManager.Play("se_cancel", false, 2 );
				}
				// Dismissing the reward dialog always ends at the title through the fade-out.
				SetExitCode ((int)ExitCode.Title);
				dlog (" to fadeout");
				SetPhase (PHASE_FADE_OUT);
			}
		}

		/// <summary>
		/// Reached through the MovieRewardCallTask callback; it stores the racket type and jumps to
		/// the dialog phase from whatever phase is current.
		/// </summary>
		public void OpenDialog(int racket_type) {
			dlog ("OpenDialog s  " + racket_type);
			f_GetedRacketType = racket_type;
			SetPhase(PHASE_DIALOGOPEN_REWARDMOVIE);
			dlog ("OpenDialog e  ");
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		//----------------------------------------
		//
		//	メニュースプライト制御用クラス
		//
		//	下位クラス内定義
		//	ここで作る。生成はここでnewしてはダメ。AddTaskでマネージャにmenusprite_というタスクを生ませる。
		//
		class __Result_MenuSpriteFactory : MenuSpriteFactory
		{
			/// <summary>
			/// Holds the owning ResultTask so that the factory can read its scores and call its SNS
			/// setup.
			/// </summary>
			class Inner
			{
				public readonly ResultTask owner;
				public Inner( ResultTask owner ) { this.owner = owner; }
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
				// Has no effect until the base class marks the menu as created.
				if(f_createdMenu==false)
				{
					return;
				}
				for(int i = 0; i < f_menuSprites.Length; i++) {
					f_menuSprites[i].SetVisible(val);
				}
			}

			/// <summary>
			/// Returning to PHASE_INIT reopens the menu and rewrites both scores on the next
			/// update.
			/// </summary>
			public void Reinit()
			{
				SetPhase(PHASE_INIT);
			}

			public bool IsButtonDecidedMovieWatch()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_moviewatch");
			}

			public bool IsButtonDecidedRetry()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_retry");
			}

			public bool IsButtonDecidedTitle()
			{
				return f_menuSprites[(int)Define.MenuID.top].IsButtonDecided("button_title");
			}

			public void InitInner(ResultTask owner)
			{
				finner = new Inner(owner);
			}

			public void _setScore()
			{
				// Both long scores go through an unchecked int cast, so 2147483648 wraps and shows
				// as -2147483648.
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

			/// <summary>
			/// Opens the menu once and then rests in an empty select phase while the owner polls
			/// the buttons.
			/// </summary>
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
				// Records whether the menu existed before this call, so InitPositionSNS runs only
				// on the first open and not after Reinit.
				bool f_createdMenu_TEMP = f_createdMenu;
				// With three arguments, this call resolves to the base class overload and not to
				// this parameterless method.
				__OpenMenu(
					Define.MenuImages, 
					Define.ResourceID,
					true
					);
				if(f_createdMenu_TEMP==false)
				{
					InitPositionSNS();
				}
				//-----------------
					_setScore ();

			}
			void InitPositionSNS()
			{
				// snsのポジション用objectにぶち込みたい
				GameObject ChildObject =
					f_menuSprites[(int)Define.MenuID.top].GetGameObject ("snsbase");
				// Hands the snsbase child of the top menu to the owner, which creates the SNS
				// sprites under that position object.
				finner.owner.InitCreateSpriteMenSNS (ChildObject);
			}

			protected static void dlog(string msg)
			{
			}
			
		}; // __Result_MenuSpriteFactory

		//------------------

		private static void dlog(string msg)
		{
		}

		private static void _DLog(string msg)
		{
		}

	}; // ResultTask



}; // Reverie.SceneGame.NResult
