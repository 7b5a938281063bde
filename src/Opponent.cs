/*
 * Controls the character that throws balls, with two child characters of which one is shown. Setup
 * registers the animation events "CreateBall", handled by the scene, and "ShotEnd", and picks the
 * character from isChange. Tick acts only while the scene reports sleeping: it moves START to WAIT
 * when the start animation ends, and WAIT to ATTACK once the injection interval has passed since
 * entering WAIT, unless hide mode or a rank-up is running. SetStatus plays the clip named by the
 * state and difficulty level and restarts the timer that both checks use.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 相手オブジェクト
/// </summary>
public class Opponent : MovingObject {

	//
	// member..
	//

	/// <summary>状態</summary>
	public enum CharaState {
		/// <summary>
		/// Values from START to COUNT index ANIM_KEY directly, so their order must match that list.
		/// </summary>
		NOP				= -1,
		START,											// 開始
		WAIT,											// 待機
		ATTACK,											// 攻撃中
		MISS,											// ミスった
		COUNT,											// カウント
		MAX
	};

	/// <summary>投げるアニメーションの時間</summary>
	protected const float			SHOT_ANIMATION_TIME			= 0.15f;

	/// <summary>キャラクター名</summary>
	protected readonly List<string>	CHARACTER_NAME				= new List<string> {
		"0_hajime",
		"1_tomikku",
	};
	
	/// <summary>アニメーションキー</summary>
	protected readonly List<string>	ANIM_KEY					= new List<string> {
		"Char01Start",
		"Char01Wait",
		"Char01Shoot",
		"Char01Miss",
		"Char01Count",
	};
	
	/// <summary>アニメーションキー</summary>
	protected readonly List<string>	SHOOT_KEY					= new List<string> {
		string.Empty,
		"Lv2",
		"Lv3",
		"Lv4",
		"Lv4",
	};
	
	/// <summary>アニメーションイベントディクショナリー</summary>
	protected Dictionary<string, Action>			mAnimationEventDelegateList	= new Dictionary<string, Action>();

	/// <summary>相手オブジェクト</summary>
	protected List<GameObject>		mCharacterObjectList		= new List<GameObject>();

	/// <summary>相手アニメーター</summary>
	protected List<Animator>		mAnimatorList				= new List<Animator>();

	/// <summary>アクティブなキャラクター</summary>
	protected int					mActiveCharacter			= 0;
	
	/// <summary>現在の状態</summary>
	protected int					mCharacterStatus			= (int)CharaState.START;

	/// <summary>注射針の打ち出しインターバル</summary>
	protected float					mInjectionInterval			= 0;
	
	/// <summary>アニメーション開始時間</summary>
	protected float					mAnimStartTime				= 0f;

	/// <summary>アニメーションの長さ</summary>
	protected float					mAnimLength					= 0f;


	/// <summary>
	/// 注射針の打ち出しインターバル
	/// </summary>
	public float InjectionInterval {
		get {
			return mInjectionInterval;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup(int localId, GameObject parent, GameObject child = null, string layer = null, bool isChange = false) {

		base.Setup(localId, parent, child, layer, isChange);

		//
		// アニメーションイベントデリゲート表に追記
		//
		mAnimationEventDelegateList["CreateBall"]			= GameScene.Instance.CreateBall;
		// "ShotEnd" events return the character to WAIT through EndShot.
		mAnimationEventDelegateList["ShotEnd"]				= EndShot;
		
		// 全てのキャラクターに対してアニメーションイベントを当てる
		CHARACTER_NAME.ForEach(name => {
			var go				= transform.FindChild(name).gameObject;
			mCharacterObjectList.Add(go);
			var animator		= go.GetComponent<Animator>();
			mAnimatorList.Add(animator);
			var dispatcher		= go.GetComponent<AnimationEventDispatcher>();
			dispatcher.SetCallback(OnAnimationEvent);
		});

		// isChange true shows the second character, false the first.
		int		active			= isChange ? 1 : 0;
		mActiveCharacter		= active;
		SetActiveCharacter(active);
	}

	/// <summary>
	/// 相手の状態をセット
	/// </summary>
	public void SetStatus(CharaState status) {
		// シーンのキャッシュ
		var scene					= GameScene.Instance;
		var level					= scene.DifficultyLevel;
	
		//
		// セットアップ
		//
		mCharacterStatus			= (int)status;

		// アニメーションを合わせる
		string				animationKey		= ANIM_KEY[mCharacterStatus];
		// 発射するときは特殊処理
		if(status == CharaState.ATTACK) {
			// 全部一緒の処理
			animationKey	+= SHOOT_KEY[level];
		}

		// For ATTACK the level suffix comes from SHOOT_KEY: level 0 gives "Char01Shoot", level 2
		// "Char01ShootLv3", and levels 3 and 4 both give "Char01ShootLv4".
		if(animationKey != null) {
			var animator						= mAnimatorList[mActiveCharacter];

			// アニメーション再生
			animator.Play(animationKey, 0);

			// 開始時間を獲得
			mAnimLength							= float.MaxValue;
			// Length stays at the maximum float until the next fixed update reads the clip now
			// playing, so IsAnimationEnded cannot fire on the previous clip's length.
			Observable.EveryFixedUpdate().Take(1).Subscribe(_ => {
				mAnimLength							= animator.GetCurrentAnimatorStateInfo(0).length;

			});

			// 速度設定したので
			if(status == CharaState.WAIT) {
				// Only WAIT takes its animator speed from the level master; every other state
				// resets it to 1.
				animator.speed = ExcelMasterData.MstGameLevelDataList[level].waitMotionSpeed;
			}
			else if(status == CharaState.ATTACK) {
				animator.speed	= 1f;
			}
			else {
				animator.speed	= 1f;
			}
		}

		// The timer restarts on each status change, and Tick measures the injection interval from
		// here.
		mAnimStartTime							= Time.time;
	}

	/// <summary>
	/// 打ち出し終了時のコールバック
	/// </summary>
	public void EndShot() {
		var scene								= GameScene.Instance;
		// After a shot the character returns to WAIT only while sleeping; otherwise it stays in
		// ATTACK.
		if(scene.IsSleeping) {
			// 眠ってたら次を撃つ
			SetStatus(CharaState.WAIT);
		}
	}
	
	/// <summary>
	/// 注射針の打ち出しインターバル
	/// </summary>
	public void SetInjectionInterval(float interval) {
		mInjectionInterval = interval;
	}

	/// <summary>
	/// ティック
	/// </summary>
	public void Tick() {

		GameScene		scene				= GameScene.Instance;
		// 睡眠中だったら
		if(scene.IsSleeping) {
			// In hide mode no new shot starts, and a shot in progress is cut back to WAIT.
			if(!scene.InHideMode) {	// 隠れている時は打ち出さず次を待つ

				// 待機中　かつ　打ち出しインターバル時間を超えている　かつ ランクアップ演出が再生されていないとき
				if(mCharacterStatus == (int)CharaState.WAIT && ((Time.time - mAnimStartTime) >= mInjectionInterval) && !GameScene.Instance.IsExecRankUp) {
					SetStatus(CharaState.ATTACK);
				}
			}
			else if(mCharacterStatus == (int)CharaState.ATTACK) {
				// 攻撃中だったら終了させる
				SetStatus(CharaState.WAIT);
			}

			// The start animation hands over to WAIT once its length has elapsed.
			if(mCharacterStatus == (int)CharaState.START && IsAnimationEnded()) {
				SetStatus(CharaState.WAIT);
			}

		}

	}

	/// <summary>
	/// アクティブなキャラを変える
	/// </summary>
	protected void SetActiveCharacter(int index) {
		mCharacterObjectList[index].SetActive(true);
		// With two characters, ~index & 1 picks the other one: index 0 hides 1, and index 1 hides
		// 0.
		mCharacterObjectList[~index & 0x01].SetActive(false);
	}

	/// <summary>
	/// アニメーションが終了したかどうかを返す
	/// </summary>
	protected bool IsAnimationEnded() {
		// 今の時間が開始時間+アニメーションの長さを超えていたら終了
		return (Time.time - mAnimStartTime) >= mAnimLength;
	}

	/// <summary>
	/// アニメーションイベントコールバックデリゲート
	/// </summary>
	protected void OnAnimationEvent(string tag, object obj) {
		try {
			// A tag with no entry makes the indexer throw KeyNotFoundException, which the catch
			// passes on.
			mAnimationEventDelegateList[tag]();
		}
		catch(Exception ex) {
			throw ex;
		}
	}
}
