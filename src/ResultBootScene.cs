/*
 * Drives the result scene. SetContext stores the ResultSceneContext, creates the ResultManager
 * task the first time and copies the score data into it, and Init waits for that task to finish
 * loading. Each Update, until an ending is started, lazily finds the movie-reward button and both
 * character animators and returns to the title scene once the task has exited. SetIntersAd shows
 * the game-end interstitial and then starts the game scene, either from the ad callback or at once
 * if the ad could not be shown.
 */
using System.Collections;
using AlviZa;
using Reverie;
using Reverie.SceneGame;
using Reverie.SceneGame.NResult;
using SceneGame.Common;
using UnityEngine;

public class ResultBootScene : ManagedScene {

	[SerializeField] protected Camera uirootcamera;
	[SerializeField] public GameObject OpenCollectionDialogPrefab;
	[SerializeField] private GameObject Mask;
	
	protected ResultManager resultManagerTask;

	protected ResultSceneContext mContext;

	private Animator mPlayer;
	private Animator mTomikku;
	private float mOldPlayerTime;
	private bool mIsEnding;
	private bool mIsStart;

	public override void SetContext(ManagedSceneContext context)
	{
		this.mContext = (ResultSceneContext)context;

		// The task is created only once; a later SetContext reuses it and InitialTask copies the
		// new values over the old ones.
		if (resultManagerTask == null) {
			resultManagerTask = (AlviZa.Task.SAddTask (typeof(ResultManager), "_resultManagerTask") as ResultManager);
			resultManagerTask.resultBootScene = this;
		}
		InitialTask();
	}
	public override void Awake()
	{
		base.Awake ();
		
		Task.SetSystemInit(false);
		// UI lookups are pointed at this scene's camera; Dispose calls ConstParams.ResetParams
		// when the scene goes away.
		ConstParams.FindGameObjectPanel = @"ResultScene/UI Root/Camera";
		ConstParams.FindGameObjectCamera = @"ResultScene/UI Root/Camera";

		//広告
		AdfurikunManagerCountTimer.GetInstance ().HideAdfurikunBannerAll ();
		// All banners are hidden first so only the result header and footer remain shown.
		AdfurikunManagerCountTimer.GetInstance ().ShowAdfurikunBannerAd (AdfurikunManagerCountTimer.BannerID.result_header);
		AdfurikunManagerCountTimer.GetInstance ().ShowAdfurikunBannerAd (AdfurikunManagerCountTimer.BannerID.result_footer);
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override IEnumerator Init ()
	{
		// analytics
		if(mContext.HiscoreClearFlag == true) {
			//ハイスコア更新時のリザルトシーン
			GoogleAnalyticsWrapper.OnTrackScreenview("Result1");
		} else {
			//通常リザルトシーン
			GoogleAnalyticsWrapper.OnTrackScreenview("Result2");
		}

		// Yields one frame at a time until the result manager reports its loading finished,
		// holding the scene's init until then.
		while (!resultManagerTask.isLoadEnd) {
			yield return null;
		}
	}

	/// <summary>
	/// Unloads the resources.
	/// </summary>
	public override IEnumerator Unload ()
	{
		dlog ("Unload s");
		mContext.UnloadPrefabResource ();
		yield break;
	}

	/// <summary>
	/// Dispose this instance.
	/// </summary>
	public override IEnumerator Dispose ()
	{
		dlog ("Dispose s");

		ConstParams.ResetParams();
		yield break;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	private UnityEngine.GameObject mMoviewatchGameObject = null;

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	public override void Update ()
	{
		base.Update ();
		// Once SetIntersAd has run, Update skips everything below, so the exit check cannot start
		// a second scene change.
		if (mIsEnding) {
			return;
		}

		// GameObject.Find returns null until the menu exists, so the lookup retries each frame;
		// once found, the reward-availability check is not repeated.
		if (null == mMoviewatchGameObject) {
			mMoviewatchGameObject = UnityEngine.GameObject.Find("ResultScene/UI Root/Camera/menuSprite/menu_resultscorereward/button_moviewatch");
			if(null != mMoviewatchGameObject && !MovieRewardCallTask.GetInstance().adfmgr.myAdfurikunMovieManager.adfurikunRewardUtility.isPreparedMovieReward()) {
				mMoviewatchGameObject.SetActive(false);
				UnityEngine.GameObject img_messagearcketObj = UnityEngine.GameObject.Find("ResultScene/UI Root/Camera/menuSprite/menu_resultscorereward/img_messagearcket");
				img_messagearcketObj.SetActive(false);
			}
		}

		// Each animator is played from its start state once when first found, then handed to
		// TitleScene helpers every frame; mOldPlayerTime carries the player's previous time
		// between frames.
		if (null == this.mPlayer) {
			GameObject obj = GameObject.Find("0_hajime");
			if (null != obj) {
				mPlayer = obj.GetComponent<Animator> ();
				mPlayer.Play ("Char01Count");
			}
		} else {
			TitleScene.MoveAnimationPlayer(mPlayer, "Base Layer.Char01Count", "Char01Count", ref mOldPlayerTime);
		}

		if (null == this.mTomikku) {
			GameObject obj = GameObject.Find ("Sleeper2");
			if (null != obj) {
				mTomikku = obj.GetComponent<Animator>();
				mTomikku.Play ("SleeperEffectOff");
			}
		} else {
			TitleScene.MoveAnimationTomikku (mTomikku, "Base Layer.SleeperEffectOff", "SleeperEffectOff");
		}


		// タスクが終了していたら
		if (null != resultManagerTask && resultManagerTask.IsExited()) {

			int exitcode = resultManagerTask.GetExitCode();

            //全ての子タスクがExitCodeを返したらタイトル遷移
			SceneManager.ChangeScene<TitleSceneContext> ("TitleScene", new TitleSceneContext(), false);
        }
	}

	/// <summary>
	/// インタースティシャル広告の表示
	/// </summary>
	/// <returns></returns>
	public void SetIntersAd()
	{
		// The mask goes up before the ad; if ShowAdfurikunIntersAd returns false the scene changes
		// here directly, otherwise callback_interstitial, registered just before, does it when the
		// ad reports back.
		Mask.SetActive(true);
		AdfurikunManagerCountTimer.GetInstance ().setCallback_Inter ( Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.ID_GameEnd, callback_interstitial);
		bool inters_result = AdfurikunManagerCountTimer.GetInstance ().ShowAdfurikunIntersAd (Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.ID_GameEnd);
		if (!inters_result) {
			SetChangeGameScene ();
		}
		// Set in both cases so Update returns early while the change is pending.
		mIsEnding = true;
	}

	public void SetResultIntersAd()
	{
		// The mask stays up only when the ad actually shows, and callback_interstitial_start takes
		// it down again.
		AdfurikunManagerCountTimer.GetInstance ().setCallback_Inter ( Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.ID_GameStart, callback_interstitial_start);
		bool inters_result = AdfurikunManagerCountTimer.GetInstance ().ShowAdfurikunIntersAd (Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.ID_GameStart);
		//広告がなかったらなにもしない
		Mask.SetActive( inters_result );
	}


	/// <summary>
	/// Initials the task.
	/// </summary>
	private void InitialTask()
	{
		// With no context the task keeps whatever values it held, but SetFlagToWait is still
		// called.
		if (this.mContext != null) {
			// isNormalResult is the inverse of MovieFlag, so a movie-bonus play gives the
			// non-normal result.
			resultManagerTask.isNormalResult = !this.mContext.MovieFlag;
			resultManagerTask.okScoreOver = this.mContext.HiscoreClearFlag;
			resultManagerTask.score = this.mContext.Score;
			resultManagerTask.highscore = this.mContext.HighScore;
			resultManagerTask.RarryCount = this.mContext.RarryCount;
		}
		resultManagerTask.SetFlagToWait();
	}


	public void OnOpenDialogOpenCollection(string message, System.Action action)
	{
		// The action runs once the dialog is closed, by its close button or by a tap on the cover.
		var obj = CommonUI.OpenDialog(OpenCollectionDialogPrefab, action);
		var dialog = obj.GetComponent<OpenCollectionDialog>();
		dialog.SetMessage(message);
		dialog.AddActionCloseButton(()=> {
			dialog.Close();
            dlog("close dialog");
        });
	}

	protected void OpenUrl(string url) {
		dlog("Application.OpenURL " + url);
		Application.OpenURL (url);
	}

    /// <summary>
    /// Empty body, so every dlog call in this class has no effect.
    /// </summary>
    private static void dlog(string msg) {
    }


	//
	// Inters
	//
	private void callback_interstitial(int index, bool showed) {
		// index and showed are ignored, so the game scene starts whether or not the ad was
		// actually displayed.
		SetChangeGameScene ();
	}

	private void callback_interstitial_start(int index, bool showed) {
		Mask.SetActive (false);
	}
	private void SetChangeGameScene() {
		//inters-ResultとGesmastart が　切り替わった後の　BootとResult　もシユウリョウするようにあわせる
		GameSceneContext ctx = new GameSceneContext();
		SceneManager.ChangeScene<GameSceneContext>("GameScene", ctx, false);
		SoundManager.Stop ("bgm_menu");

	}
}
