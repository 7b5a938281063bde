/*
 * Tracks a sleep value from 0 to 100 and a state for the sleeping character, choosing animations
 * on the shared SleeperRoot animator. gainSleep adds sleep, plus extra penalties while half asleep
 * or rolling, caps it at 100 and calls stateUpdate(true) to pick the new state. Tick, run each
 * frame, lowers sleep by HideRecoverParam for each full second while mIsRecoverHide is set, and
 * ends the half-asleep state through stateUpdate(false) once its animation time has passed. All
 * borders, penalties and probabilities come from GameScene.Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;


public class Sleeper : MovingObject
{
	public enum CharaState
	{
		/// <summary>
		/// Stored as an int in mCharacterStatus; NOP is -1 and the rest run from 0 to 4 in declared
		/// order.
		/// </summary>
		NOP = -1,
		WAIT_1 = 0,
		WAIT_2,
		ROLLING,
		HALF_ASLEEP,
		WAKE_UP
	};

	protected int mCharacterStatus;		// 状態
	protected float mSleep;				// 睡眠蓄積値
	protected float mHideCount;			// 隠れている１秒毎の秒数カウント
	protected bool mIsRecoverHide;		// 隠れることで回復が可能か

	protected float mAnimStartTime;
	protected float mAnimLength;

	protected readonly List<string> CHARACTER_NAME = new List<string>() { "0_hajime", "1_tomikku" };
	protected List<GameObject> mCharacterObjectList = new List<GameObject>();
	protected List<Animator> mAnimatorList = new List<Animator>();


	//
	// Common
	//

	public int CharacterStatus {
		get { return mCharacterStatus; }
	}

	public float Sleep {
		get { return mSleep; }
	}

	public bool IsRecoverHide {
		set {
			mIsRecoverHide = value;
		} 
	}

	/// <summary>
	/// HideButton's Tick uses this to decide whether to pulse its button.
	/// </summary>
	public bool IsDanger {
		get {
			if (mCharacterStatus == (int)CharaState.HALF_ASLEEP || mCharacterStatus == (int)CharaState.ROLLING) {
				return true;
			}
			else {
				return false;
			}
		}
	}


	// セットアップ 0がはじめ、1がトミック
	public override void Setup(int localId, GameObject parent, GameObject child = null, string layer = null, bool isChange = false)
	{
		base.Setup(localId, parent, child, layer, isChange);

		//キャラセレ
		CHARACTER_NAME.ForEach(name => {
			GameObject obj = transform.FindChild(name).gameObject;
			this.mCharacterObjectList.Add (obj);

			Animator anime = obj.GetComponent<Animator>();
			mAnimatorList.Add(anime);
		});

		// 表示キャラを決める
		var charindex = isChange ? 0 : 1;//trueならはじめ、falseならトミック
		//initialize
		SetActiveCharacter(charindex);
		// Every setup starts in WAIT_1 with the deep-sleep animation on the shared root.
		this.mCharacterStatus = (int)Sleeper.CharaState.WAIT_1;
		GameScene.Instance.SleeperRoot.GetComponent<Animator>().Play("SleeperEffectJukusui");
	}


	/// <summary>
	/// 表示キャラの切り替え、選択されたキャラのみ表示されまさ
	/// </summary>
	/// <param name="index"></param>
	protected void SetActiveCharacter(int index)
	{
		mCharacterObjectList[index].SetActive(true);
		// index ^ 1 flips 0 and 1, so showing index 1 hides index 0; this pairing covers exactly
		// two characters.
		mCharacterObjectList[index ^ 1].SetActive(false);
	}


	/// <summary>
	/// 毎フレーム呼ばれます
	/// </summary>
	public void Tick()
	{

		GameScene game = GameScene.Instance;

		//　隠れている時のカウント
		if (mIsRecoverHide) {
			// Seconds carry over: 0.7 then 0.4 reach 1.1, one second is removed leaving 0.1, and
			// sleep drops by HideRecoverParam, floored at zero.
			mHideCount += Time.deltaTime;
			//　１秒経つと睡眠蓄積値を回復分だけ減らす
			if (mHideCount >= 1) {
				mHideCount -= 1;
				mSleep -= game.HideRecoverParam;
				if (mSleep < 0) {
					mSleep = 0;
				}
			}
		}

		//　うつらうつらの場合。	判定時間が終わったら 眠らせない
		if (mCharacterStatus == (int)CharaState.HALF_ASLEEP) {
			// The half-asleep state is left only through stateUpdate(false) once its animation
			// time has run out.
			if (this.IsAnimationEnded ()) {
				stateUpdate (false);
			}
		}
	}

	protected bool IsAnimationEnded()
	{
		// Stays false while mAnimLength is float.MaxValue, so a just-started half-asleep state
		// cannot end before its real length is known.
		return ((Time.time - mAnimStartTime )>= mAnimLength);
	}

	/// <summary>
	/// 隠れるボタンが押されているかをチェックします
	/// </summary>
	public void CheckRecoverHide() {
		if (mCharacterStatus == (int)CharaState.HALF_ASLEEP || mCharacterStatus == (int)CharaState.ROLLING) {
			mIsRecoverHide = true;
		}
	}



	/// <summary>
	/// 睡眠状態を更新
	/// </summary>
	/// <param name="isSleepParamUp"></param>
	public void stateUpdate(bool isSleepParamUp) {

		GameScene game = GameScene.Instance;
		Animator sleeperRootAnimator = game.SleeperRoot.GetComponent<Animator>();

		//　睡眠導入ゲージが 100になったら
		if (mSleep == 100) {
			mCharacterStatus = (int)CharaState.WAKE_UP;
			sleeperRootAnimator.Play("SleeperEffectGameEnd");
		}

		//　うつらうつら状態では、CharaStateを更新しない
		else if (mCharacterStatus != (int)CharaState.HALF_ASLEEP &&
		         game.HarfAsleepBorder <= mSleep) {
			// Entered only from another state; the two doze animations are picked with equal odds.
			mCharacterStatus = (int)CharaState.HALF_ASLEEP;

			if (GameScene.GetPercentRand(50))
				sleeperRootAnimator.Play("SleeperEffectNeboke1");
			else
				sleeperRootAnimator.Play("SleeperEffectNeboke2");


			mAnimStartTime = Time.time;
			mAnimLength = float.MaxValue;

			// Length is read on the next fixed update, after Play has switched the layer-0 state,
			// and Take(1) ends the subscription after that single read.
			Observable.EveryFixedUpdate()
				.Take(1)
				.Subscribe(_ => {
					mAnimLength = sleeperRootAnimator.GetCurrentAnimatorStateInfo(0).length;
				});
		}
		//　うたた寝状態 になるとき
		else if ((mCharacterStatus != (int)CharaState.HALF_ASLEEP || mSleep < game.HarfAsleepBorder) && game.RollingBorder <= mSleep && isSleepParamUp == true) {

			//　wait2 でもローリングでもないとき
			if (mCharacterStatus != (int)CharaState.WAIT_2 &&
			    mCharacterStatus != (int)CharaState.ROLLING) {
				// The first qualifying gain moves into WAIT_2; later gains in WAIT_2 roll with
				// RollingProbability percent, and ROLLING stays as it is. Calls from Tick never
				// reach this branch because isSleepParamUp is false there.
				mCharacterStatus = (int)CharaState.WAIT_2;
				sleeperRootAnimator.Play("SleeperEffectJukusui");
			}

			//　wait2 から確率でローリング
			else if (mCharacterStatus == (int)CharaState.WAIT_2 && GameScene.GetPercentRand(game.RollingProbability)) {
				mCharacterStatus = (int)CharaState.ROLLING;
				sleeperRootAnimator.Play("SleeperEffectNegaeri");
			}
		}
		//　別状態から wait に戻る
		else if (mSleep < game.HarfAsleepBorder) {
			// Reached only with sleep below the half-asleep border; if sleep is still at or above
			// it when the doze animation ends, the state stays HALF_ASLEEP and Tick re-checks each
			// frame.
			mCharacterStatus = (int)CharaState.WAIT_1;
			sleeperRootAnimator.Play("SleeperEffectJukusui");
		}
	}

	/// <summary>
	/// 睡眠導入値を蓄積する
	/// </summary>
	/// <param name="gainNum">Gain number.</param>
	public void gainSleep(float gainNum) {

		GameScene game = GameScene.Instance;

		//うつらうつら状態でP引く
		if (this.mCharacterStatus == (int)CharaState.HALF_ASLEEP) {
			// Penalties and the gain are each scaled by SleepInhibitRate and truncated separately:
			// penalty 10 and gain 7 at rate 0.55 add 5 and 3, so 8 in total.
			mSleep += (int)(game.HarfAsleepPenalty * game.SleepInhibitRate);
		}
		//うたたね状態でP引く
		else if (mCharacterStatus == (int)CharaState.ROLLING) {
			mSleep += (int)(game.RollingPenalty * game.SleepInhibitRate);
		}
		mSleep += (int)(gainNum * game.SleepInhibitRate);

		if (100 < mSleep) {
			mSleep = 100;
		}

		this.stateUpdate(true);
	}
}
