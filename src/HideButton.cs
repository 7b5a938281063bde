/*
 * Limits how long the player can hide and how soon they can hide again. A press while the game is
 * running enters hide mode only when mCanPush is set; release, or Update once the hold exceeds
 * mMaxHideLength, exits it and stamps mStartTime. Update then refills the gauge with the seconds
 * since that stamp and restores mCanPush once mRehideTime has passed. Tick, run each frame, pulses
 * the button and shows the danger effect while the sleeper is in danger and a hide is available,
 * and undoes this otherwise.
 */
using UnityEngine;
using UniRx;

public class HideButton : MonoBehaviour
{
	[SerializeField] protected Gauge Gauge;

	protected bool mIsPressed;

	/// <summary>
	/// 隠れる行為を始めた時刻
	/// </summary>
	protected float mStartTime;

	/// <summary>
	/// 隠れる事のできる最大秒数
	/// </summary>
	protected float mMaxHideLength;

	/// <summary>
	/// 再び隠れる事のできるまで回復するのにかかる時間
	/// </summary>
	protected float mRehideTime;

	/// <summary>
	/// 隠れる事がが可能的化
	/// このフラグを用いて、隠れ行為の連続秒数を制限する
	/// このフラグが True の時に、連続的に隠れる事ができない。
	/// このフラグを　True にセットするには、 mRehideTime の時間だけ
	/// ボタンを押さないでいる。
	/// </summary>
	protected bool mCanPush;


	/// <summary>
	/// 以下の３つのメンバ変数に関して
	/// 危険信号が出ているときにボタンを滲みたく動かす為の値
	/// </summary>
	/// 
	protected GameObject mTweenObject;
	protected TweenScale mTween;
	protected bool mIsTweenAnimation;
	protected float mTweenScale;
	protected float mTweenDuration; 

	/// <summary>
	/// Singleton
	/// </summary>
	public HideButton Instance { get; private set; }

	public bool IsTweenAnimation {
		set {
			mIsTweenAnimation = value;
		}
	}

    void Awake()
	{
		Instance = this;
        // Settings are in milliseconds; dividing by 1000 gives seconds to compare with Time.time,
        // so 3000 becomes 3.0.
        mMaxHideLength = ExcelMasterData.MstSettingData.maxHideTime / 1000.0f;
        mRehideTime = ExcelMasterData.MstSettingData.rehideTime / 1000.0f;

        GameObject obj = transform.FindChild("HideOn").gameObject;
		NGUIEventBridge bridge = obj.GetComponent<NGUIEventBridge>();
		bridge.onPress = this.OnPressHideButton;

        // The gauge starts full with mCanPush set, so the first hide is available at once.
        var time = mRehideTime;
        this.Gauge.Current = time;
        this.Gauge.Max = time;
        mCanPush = true;

		/// For Tween init
		mTweenObject = transform.FindChild("HideOn").gameObject;
		// The configured target scale and duration are read before TweenScale.Begin retargets this
		// object's tween to scale one with zero duration, which also resets the button's size.
		mTweenScale = mTweenObject.GetComponent<TweenScale> ().to.x;
		mTweenDuration = mTweenObject.GetComponent<TweenScale> ().duration;
		mTween = TweenScale.Begin(mTweenObject, 0.0f, new Vector3(1, 1, 1));
	}


	protected void OnPressHideButton(bool isPress)
	{
        if (GameScene.Instance.GameState == GameScene.GameStatus.ON_GAME) {
            // Matches only the edge from released to pressed; a repeated press report while
            // already pressed is ignored.
            if (isPress && !this.mIsPressed) {

                // When the gauge has not refilled, the press is dropped and mIsPressed stays
                // false, so the matching release is ignored too.
                if (this.mCanPush) {
                    this.mStartTime = Time.time;
                    GameScene.Instance.OnEnterHideMode();
                    this.mIsPressed = isPress;

                    GoogleAnalyticsWrapper.OnTrackEvent("GamePlay", "HideButton", "MainScreen", 0);

                    this.mCanPush = false;
                }

            } else if (!isPress && this.mIsPressed) {

                //ボタン押していた時間を押せKに記録
                this.mStartTime = Time.time;
                GameScene.Instance.OnExitHideMode();
                this.mIsPressed = isPress;
            }
        }
	}


	/// <summary>
	/// 毎フレーム呼ばれます
	/// </summary>
	public void Tick()
	{
		// Runs every frame, so StartTween and EndTween rely on mIsTweenAnimation to act only on a
		// change rather than restarting the tween each frame.
		GameScene game = GameScene.Instance;
		//　危険信号の時にボタンが滲んでくるアニメーション
		//　ただし、寝ていることが条件。起きていたら、滲みアニメーションをしない
		if (game.Sleeper.IsDanger && mCanPush) {
			StartTween ();
		} else {
			EndTween ();
		}
	}

	/// <summary>
	/// Tweenのアニメーションを開始
	/// </summary>
	public void StartTween()
	{
		GameScene game = GameScene.Instance;

		// Nothing starts while the game is not sleeping, even in danger; the next Tick tries
		// again.
		if (!mIsTweenAnimation && game.IsSleeping == true) {
			mTween = TweenScale.Begin (mTweenObject, mTweenDuration, new Vector3(mTweenScale, mTweenScale, mTweenScale));
			// PingPong swings the scale between the current size and mTweenScale repeatedly until
			// EndTween resets it.
			mTween.style = UITweener.Style.PingPong;
			mIsTweenAnimation = true;
			//ココで危険エフェクトのオブジェクトを表示して、エフェクトを開始させる
			GameScene.Instance.DangerEffect.SetActive (true);

		}
	}

	/// <summary>
	/// Tweenのアニメーションを終了
	/// </summary>
	public void EndTween()
	{
		GameScene game = GameScene.Instance;

		if (mIsTweenAnimation) {
			// A zero-duration Begin snaps the scale back to one immediately.
			mTween = TweenScale.Begin (mTweenObject, 0.0f, new Vector3(1, 1, 1));
			mIsTweenAnimation = false;
			//危険のアニメーションを削除
			game.DangerEffect.SetActive (false);

			if (game.IsSleeping == true) {
				//安全のエフェクト
				game.SafeEffect.SetActive (true);
				//アニメーションのスタートとゴールを逆にする
				TweenColor.Begin (game.SafeEffect, 1.0f, new Color (1, 1, 1, 0));
				game.SafeEffect.transform.GetComponent<TweenColor> ().enabled = true;
				game.SafeEffect.transform.GetComponent<TweenScale> ().enabled = true;
				game.SafeEffect.transform.GetComponent<TweenColor> ().PlayForward (); // サイズも変更
				game.SafeEffect.transform.GetComponent<TweenScale> ().PlayForward ();
			}
		}
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	protected void Update()
	{
		// While held the gauge stays at zero; after the timeout mIsPressed is cleared even though
		// the finger may still be down, so the later release is ignored.
		if(mIsPressed == true) {
			//ボタンが押し続けられたことによって、時間が過ぎた時
            if (Time.time - this.mStartTime > this.mMaxHideLength) {

                //ボタン押していた時間を押せKに記録
                this.mStartTime = Time.time;

                GameScene.Instance.OnExitHideMode();
                this.mIsPressed = false;
            }

			//↑の処理を通らなかったので、ゲージを０にし続ける
            this.Gauge.Current = 0;

		} else {
			//ボタンが押されていない時
            if (!mCanPush) {

                //ボタンが押し終わってから規定の時間が経っていない時
				if(mRehideTime >= Time.time - mStartTime) {
					// Example: with mRehideTime 3 and release at 10 s, at 11.5 s the gauge shows
					// 1.5 of 3; past 13 s it fills and mCanPush is restored.
					this.Gauge.Current = Time.time - mStartTime;
				} else {

					this.Gauge.Current = this.Gauge.Max;

					this.mCanPush = true;
				}
            }
		}
	}
}
