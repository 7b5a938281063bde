/*
 * Runs one round of a ball-return game and then hands over to the result scene. Init takes pooled
 * balls and hit effects from the scene context and applies a one-use racket item. It also picks
 * one of two character setups, builds a weighted ball-type table, and starts GameRoutine as an
 * observable whose completion calls ExitScene. GameRoutine resets counters from master data, then
 * each frame ticks the opponent, sleeper, hide button and active balls until life hits zero or
 * sleep hits 100. The ball callbacks Perfect, Good and Miss change score and life, and AddScore
 * drives ball speed, injection interval, combo level and deferred difficulty rank-ups. State is
 * shared through fields and the static Instance set in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExcelMaster;
using UniLinq;
using UniRx;


public class GameScene : ManagedScene
{

	[SerializeField] protected
	Header Header;

	[SerializeField] protected
	HideButton HideButton;

	[SerializeField] public
	Animator GameStartAnimator;

	[SerializeField] public 
	Animator GameOverAnimator;

	[SerializeField] public
	GameObject GameFieldRoot;

	[SerializeField] public
	GameObject OpponentRoot;

	[SerializeField] public
	GameObject SleeperRoot1;

	[SerializeField] public
	GameObject SleeperRoot2;

	[SerializeField] public 
	GameObject[] Colliders;

	[SerializeField] public 
	GameObject[] MissPositions;

	[SerializeField] public 
	GameObject EffectRoot;

	[SerializeField] public
	GameObject TextObject;

	[SerializeField] public 
	GameObject[] ItemDialogRoot;

	[SerializeField] public
	Numerics ScoreText;

	[SerializeField] public
	Numerics BackstrokeText;

	[SerializeField] public
	Numerics ComboText;

	[SerializeField] public
	Camera[] Cameras;

	[SerializeField] public
	GameObject DangerEffect;

	[SerializeField] public
	GameObject SafeEffect;
	
	public enum GameStatus : int
	{
		NONE = 0,
		BEFORE_GAME = 1,
		ON_GAME = 2,
		AFTER_GAME = 3
	}
	
	public enum EffectType : int
	{
		PERFECT = 0,
		GOOD = 1,
		MISS = 2
	}

	private static GameScene mInstance;

	public static GameScene Instance
	{
		get {
			return mInstance;
		}
	}

	protected GameSceneContext mContext;

	protected bool mIsRunning;
	protected bool mIsPaused;

	protected GameStatus mGameState;
	public GameStatus GameState
	{
		get {
			return mGameState;
		}
	}

	/// <summary>
	/// Indexed by difficulty level; each row lists the target ids CreateBall may aim at. Levels 3
	/// and 4 share the same four targets.
	/// </summary>
	protected readonly int[][] TARGET_ID_TABLE = {new int[] {0}, new int[] {0,1}, new int[] {0,1,2}, new int[] {0,1,2,3}, new int[] {0,1,2,3}};

	/// <summary>
	/// Collects the GameRoutine and BGM-switch subscriptions made in Init so Dispose can release
	/// them together.
	/// </summary>
	protected CompositeDisposable mEventResources = new CompositeDisposable ();

	// ボール表示部を管理
	protected BallManager mBallManager;
	// エフェクト表示部を管理
	protected EffectManager mPerfectEffectManager;
	protected EffectManager mGoodEffectManager;
	protected EffectManager mMissEffectManager;
	
	// 寝顔ラインを管理
	protected Sleeper mSleeper;
	protected OpponentText mTextRoot;
	protected GameObject mSleeperRoot;

	// 隠れモード中か否か
	protected bool mInHideMode;
	public bool InHideMode {
		get {
			return mInHideMode;
		}
	}

	// 難易度
	protected int mDifficultyLevel;
	public int DifficultyLevel {
		get {
			return mDifficultyLevel;
		}
	}

	protected int mLife;
	public int Life
	{
		get {
			return mLife;
		}
	}

	protected int mComboLevel;
	protected int mMaxCombo;

	protected long mScore;

	protected int mInjection;
	protected int mBackstroke;
	protected int mBackstrokeCombo;
	protected int mCombo;
	protected int mBaseAddScore;

	protected float mBallSpeed;

	protected float mMissSleepUpParam;
	protected float mSleepUpParam;

	public BallManager BallManager {
		get {
			return mBallManager;
		}
	}

	/// <summary>
	/// Balls taken from the pool and not yet returned; GameRoutine returns those reporting IsDone,
	/// and ClearDisplayedBall returns all of them.
	/// </summary>
	protected List<Ball> mActiveBallList = new List<Ball> ();

	public List<Ball> ActiveBallList {
		get {
			return mActiveBallList;
		}
	}

	public float SleepUpParam {
		get {
			return mSleepUpParam;
		}
	}

	protected int mRollingBorder;
	protected int mHarfAsleepBorder;
	protected int mRollingPenalty;
	protected int mHarfAsleepPenalty;
	protected int mRollingProbability;

	public int RollingBorder {
		get {
			return mRollingBorder;
		}
	}

	public int HarfAsleepBorder {
		get {
			return mHarfAsleepBorder;
		}
	}

	public int RollingPenalty {
		get {
			return mRollingPenalty;
		}
	}

	public int HarfAsleepPenalty {
		get {
			return mHarfAsleepPenalty;
		}
	}

	public int RollingProbability {
		get {
			return mRollingProbability;
		}
	}

	protected bool mIsExecRankUp;

	public bool IsExecRankUp {
		get {
			return mIsExecRankUp;
		}
	}

	protected float mSleepInhibitRate;
	public float SleepInhibitRate {
		get {
			return mSleepInhibitRate;
		}
	}

	protected float mScoreBonusRate;

	protected float mBallColliderRate;

	protected int mHideRecoverParam;
	public int HideRecoverParam {
		get {
			return mHideRecoverParam;
		}
	}

	/// <summary>
	/// Score thresholds consumed front to back by AddScore, which removes at most one per hit, so a
	/// score jumping past two thresholds shows the second comment on the next hit.
	/// </summary>
	protected List<int> mScoreCommentTable = new List<int> () {
		10000,
		20000,
		30000,
		40000,
		50000,
	};

	/// <summary>
	/// Each byte is an index into MstBallDataList, repeated that entry's percent times, so a
	/// uniform pick is a weighted pick; percents 3 and 1 give {0,0,0,1} and type 0 three times in
	/// four.
	/// </summary>
	protected byte[] mBallLotteryTbl;

	public GameObject SleeperRoot {
		get {
			return mSleeperRoot;
		}
	}


	public Sleeper Sleeper {
		get {
			return mSleeper;
		}
	}

	/// <summary>
	/// Gates Miss handling and tapping, so neither has effect once the round is lost.
	/// </summary>
	public bool IsSleeping {
		get {
			return 0 < mLife && Sleeper.Sleep < 100;
		}
	}

	public override void Awake ()
	{
		base.Awake ();
		// Set before Init runs so other objects can reach the scene through Instance.
		mInstance = this;
		SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().HideAdfurikunBannerAll();
		SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunBannerAd(SceneGame.Common.AdfurikunManagerCountTimer.BannerID.play_header);
	}

	/// <summary>
	/// Pausing freezes Time.timeScale; the GameRoutine game-over block also waits while mIsPaused
	/// is set.
	/// </summary>
	public override void OnApplicationPause (bool isPause)
	{
		if (isPause) {
			Pause ();
		}
		else {
			Unpause ();
		}
	}

	public override void SetContext (ManagedSceneContext context)
	{
		mContext = (GameSceneContext)context;
	}

	/// <summary>
	/// Must run before GameRoutine, which relies on the managers, mTextRoot, mSleeper and the
	/// lottery table created here.
	/// </summary>
	public override IEnumerator Init ()
	{
		GameSceneContext context = mContext;
		List<Ball> balls = context.BallList;
		List<Effect> perfectEffecets = context.PerfectEffectList;
		List<Effect> goodEffecets = context.GoodEffectList;
		List<Effect> missEffecets = context.MissEffectList;
		// The three effect lists are indexed with the same i, so each needs at least as many
		// entries as the ball list.
		int count = balls.Count;
		{
			var bm = mBallManager = new BallManager (balls.Count);
			var gm = mGoodEffectManager = new EffectManager (balls.Count);
			var pm = mPerfectEffectManager = new EffectManager (balls.Count);
			var mm = mMissEffectManager = new EffectManager (balls.Count);
			StartCoroutine (PlayBGM ());
			GoogleAnalyticsWrapper.OnTrackScreenview ("GamePlay");
			GameStartAnimator.Play ("GmaeStartEffect");
			ComboText.gameObject.SetActive (false);
			SoundManager.Play ("jingle_gamestart");
			PlayerData.Save();
		
			{
				for (var i = 0; i < count; i++) {
					var ball = balls [i];
					ball.Setup (i, GameFieldRoot, null, null, false);
					ball.OnPerfect = Perfect;
					ball.OnGood = Good;
					ball.OnMiss = Miss;
					bm.Add (ball);

					var perfectEffect = perfectEffecets [i];
					perfectEffect.Initialize (pm, "PerfectEffect");
					perfectEffect.Setup (i, EffectRoot, null, null, false);
					pm.Add (perfectEffect);

					var goodEffect = goodEffecets [i];
					goodEffect.Initialize (gm, "GoodEffect");
					goodEffect.Setup (i, EffectRoot, null, null, false);
					gm.Add (goodEffect);

					var missEffect = missEffecets [i];
					missEffect.Initialize (mm, "MissEffect");
					missEffect.Setup (i, EffectRoot, null, null, false);
					mm.Add (missEffect);
				}
			}

			// アイテム関係の初期化
			const int changeRate = 5;
			mSleepInhibitRate = 1.0f;
			mScoreBonusRate = 1.0f;
			mBallColliderRate = 1.0f;
			SafeEffect.SetActive(false);
			DangerEffect.SetActive(false);
			// -1 means no item. The item is reset to -1 and saved below, so it only applies to
			// this round.
			if (PlayerData.RacketType != -1)
			{
				ExcelMaster.SettingData mstSettings = ExcelMasterData.MstSettingData;
				// (RacketType - 1) % 3 maps 1 and 4 to dialog 0, 2 and 5 to dialog 1, 3 and 6 to
				// dialog 2, so the full and mini racket of one metal share a dialog.
				GameObject usedItemDialogObject = ItemDialogRoot[(PlayerData.RacketType - 1) % 3];
				usedItemDialogObject.SetActive(true);
				ItemDialog itemDialog = usedItemDialogObject.GetComponent<ItemDialog>();
				switch (PlayerData.RacketType)
				{
					case 1:
						mScoreBonusRate = mstSettings.goldStrongRate;
						StartCoroutine(itemDialog.SetText("金のラケット利用！\nスコア2倍！"));
						break;
					case 2:
						mBallColliderRate = mstSettings.silverStrongRate;
						StartCoroutine(itemDialog.SetText("銀のラケット利用！\n当たり判定1.5倍！"));
						break;
					case 3:
						mSleepInhibitRate = mstSettings.copperStrongRate;
						StartCoroutine(itemDialog.SetText("銅のラケット利用！\n寝ている人が\n起きづらくなった！"));
						break;
					case 4:
						mScoreBonusRate = mstSettings.goldWeakRate;
						StartCoroutine(itemDialog.SetText("金のラケットミニ利用！\nスコア1.5倍！"));
						break;
					case 5:
						mBallColliderRate = mstSettings.silverWeakRate;
						StartCoroutine(itemDialog.SetText("銀のラケットミニ利用！\n当たり判定1.2倍！"));
						break;
					case 6:
						mSleepInhibitRate = mstSettings.copperWeakRate;
						StartCoroutine(itemDialog.SetText("銅のラケットミニ利用！\n寝ている人が\n起きづらくなった！"));
						break;
				}
				PlayerData.RacketType = -1;
				PlayerData.Save();
			}

			// With changeRate 5 the alternate setup (Chara02 text, SleeperRoot1, isChange passed
			// to opponent and sleeper) is used in 5 of 100 draws; the choice is stored in
			// PlayCharacterType.
			bool isChange = UnityEngine.Random.Range (0, 100) < changeRate;
			PlayerData.PlayCharacterType = isChange ? 1 : 0;

			var opponent = context.Opponent;
			opponent.Setup (0, OpponentRoot, null, "GameBehind", isChange);
			opponent.gameObject.SetActive (true);

			opponent.SetStatus(Opponent.CharaState.START);

			string charaName = isChange ? "Chara02" : "Chara01";
			mTextRoot = TextObject.transform.FindChild(charaName).GetComponent<OpponentText>();
			mTextRoot.Init();

			var sleeper = mSleeper = context.Sleeper;
			mSleeperRoot = isChange ? SleeperRoot1 : SleeperRoot2;
			mSleeperRoot.SetActive(true);
			sleeper.Setup (0, mSleeperRoot, null, null, isChange);
			mSleeperRoot.GetComponent<Animator>().Play("SleeperEffectOff");

			List<BallData> mstBalls = ExcelMasterData.MstBallDataList;
			// The table length is the sum of all percents, so the percents need not add up to 100.
			int sum = mstBalls.Select(e => e.percent).Sum();
			mBallLotteryTbl = new byte[sum];
			// top marks the start of the current ball's run; after entry i it advances by that
			// entry's percent, so runs sit back to back.
			for (int mstBallDataLength = mstBalls.Count
				, top = 0
				, i = 0
				; i < mstBallDataLength
				; i++
			) {
				int ratio = mstBalls[i].percent;
				for (int j = 0; j < ratio; j++) {
					mBallLotteryTbl[top + j] = (byte)i;
				}
				top += ratio;
			}
		}
		// Cameras get depths 2, 1, 0 and lower in array order, so the first camera renders last
		// and on top.
		int depth = 2;
		foreach (Camera camera in Cameras)
		{
			camera.depth = depth;
			depth -= 1;
		}

		// When GameRoutine ends (mIsRunning cleared) the completion handler moves to the result
		// scene; an exception is only logged, so ExitScene does not run in that case.
		Observable.FromCoroutine (GameRoutine)
			.Subscribe (_ => {
			}, ex => {
				Debug.LogError (ex.StackTrace);
			}, () => ExitScene ()
			)
			.AddTo (mEventResources);

		// Samples mLife every frame and skips values above 1; the first value of 1 or less
		// switches the BGM once, matching the choice in OnExitHideMode.
		Observable.EveryUpdate ()
			.Select (_ => mLife)
			.SkipWhile (l => 1 < l)
			.Take (1)
			.Subscribe (_ =>
			{
				SoundManager.StopBGM ();
				SoundManager.Play ("bgm_game2");
			})
			.AddTo (mEventResources);

		yield break;
	}

	protected IEnumerator PlayBGM ()
	{
		// WaitForSeconds uses scaled time, so a pause during these two seconds delays the music.
		yield return new WaitForSeconds(2f);
		SoundManager.Play ("bgm_game1");
	}

	public override IEnumerator Unload ()
	{
		yield break;
	}

	/// <summary>
	/// Releases the subscriptions, the ball pool and the scene context; mContext is nulled
	/// afterwards, so later calls that read it fail.
	/// </summary>
	public override IEnumerator Dispose ()
	{
		mEventResources.Dispose ();
		mEventResources.Clear ();
		mBallManager.Dispose ();
		mContext.Dispose ();
		mContext = null;
		yield break;
	}

	public override void OnDestroy ()
	{
		Dispose ();
	}

	/// <summary>
	/// Range(0, 80) returns 0 to 79, so the result is true with chance num/80; num 20 gives 25
	/// percent.
	/// </summary>
	public static bool GetPercentRand (int num) {
		return UnityEngine.Random.Range (0, 80) < num;
	}

	public void Stop () {
		mIsRunning = false;
	}

	/// <summary>
	/// Free targets are the level's targets minus those held by untapped active balls, shuffled by
	/// random Guid order. At level 2 with untapped balls on 0 and 2, only target 1 is left; with
	/// none free, no ball is launched.
	/// </summary>
	public void CreateBall ()
	{
		int[] targetIds = TARGET_ID_TABLE [mDifficultyLevel];
		int[] activeTargetIds = mActiveBallList.Where (b => !b.IsTapped).Select (b => b.TargetId).ToArray ();
		int[] freeTargetIds = targetIds.Except (activeTargetIds).Distinct ().ToArray ();
		int[] shuffledTargetIds = freeTargetIds.OrderBy (_ => Guid.NewGuid ()).ToArray ();
		if (0 < shuffledTargetIds.Length) {
			Ball output = mBallManager.GetNextInstance ();
			output.SetTarget (mDifficultyLevel, shuffledTargetIds [0]);
			// Uniform index into the weighted table picks the ball type.
			byte ballNo = mBallLotteryTbl [UnityEngine.Random.Range (0, mBallLotteryTbl.Length)];
			output.SetType (ballNo);
			output.SetSpeed (mBallSpeed);
			output.SetScale(mBallColliderRate);
			output.SetTweenScale (0.4f, 1f);
			mActiveBallList.Add (output);
			// mInjection counts launched balls only.
			mInjection++;
			SoundManager.Play ("se_shot3");
		}
	}

	/// <summary>
	/// All displayed balls go straight back to the pool, including ones still in flight.
	/// </summary>
	public void OnEnterHideMode ()
	{
		mInHideMode = true;
		ClearDisplayedBall ();
		mSleeper.CheckRecoverHide ();
		SoundManager.StopBGM ();
		SoundManager.Play ("bgm4");
		mContext.Opponent.SetStatus (Opponent.CharaState.COUNT);
		mTextRoot.eraseText ();
	}

	public void OnExitHideMode()
	{
		mInHideMode = false;
		mSleeper.stateUpdate(false);
		mSleeper.IsRecoverHide = false;
		SoundManager.StopBGM();
		mContext.Opponent.SetStatus(Opponent.CharaState.WAIT);
		if (1 < mLife) {
			SoundManager.Play ("bgm_game1");
		} else {
			SoundManager.Play ("bgm_game2");
		}
		SafeEffect.SetActive (false);
		// Restores the SafeEffect sprite colour and scale in case hide mode changed them.
		SafeEffect.GetComponent <UISprite> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		SafeEffect.GetComponent<UISprite>().transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// Resets every counter for a fresh round. SetDifficulty(0) shows level text through mTextRoot,
	/// which Init sets.
	/// </summary>
	protected IEnumerator GameRoutine ()
	{
		GameSceneContext context = mContext;

		BallManager bm = mBallManager;
		var opponent = context.Opponent;

		SetDifficulty (0);
		mLife = 3;
		mCombo = 0;
		mComboLevel = 0;
		mMaxCombo = 0;
		mInjection = 0;
		mBackstroke = 0;
		mBackstrokeCombo = 0;
		mSleepUpParam = ExcelMasterData.MstGameLevelDataList [0].sleepUpParam;
		mMissSleepUpParam = ExcelMasterData.MstSettingData.missSleepUpNum;
		mRollingBorder = (int)ExcelMasterData.MstSettingData.rollingBorder;
		mHarfAsleepBorder = (int)ExcelMasterData.MstSettingData.harfAsleepBorder;
		mRollingPenalty = (int)ExcelMasterData.MstSettingData.rollingPenalty;
		mHarfAsleepPenalty = (int)ExcelMasterData.MstSettingData.harfAsleepPenalty;
		mRollingProbability = (int)ExcelMasterData.MstSettingData.rollingProbability;
		mHideRecoverParam = (int)ExcelMasterData.MstSettingData.hideSleepRecover;
		mScore = PlayerData.Score = 0;
		mBaseAddScore = 0;
		mBallSpeed = 0;
		PlayerData.HiscoreClearFlag = false;

		// The starting interval is stored as the initial value minus the minimum.
		opponent.SetInjectionInterval (ExcelMasterData.MstSettingData.initialInterval - ExcelMasterData.MstSettingData.minimumInterval);
		Header.StartListening (this);

		if (! PlayerData.TutorialDisplayed)
		{
			LazyTask<Unit> tutorial = Observable.FromCoroutine (TutorialRoutine).ToLazyTask();
			yield return tutorial.Start();
			// Rethrowing sends a tutorial failure to the observable's error handler in Init.
			if (tutorial.Exception != null)
			{
				throw tutorial.Exception;
			}
			PlayerData.TutorialDisplayed = true;
		}
		
		mIsRunning = true;
		mGameState = GameStatus.BEFORE_GAME;
		// The round stays BEFORE_GAME for 1.25 seconds, during which nothing is ticked.
		Productor.Instance.GameStart (null);
		
		yield return new WaitForSeconds(1.25f);
		mGameState = GameStatus.ON_GAME;
		while (mIsRunning) {
			// Unity's random generator is reseeded each frame from the game time.
			UnityEngine.Random.seed = (int)(UnityEngine.Time.time * 100000);
			if (mGameState == GameStatus.ON_GAME) {
				opponent.Tick ();
				mSleeper.Tick ();
				HideButton.Tick ();
				mActiveBallList.ForEach(b => b.Tick());
				// 削除
				for(var n = 0; n < mActiveBallList.Count; n++) {
					var bs = mActiveBallList[n];
					if(bs.IsDone) {
						bm.FreeObject(bs);
						mActiveBallList.RemoveAt(n);
						// Steps back after RemoveAt so the element that shifted into slot n is not
						// skipped.
						n--;
					}
				}
				// The rank-up is held until no untapped ball is left, so colliders and target ids
				// never change under balls aimed at the old level.
				if (mIsExecRankUp) {
					if(mActiveBallList.Where(b => !b.IsTapped).Count() == 0) {
						SetDifficulty(mDifficultyLevel + 1);
						mIsExecRankUp = false;
					}
				}
				// Setting AFTER_GAME inside this block leaves the ON_GAME branch, so the game-over
				// sequence runs once. The loop keeps yielding until Productor's GameOver callback
				// clears mIsRunning.
				if (mLife == 0 || mSleeper.Sleep == 100) {
					if (! mIsPaused) {
						opponent.SetStatus(Opponent.CharaState.MISS);
						GameOverAnimator.Play ("GameOverEffect");
						mSleeper.gainSleep (1000f);
						SoundManager.StopBGM();
						SoundManager.Play ("jingle_gameover");
						mGameState = GameStatus.AFTER_GAME;
						mTextRoot.eraseText();
						mTextRoot.remove ();
						yield return new WaitForSeconds(4.5f);
						// Results are written to PlayerData before leaving, since ExitScene passes
						// the result scene an empty context.
						PlayerData.Score = mScore;
						PlayerData.CollectionScore = mScore;
						if (mScore > PlayerData.HiScore) {
							PlayerData.HiscoreClearFlag = true;
							PlayerData.HiScore = mScore;
						}
						PlayerData.RarryCount = mBackstroke;
						PlayerData.ComboCount = mMaxCombo;
						PlayerData.PlayCount++;
						PlayerData.Save();
						Productor.Instance.GameOver (() => {
							mIsRunning = false;
						});
					}
				}
			}
			yield return null;
		}
		yield break;
	}

	protected IEnumerator TutorialRoutine()
	{
		yield break;
	}

	/// <summary>
	/// Perfect and Good differ only in the effect pool and the magnification flag passed to
	/// AddScore.
	/// </summary>
	protected void Perfect(Ball ball)
	{
		PlayEffect(mPerfectEffectManager.GetNextInstance(), ball);
		PlayBallEffect(Ball.CharaState.SUCCESS, ball);
		mSleeper.gainSleep(mSleepUpParam);
		AddScore(ball, true);
	}
	protected void Good(Ball ball)
	{
		PlayEffect(mGoodEffectManager.GetNextInstance(), ball);
		PlayBallEffect(Ball.CharaState.SUCCESS, ball);
		mSleeper.gainSleep(mSleepUpParam);
		AddScore(ball, false);
	}
	/// <summary>
	/// Any miss resets the combo. Life is lost only for balls not marked Success and is clamped at
	/// 0. The fail animation is skipped for balls that left the screen.
	/// </summary>
	protected void Miss(Ball ball)
	{
		if(IsSleeping) {
			mCombo = 0;
			mComboLevel = 0;
			ComboText.gameObject.SetActive (false);
			if(!ball.Success) {
				// ダメージを与える
				mLife -= ball.LifeDamage;
				if(0 > mLife) {
					mLife = 0;
				}
			}
			if(!ball.IsOutOfScreen) {
				PlayBallEffect(Ball.CharaState.FAIL, ball);
			}
			PlayEffect(mMissEffectManager.GetNextInstance(), ball);
			mSleeper.gainSleep(mMissSleepUpParam);
			if(0 < mLife)
			{
				// 反応を促すメッセージを表示
				mTextRoot.viewMissText();
			}
		}
	}

	protected void PlayBallEffect(Ball.CharaState state, Ball ball)
	{
		ball.SetStatus(state);
	}

	/// <summary>
	/// Successful or tapped balls show the effect where the ball is. Otherwise it uses the child of
	/// this level's MissPositions entry named after the target id, e.g. target 2 uses child "2".
	/// </summary>
	protected void PlayEffect(Effect effect, Ball ball)
	{
		var position =
			(ball.Success || ball.IsTapped) ? ball.Position : MissPositions[mDifficultyLevel].transform.FindChild(ball.TargetId.ToString()).position;
		effect.SetPosition(position);
		effect.Show();
	}
	
	/// <summary>
	/// Combo is capped at 999. Every speedResetComboNum combos, speed and the backstroke combo
	/// reset. Every speedUpBackstrokeNum backstroke-combo hits, speed rises. Every
	/// speedUpBackstrokeNum total returns, base score rises and the injection interval shrinks, but
	/// not below minimumInterval.
	/// </summary>
	protected void AddScore(Ball ball, bool isPerfect = true)
	{
		SettingData mstSettings = ExcelMasterData.MstSettingData;
		List<GameLevelData> mstGameLevels = ExcelMasterData.MstGameLevelDataList;
		List<ComboLevelData> mstComboLevels = ExcelMasterData.MstComboLevelDataList;
		mCombo++;
		if (999 < mCombo)
		{
			mCombo = 999;
		}

		// bak追加
		mBackstroke++;
		mBackstrokeCombo++;
		if(mCombo > mMaxCombo) {
			mMaxCombo = mCombo;
		}
		// コンボのリセットの処理
		if(mCombo % mstSettings.speedResetComboNum == 0) {
			mBallSpeed = 0;
			mBackstrokeCombo = 0;
		}
		if(mBackstrokeCombo % mstSettings.speedUpBackstrokeNum == 0 && 0 < mBackstrokeCombo) {
			mBallSpeed += mstSettings.subBallInterval;
		}
		if(mBackstroke % mstSettings.speedUpBackstrokeNum == 0) {
			mBaseAddScore += mstSettings.addScoreByDifficulty;
			Opponent opponent = mContext.Opponent;
			float interval = opponent.InjectionInterval - mstSettings.subInterval;
			if(mstSettings.minimumInterval > interval) {
				interval = mstSettings.minimumInterval;
			}
			opponent.SetInjectionInterval(interval);
		}

		// Difficulty and combo level only advance on an exact match with the current level's
		// threshold and never past the last master row.
		if (mstGameLevels.Count - 1 > mDifficultyLevel && mBackstroke == mstGameLevels[mDifficultyLevel].backstroke)
		{
			mIsExecRankUp = true;
		}
		
		if (mstComboLevels.Count - 1 > mComboLevel && mCombo == mstComboLevels[mComboLevel].combo)
		{
			mComboLevel += 1;													
		}

		// パーフェクトかをみて、スコアに倍率をかける
		float magnification = (
			isPerfect
			? mstSettings.perfectMagnification
			: mstSettings.goodMagnification
		);
		// Example: ball score 100, base 20, perfect magnification 2, combo magnification 1.5,
		// bonus 1 gives 120 * 2 * 1.5 = 360, with any fraction truncated by the long cast.
		long addScore = (long)(((float)ball.Score + mBaseAddScore) * magnification * mstComboLevels[mComboLevel].magnification * mScoreBonusRate);
		mScore += addScore;
		ScoreText.Text = mScore.ToString();
		BackstrokeText.Text = mBackstroke.ToString();
		// A single hit is not shown as a combo; the counter appears from 2.
		if(2 <= mCombo) {
			ComboText.gameObject.SetActive (true);
			ComboText.Text = mCombo.ToString();
		}

		if(0 < mScoreCommentTable.Count() && mScoreCommentTable.First() <= mScore) {
			// スコアコメント表示
			mTextRoot.viewScoreText();
			mScoreCommentTable.RemoveAt(0);
		}
	}

	/// <summary>
	/// Only the collider object for the new level stays active, and the level's sleepUpParam
	/// replaces the current one.
	/// </summary>
	protected void SetDifficulty (int difficulty)
	{
		List<GameLevelData> mstGameLevels = ExcelMasterData.MstGameLevelDataList;
		foreach (GameObject gameObject in Colliders) gameObject.SetActive (false);
		Colliders[difficulty].SetActive (true);
		mDifficultyLevel = difficulty;
		mSleepUpParam = mstGameLevels[mDifficultyLevel].sleepUpParam;
		mTextRoot.viewLevelText (mDifficultyLevel);
	}

	protected void ClearDisplayedBall ()
	{
		mActiveBallList.ForEach (ball => mBallManager.FreeObject(ball));
		mActiveBallList.Clear ();
	}

	protected void Pause ()
	{
		mIsPaused = true;
		Time.timeScale = 0.0f;
	}

	protected void Unpause ()
	{
		if (mIsPaused) {
			Time.timeScale = 1.0f;
			mIsPaused = false;
		}
	}

	protected void ExitScene ()
	{
		SoundManager.StopBGM ();

		ResultSceneContext context = new ResultSceneContext ();
		SceneManager.ChangeScene("ResultScene", context);
	}

	/// <summary>
	/// Casts a ray from the pointer up to 100 units. Among untapped balls hit through a
	/// TouchCollider, it taps the one whose animation has run furthest. The Ball component sits
	/// three parents above the collider, and a ball at normalized time 0 is never chosen.
	/// </summary>
	public void SelectHitBall() {
		if (IsSleeping) {
			Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
			RaycastHit[] hit = Physics.RaycastAll (ray, 100.0f);
			Ball target = null;
			float nearBallTime = 0.0f;
			foreach (RaycastHit hitObj in hit)// hitオブジェクトを回す
			{
				if (hitObj.collider.name == "TouchCollider") {
					Ball ball = hitObj.collider.transform.parent.transform.parent.transform.parent.GetComponent<Ball>();
					if (!ball.IsTapped && nearBallTime < ball.GetAnimationNormalizedTime()) {
						target = ball;
						nearBallTime = ball.GetAnimationNormalizedTime();
					}
				}
			}
			if (target != null) 	{
				target.Tap();
			}
		}
	}
}
