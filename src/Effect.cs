using System;
using UniRx;
using UnityEngine;

/// <summary>
/// エフェクト表示オブジェクト
/// </summary>
public class Effect : MovingObject {

	//
	// member..
	//
	/// <summary>アニメーター</summary>
	protected Animator				mAnimator					= null;
	/// <summary>エフェクトマネージャー</summary>
	protected EffectManager			mEffectManager				= null;
	/// <summary>表示完了フラグ</summary>
	protected bool					mIsDone						= false;
	/// <summary>アニメーションキー</summary>
	protected string				mKey						= null;
	/// <summary>アニメーション開始時間</summary>
	protected float					mAnimStartTime				= 0f;
	/// <summary>アニメーションの長さ</summary>
	protected float					mAnimLength					= 0f;

	/// <summary>
	/// アニメーターを取得する
	/// </summary>
	public override void Awake() {

		// アニメーターキャッシュ
		mAnimator						= GetComponent<Animator>();
	}
	
	//
	// method..
	//
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(EffectManager em, string key) {
		mKey						= key;
		mEffectManager				= em;

		// 表示完了した状態に
		mIsDone						= true;
	}

	/// <summary>
	/// エフェクトを発生させる
	/// </summary>
	public void Show() {
		mAnimator.Play(mKey, 0);

		//
		// アニメーション開始時間、あと、アニメーション終了時間
		//
		mAnimStartTime				= Time.time;
		// Same deferred-length pattern as Ball; until the length is known the effect is never
		// freed.
		mAnimLength					= float.MaxValue;
		
		// Skipping two frames gives the animator time to enter the new state before its length is
		// read; mIsDone stays true until then so Update does not free it early.
		Observable.EveryUpdate().Skip(2).Take(1).Subscribe(_ => {

			// 表示完了フラグを下ろす
			mIsDone					= false;
			// フリーにすべきアニメーションの長さを取得
			mAnimLength				= mAnimator.GetCurrentAnimatorStateInfo(0).length;
		});

	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	public override void Update() {

		// 基底更新
		base.Update();

		//
		// アニメーションを終了させる
		//
		if(!mIsDone && (Time.time - mAnimStartTime) >= mAnimLength) {
			// Returns the effect to its pool once its clip has run for its length.
			mEffectManager.FreeObject(this);
		}
	}

}
