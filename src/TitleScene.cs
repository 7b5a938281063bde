using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// タイトルシーン
/// </summary>
public class TitleScene : ManagedScene
{
	/// <summary>
	/// プレイヤーアニメーションの遅延時間
	/// </summary>
	public const float PLAYER_ANIMATION_SLEEP_TIME = 30f;
	/// <summary>
	/// アプリアイコンURL
	/// </summary>
	private const string APP_ICON_URL = "https://play.google.com/store/apps/developer?id=Example%20Studio&hl=ja";
	/// <summary>
	/// YoutubeURL
	/// </summary>
	private const string YOUTUBE_URL = "https://www.youtube.com/user/examplechannel";
	/// <summary>
	/// アイテム選択ダイアログのプレハブ
	/// </summary>
	[SerializeField]
	protected GameObject ItemSelectDialogPrefab;
	/// <summary>
	/// アイテム要素のプレハブ
	/// </summary>
	[SerializeField]
	protected GameObject ItemElementPrefab;

	[SerializeField]
	protected AlviZa.NumberUISprite hiscoreNumberUISprite;
	[SerializeField]
	private GameObject GameOperationDialog;

	[SerializeField]
	private Animator Player;
	[SerializeField]
	private Animator Tomikku;

	[SerializeField]
	private GameObject Mask;

	private static bool mGameTutorialDisplayed = false;
	private float mOldPlayerTime = 0f;

	protected TitleSceneContext mContext;
	static bool mIsInit = true;

	public AndroidBackButtonController BackButton { get; private set; }
	
	protected bool fAdInterstitialShowing = false;
	protected bool AdInterstitialShowing
	{
		get
		{
			bool showing = fAdInterstitialShowing;
			if(SceneGame.BootAdfurikunTask.GetInstance() != null &&
				SceneGame.BootAdfurikunTask.GetInstance().isExitPhase() == false)
			{
				showing = true;
			}
			return showing;
		}
	}

	public override void Awake()
	{
		base.Awake();
		CommonUI.Instance.Background.SetActive(true);
		BackButton = new AndroidBackButtonController(gameObject);
		
		SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().HideAdfurikunBannerAll();
		SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunBannerAd(SceneGame.Common.AdfurikunManagerCountTimer.BannerID.title_header);
		SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunBannerAd(SceneGame.Common.AdfurikunManagerCountTimer.BannerID.title_footer);
	}
	
	public override void Start()
	{
		base.Start();

		hiscoreNumberUISprite.SetNumberValue("number_00_l_blue0", PlayerData.HiScore, AlviZa.NumberUISprite.AlignmentType.Right, false);
		Player.Play("Char01Count");
		Tomikku.Play("SleeperEffectOff");
		CallbackClosedInterstitial(0,false);
	}

	public override void SetContext(ManagedSceneContext context)
	{
	}

	public override IEnumerator Init()
	{
		//広告がない状態である場合、必要な物をロードしておく
		if(mIsInit)
		{
			yield return Application.LoadLevelAdditiveAsync("AdIntersitialScene");
			mIsInit = false;
		}

		Mask.SetActive(false);

		GoogleAnalyticsWrapper.OnTrackScreenview("Title");
		SoundManager.Play("bgm_menu", false, 2);
		yield break;
	}

	public override IEnumerator Unload()
	{
		yield break;
	}

	public override IEnumerator Dispose()
	{
		yield break;
	}


	public void OnClickGameStartButton()
	{
		if(AdInterstitialShowing) return;

		SoundManager.Play("se_decision", false, 2);
		GoogleAnalyticsWrapper.OnTrackEvent("Title", "StartButton", "MainScreen", 0);
		
		// テロップ表示済み
		if(mGameTutorialDisplayed)
		{
			GameSceneContext context = new GameSceneContext();
			
			SceneManager.ChangeScene<GameSceneContext>("GameScene", context, false);
			SoundManager.Stop("bgm_menu");
		}
		else
		{
			GoogleAnalyticsWrapper.OnTrackScreenview("Help");
			var lockToken = CommonUI.UILock();
			var tutorialDialog = CommonUI.OpenDialog(GameOperationDialog, () =>
			{
				// テロップ表示済みフラグを立てて、
				// 各シーンに遷移
				mGameTutorialDisplayed = true;

				lockToken.Dispose();
			}, true).GetComponent<GameOperationDialog>();
		}
	}


	public void OnClickCollectionButton()
	{
		if(AdInterstitialShowing) return;

		SoundManager.Play("se_decision", false, 2);
		
		CollectionSceneContext context = new CollectionSceneContext();
		GoogleAnalyticsWrapper.OnTrackEvent("Title", "CollectionButton", "MainScreen", 0);

		SceneManager.ChangeScene<CollectionSceneContext>("CollectionScene", context, false);
	}

	public void OnClickAppIconButton()
	{
		if(AdInterstitialShowing) return;

		GoogleAnalyticsWrapper.OnTrackEvent("Title", "HouseAdButton", "MainScreen", 0);
		OpenUrl(APP_ICON_URL);
	}

	public void OnClickYoutubeButton()
	{
		if(AdInterstitialShowing) return;

		GoogleAnalyticsWrapper.OnTrackEvent("Title", "YouTubeButton", "MainScreen", 0);
		OpenUrl(YOUTUBE_URL);
	}

	//-----------------------------------------------------------------------
	//  Url
	//-----------------------------------------------------------------------
	protected void OpenUrl(string url)
	{
		dlog("Application.OpenURL " + url);
		Application.OpenURL(url);
	}
	
	void CallbackClosedInterstitial(int index, bool showed)
	{
		fAdInterstitialShowing = false;
		
		BackButton.AddCallback(() => 
		{
			fAdInterstitialShowing = true;
			SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().setCallback_Inter(Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.BackPage, CallbackClosedInterstitial);
			if(!SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunIntersAd(Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.BackPage))
				CallbackClosedInterstitial(0,false);
		},true);
	}

	public override void Update()
	{
		base.Update();

		MoveAnimationPlayer(Player,
			"Base Layer.Char01Count",
			"Char01Count",
			ref mOldPlayerTime);

		MoveAnimationTomikku(Tomikku,
				"Base Layer.SleeperEffectOff",
				"SleeperEffectOff");
	}

	public static void MoveAnimationTomikku(Animator animator, string name, string stateName)
	{
		var nowTomikkuState = animator.GetCurrentAnimatorStateInfo(0);
		if ((nowTomikkuState.nameHash == Animator.StringToHash(name))
			&& (nowTomikkuState.normalizedTime >= 1))
		{
			animator.Play(stateName, 0, (nowTomikkuState.normalizedTime - 1f));
		}
	}



	public static void MoveAnimationPlayer(Animator animator, string name, string stateName, ref float oldTime)
	{
		if (oldTime == 0)
		{
			var nowPlayerState = animator.GetCurrentAnimatorStateInfo(0);
			if ((nowPlayerState.nameHash == Animator.StringToHash(name))
				&& (nowPlayerState.normalizedTime >= 1))
			{
				oldTime = Time.time;
				animator.gameObject.SetActive(false);
			}
		}

		else if (Time.time - oldTime >= PLAYER_ANIMATION_SLEEP_TIME)
		{
			animator.gameObject.SetActive(true);
			animator.Play(stateName);
			oldTime = 0;
		}
	}

	private static void dlog(string msg)
	{
#if UNITY_EDITOR || ALWAYS_DEBUG
		Debug.Log("<color=blue>TitleScene::" + msg + "</color>");
#endif
	}
}



public class TitleSceneContext : ManagedSceneContext, IDisposable
{
	protected long fHighScore;

	public TitleSceneContext()
	{
		fHighScore = PlayerData.HiScore;
	}

	public TitleSceneContext(long iHighScore)
	{
		fHighScore = iHighScore;
	}

	public long HighScore
	{
		get { return fHighScore; }
	}

	public void Dispose()
	{
		Dispose(true);
	}

	public override IEnumerator PreLoad()
	{
		yield break;
	}

	
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
		}
	}
}
