/*
 * Drives one pooled projectile that plays a launch animation toward a numbered target and is
 * judged when the player taps. Setup wires the child object for each of the three ball types into
 * parallel lists of visuals, sprites, animators, relative animators and marker animators, and
 * mBallType picks which entry every later call uses. Tick dispatches by state through
 * mActionDelegateList: WAIT switches straight to SHOT, and SHOT returns to WAIT when its timed
 * length runs out. Trigger callbacks set the inner and outer hit flags that Tap and ChangeMarker
 * read, and the "End" animation event finishes the ball, reports a miss if nothing succeeded and
 * hands the ball back through the release callback.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 賽
/// </summary>
public class Ball : MovingObject {

	//
	// member..
	//

	/// <summary>状態</summary>
	public enum CharaState {
		/// <summary>
		/// NOP has no entry in mActionDelegateList or ANIM_KEY; the values from WAIT to FAIL are
		/// used directly as indexes into both, so their order must match those lists.
		/// </summary>
		NOP				= -1,
		WAIT,											// 待機
		SHOT,											// 打ち出し中

		SUCCESS,										// 成功
		FAIL,											// 失敗

		/// <summary>
		/// MAX equals the number of usable states, four, which matches the length of ANIM_KEY and
		/// of the delegate array built in Setup.
		/// </summary>
		MAX
	};

	/// <summary>補完時間</summary>
	protected const float				TWEEN_TIME			= 1f;
	/// <summary>遠景のスケール</summary>
	protected const float				FAR_SCALE			= 0.4f;

	/// <summary>近景のスケール</summary>
	protected const float				NEAR_SCALE			= 1f;

	/// <summary>プレハブアセット名</summary>
	protected readonly List<string>		BALL_NAME			= new List<string> {
		"0_Light",
		"1_Can",
		"2_Egg"
	};

	// ↓プリセット	--	---- -- -- - -  -   -

	/// <summary>アニメーションステータスデリゲート配列</summary>
	protected System.Action[]			mActionDelegateList		= null;

	/// <summary>アニメーションキー</summary>
	protected readonly List<string>		ANIM_KEY				= new List<string> {
		null,
		"BallAnimation{0}{1}",	// 1レベル{0}、{1}番目の的へ打ち出し
		"Success",								// 成功
		"Fail",								// 失敗
	};


	/// <summary>アニメーションイベントディクショナリー</summary>
	protected Dictionary<string, System.Action>		mAnimationEventDelegateList	= new Dictionary<string, System.Action>();

	// ↑プリセット	--	---- -- -- - -  -   -

	/// <summary>ボールオブジェクト</summary>
	protected List<GameObject>		mBallObjectList				= new List<GameObject>();

	/// <summary>ボールのオブジェクト</summary>
	protected GameObject			mRelativeObject				= null;

	/// <summary>マッチャー</summary>
	protected RegMatcher			mMathcher					= new RegMatcher();

	/// <summary>ボールアニメーター</summary>
	protected List<Animator>		mAnimatorList				= new List<Animator>();

	/// <summary>ボールを取り巻くオブジェクトアニメーター</summary>
	protected List<Animator>		mRelativeAnimatorList		= new List<Animator>();

	/// <summary>ボールについてくるマーカー</summary>
	protected List<Animator>		mMarkerAnimatorList			= new List<Animator>();

	/// <summary>ボールスプライトリスト</summary>
	protected List<UISprite>		mSpriteList					= new List<UISprite>();

	/// <summary>ボール種別</summary>
	protected int					mBallType					= 0;

	/// <summary>速度</summary>
	protected float					mSpeed						= 0;

	/// <summary>ボールの状態</summary>
	protected int					mCharacterStatus			= (int)CharaState.WAIT;

	/// <summary>終了フラグ</summary>
	protected bool					mIsDone						= false;

	/// <summary>難易度</summary>
	protected int					mDifficultyLevel			= 0;

	/// <summary>的のID</summary>
	protected int					mTargetId					= 0;

	/// <summary>外部衝突</summary>
	protected bool					mInOuterCollider			= false;

	/// <summary>内部衝突</summary>
	protected bool					mInInnerCollider			= false;

	/// <summary>ボール解放コールバック</summary>
	protected Action<Ball>			mOnReleaseBall				= null;

	/// <summary>良コールバック</summary>
	protected Action<Ball>			mOnGood						= null;

	/// <summary>完璧コールバック</summary>
	protected Action<Ball>			mOnPerfect					= null;

	/// <summary>ミスコールバック</summary>
	protected Action<Ball>			mOnMiss						= null;

	/// <summary>もうタップした？</summary>
	protected bool					mIsTapped					= false;

	/// <summary>基本半径</summary>
	protected float					mBaseColliderRadius			= 0f;

	/// <summary>アニメーション開始時間</summary>
	protected float					mAnimStartTime				= 0f;

	/// <summary>アニメーションの長さ</summary>
	protected float					mAnimLength					= 0f;

	// マスタ
	/// <summary>ボールマスタ</summary>
	protected ExcelMaster.BallData	mMstBall					= null;

	/// <summary>ボールタイプ</summary>
	public int						Type						{ get { return mMstBall != null ? mMstBall.id : 0; } }

	/// <summary>ボール名</summary>
	public string					Name						{ get { return mMstBall != null ? mMstBall.name : null; } }

	/// <summary>ライフ削減ポイント</summary>
	public int						LifeDamage					{ get { return mMstBall != null ? mMstBall.life : 0; } }

	/// <summary>スコア</summary>
	public int						Score						{ get { return mMstBall != null ? mMstBall.score : 0; } }

	/// <summary>基本速度</summary>
	public float					BaseSpeed					{ get { return mMstBall != null ? mMstBall.basespeed : 0; } }

	/// <summary>最大速度</summary>
	public float					MaxSpeed					{ get { return mMstBall != null ? mMstBall.magnification : 0; } }

	/// <summary>ボールオブジェクト</summary>
	protected GameObject			mBallObject					= null;

	/// <summary>補完スケール From</summary>
	protected float					mScaleFrom					= 0;

	/// <summary>補完スケール To</summary>
	protected float					mScaleTo					= 0;

	/// <summary>ボールの位置</summary>
	public Vector3 Position {
		get {
			// Reads the position of the active type's child, so it follows the animated visual
			// rather than this component's own transform.
			return mBallObjectList[mBallType].transform.position;
		}
	}

	/// <summary>
	/// 消滅完了
	/// </summary>
	public bool IsDone {
		get {
			return mIsDone;
		}
	}

	/// <summary>
	/// 成功したかどうか
	/// </summary>
	public bool Success {
		get;
		protected set;
	}
	
	/// <summary>
	/// 範囲外から出たか
	/// </summary>
	public bool IsOutOfScreen {
		get;
		protected set;
	}
	
	/// <summary>
	/// 解放されたときのコールバック
	/// </summary>
	public Action<Ball> OnReleaseBall {
		set {
			mOnReleaseBall = value;
		}
	}

	/// <summary>
	/// 良判定時のコールバック
	/// </summary>
	public Action<Ball> OnGood {
		set {
			mOnGood = value;
		}
	}

	/// <summary>
	/// 完璧時のコールバック
	/// </summary>
	public Action<Ball> OnPerfect {
		set {
			mOnPerfect = value;
		}
	}

	/// <summary>
	/// ミス時のコールバック
	/// </summary>
	public Action<Ball> OnMiss {
		set {
			mOnMiss = value;
		}
	}

	/// <summary>
	/// もうタップしたかどうか
	/// </summary>
	public bool IsTapped {
		get {
			return mIsTapped;
		}
	}

	/// <summary>
	/// 飛んだ時間
	/// </summary>
	public float FlightDuration {
		get {
			return mFlightDuration;
		}
	}

	/// <summary>
	/// The m flight duration.
	/// </summary>
	protected float mFlightDuration;

	/// <summary>
	/// No or Go判定用
	/// 外部コライダに当たっているかどうかを返す
	/// </summary>
	public bool InOuterCollider {
		get {
			return mInOuterCollider;
		}
	}
	
	/// <summary>
	/// No or Go判定用
	/// 内部コライダに当たっているかどうかを返す
	/// </summary>
	public bool InInnerCollider {
		get {
			return mInInnerCollider;
		}
	}

	/// <summary>
	/// ボールの状態
	/// </summary>
	public CharaState Status {
		get {
			return (CharaState)mCharacterStatus;
		}
	}

	/// <summary>
	/// 的のID
	/// </summary>
	public int TargetId {
		get {
			return mTargetId;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public override void Setup(int localId, GameObject parent, GameObject child = null, string layerName = null, bool isChange = false) {

		// Whatever isChange the caller gives, false is passed on to the base setup.
		base.Setup(localId, parent, child, layerName, false);

		// Order follows CharaState: index 0 WAIT, 1 SHOT, 2 SUCCESS, 3 FAIL. Tick skips the null
		// slots, so SUCCESS and FAIL do no per-frame work.
		mActionDelegateList	= new Action[] {
			WaitDelegate,								// 待機状態の賽磯
			ShotDelegate,								// 打ち出し中の賽更新
			null,										// 成功中
			null,										// 失敗中
		};

		//
		// アニメーションイベントデリゲート表に追記
		//
		mAnimationEventDelegateList["End"]			= OnEndDelegate;

		// Each pass appends to every per-type list in BALL_NAME order, so index i in each list
		// belongs to BALL_NAME[i], and SetType and mBallType rely on that alignment.
		BALL_NAME.ForEach(name => {
			var go = transform.FindChild(name).gameObject;
			mBallObjectList.Add(go);

			var spriteObject = go.FindChildRecursively("BallSprite");
			var colliderObject = go.FindChildRecursively("HanteiCollider");
			UISprite s = spriteObject.GetComponent<UISprite>();
			mSpriteList.Add(s);
			// The radius recorded here is the base that SetScale multiplies.
			mBaseColliderRadius = colliderObject.GetComponent<CircleCollider2D>().radius;
			var bridge = colliderObject.GetComponent<Collider2dBridge>();
			// Trigger events from this collider come back into OnTriggerEnter2D and
			// OnTriggerExit2D, which change the hit flags only during SHOT.
			bridge.onTriggerEnter2D = OnTriggerEnter2D;
			bridge.onTriggerExit2D = OnTriggerExit2D;
			var eventBridge = go.FindChildRecursively("TouchCollider").GetComponent<NGUIEventBridge>();
			// Presses on the touch collider are routed to OnPress.
			eventBridge.onPress = OnPress;
			mAnimatorList.Add(go.GetComponent<Animator>());

			// ボールが動くオブジェクト
			mRelativeObject = go.FindChildRecursively("BallTransform");

			// ボールが動くオブジェクトのアニメータとアニメーションイベント
			var relative = mRelativeObject;
			var relativeDispatcher = relative.GetComponent<AnimationEventDispatcher>();
			// Both the moving part and the whole object forward animation events to
			// OnAnimationEvent, so an "End" event from either one finishes the ball.
			relativeDispatcher.SetCallback(OnAnimationEvent);
			mRelativeAnimatorList.Add(relative.GetComponent<Animator>());

			// 賽全体のアニメーションイベント
			var dispatcher = go.GetComponent<AnimationEventDispatcher>();
			dispatcher.SetCallback(OnAnimationEvent);

			// マーカーのアニメータ
			var transformObject = go.FindChildRecursively("MarkerTransform");
			mMarkerAnimatorList.Add(transformObject.GetComponent<Animator>());
		});


		// 初期タイプを設定
		SetType(0);
	}
	
	/// <summary>
	/// サイズを設定
	/// </summary>
	public void SetScale(float rate) {

		BALL_NAME.ForEach(name => {
			var go = transform.FindChild(name).gameObject;
			var colliderObject = go.FindChildRecursively("HanteiCollider");
			// Example: a base radius of 0.5 and rate 2 give a radius of 1; the rate always
			// multiplies the stored base, so repeated calls do not compound.
			colliderObject.GetComponent<CircleCollider2D>().radius = mBaseColliderRadius * rate;

			var transformObject = go.FindChildRecursively("MarkerTransform");
			transformObject.transform.localScale = new Vector3(rate, rate, rate);
		});
	}

	/// <summary>
	/// 賽の状態を変更
	/// </summary>
	public void SetStatus(CharaState status) {

		//
		// セットアップ
		//
		mCharacterStatus				= (int)status;

		// ANIM_KEY is indexed by the state value; WAIT maps to null, so entering WAIT plays
		// nothing and the switch is skipped.
		string			key				= ANIM_KEY[mCharacterStatus];
		if (key != null) {
			switch ( status ) {

				case CharaState.WAIT:		// 待機
				case CharaState.SHOT: {		// 出撃中
					var animator = mAnimatorList[mBallType];

					// レベル周り
					int level = GameScene.Instance.DifficultyLevel <= 3 ? GameScene.Instance.DifficultyLevel : 3;

					// 状態毎の変更はなし
					// キー変更
					if (status == CharaState.SHOT) {
						// Difficulty is capped at 3 before formatting: level 5 with target 2 gives
						// "BallAnimation32", level 1 with target 0 gives "BallAnimation10".
						key = string.Format(key, level, mTargetId);
					}

					// アニメーション開始
					animator.enabled			= true;
					animator.Play(key, 0);

					//
					// アニメーション開始時間、あと、アニメーション終了時間
					//
					mAnimStartTime				= Time.time;
					// Until the real length is known the timer is set to the maximum float, so
					// IsAnimationEnded stays false and ShotDelegate cannot restart the shot early.
					mAnimLength					= float.MaxValue;
					
					Observable.EveryFixedUpdate().Take(1).Subscribe(_ => {

						// State info is read one fixed update later, after Play has taken effect,
						// and divided by mSpeed to turn clip time into real seconds: a 2 second
						// clip at speed 0.5 lasts 4 seconds.
						mAnimLength				= animator.GetCurrentAnimatorStateInfo(0).length / mSpeed;
						// サイズと、ローカル位置を変更
						gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

					});
					break;
				}

				case CharaState.SUCCESS:	// 成功
				case CharaState.FAIL: {		// 失敗
					
					// サイズを戻す
					var transformObject				= mBallObjectList[mBallType].transform;
					// Rotation and scale are reset and the main animator disabled, so the result
					// animation runs on the relative animator without the shot animation
					// overriding it.
					transformObject.localRotation	= Quaternion.identity;
					transformObject.localScale		= Vector3.one;

					mAnimatorList[mBallType].enabled		= false;

					// Shrinks the sprites from 1 to 0.4 over 1 / mSpeed seconds.
					SetTweenScale(NEAR_SCALE, FAR_SCALE);
					var animator = mRelativeAnimatorList[mBallType];
					
					// アニメーション開始
					animator.Play(key, 0);
					mMarkerAnimatorList[mBallType].Play("MarkerInitialize");
					break;
				}

				default:
					break;

			}
		}

	}
	
	/// <summary>
	/// ボールタイプをセット（見た目変えただけ）
	/// </summary>
	public void SetType(int index) {

		// 全部非表示
		var list = mBallObjectList;
		// Every type object is hidden first so that only the chosen one stays active.
		list.ForEach(b => b.SetActive(false));

		list[index].SetActive(true);
		// All per-type lists are indexed with this value, which Setup initialises through
		// SetType(0).
		mBallType					= index;

		// マスタ情報をセット
		mMstBall = ExcelMasterData.MstBallDataList[index];
	}

	/// <summary>
	/// 次分投入時の初期化
	/// </summary>
	public void Initialize() {

		// 各種フラグ初期化
		mIsDone						= false;
		// Clears every flag that Tap, Miss and OnEndDelegate check, so a reused ball can be judged
		// and finished again.
		mInOuterCollider			= mInInnerCollider			= false;
		Success						= false;
		IsOutOfScreen				= false;
		mIsTapped					= false;

		// 表示されていないので、
		// 別に必要以上に気を使う必要はないと思われる
		transform.position			= Vector3.zero;
		// Sprites hidden by OnEndDelegate are shown again here.
		mSpriteList.ForEach(sprite => sprite.enabled = true);

		mMarkerAnimatorList[mBallType].Play("MarkerInitialize");
		mRelativeAnimatorList[mBallType].Play("Idle");

		// 飛んだ時間クリア
		mFlightDuration				= 0f;
	}
	
	/// <summary>
	/// 的をセット
	/// </summary>
	public void SetTarget(int level, int target) {
		mDifficultyLevel			= level;
		// mTargetId selects both the shot animation variant and which Col_ colliders ValidTrigger
		// accepts.
		mTargetId					= target;
	}
	
	/// <summary>
	/// スピードをインゲーム値で指定して、速度を割り出す
	/// </summary>
	public void SetSpeed(float speedRate) {

		// 速度出しなおし
		float speed = BaseSpeed - speedRate;
		
		// 最大より低かったらクランプ
		if (speed < MaxSpeed) {
			// Smaller values mean a faster shot, and the clamp keeps the value from dropping below
			// MaxSpeed. Example: BaseSpeed 2 and speedRate 0.5 give 1.5; a speedRate of 1.8 with
			// MaxSpeed 0.5 gives 0.2, clamped to 0.5.
			speed = MaxSpeed;
		}
		
		// アニメーション速度になおす
		speed = 1f / speed;
		// The value is inverted into an animator speed, 1.5 becoming about 0.67 and 0.5 becoming
		// 2; mSpeed keeps it for the shot length and the scale tween.
		mSpeed = speed;
		
		// アニメーション全体で有効になる
		mAnimatorList.ForEach(a => a.speed = speed);
	}

	
	/// <summary>
	/// サイズ補完のFromTo
	/// </summary>
	public void SetTweenScale(float from, float to) {
		mScaleFrom		= from;
		mScaleTo		= to;
		mSpriteList.ForEach(s => {
			
			// The tween lasts 1 / mSpeed seconds, so with mSpeed 2 the scale change takes 0.5
			// seconds.
			var t = TweenScale.Begin(s.gameObject, 1f / mSpeed, new Vector3(mScaleFrom, mScaleFrom));
			t.from		= new Vector3(mScaleFrom, mScaleFrom);
			t.to		= new Vector3(mScaleTo, mScaleTo);
		});
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Tick() {
		// mCharacterStatus indexes the delegate array directly, so it must stay between WAIT and
		// FAIL.
		Action			callback		= mActionDelegateList[mCharacterStatus];
		if (null != callback) {
			callback();
		}
	}
	
	//
	// 各ステートにおけるワーカデリゲート
	//

	/// <summary>
	/// 待機時のデリゲート
	/// </summary>
	protected void WaitDelegate() {
		// ショットモードに切り替える
		SetStatus(CharaState.SHOT);
	}
	
	/// <summary>
	/// ショットのデリゲート
	/// </summary>
	protected void ShotDelegate() {
		// Once the scaled clip length has passed, going back to WAIT lets the next Tick restart
		// the shot through WaitDelegate.
		if(IsAnimationEnded()) {
			// デフォルトに戻す
			SetStatus(CharaState.WAIT);
		}
		// Flight time grows by the frame time on every Tick in SHOT and is reset to zero by
		// Initialize.
		mFlightDuration += Time.deltaTime;
	}

	/// <summary>
	/// タップされた時のコールバック
	/// </summary>
	public void OnPress(bool isDown) {
		if(isDown) {
			// Only the press down is handled; the release is ignored.
			GameScene.Instance.SelectHitBall();
		}
	}


	/// <summary>
	/// アニメーションの正規化時間を返す
	/// </summary>
	public float GetAnimationNormalizedTime() {
		return mAnimatorList[mBallType].GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	/// <summary>
	/// コライダー系イベントデリゲート：Enter2D
	/// </summary>
	public override void OnTriggerEnter2D(Collider2D collider) {
		// Hit flags change only during the shot, so collisions in WAIT, SUCCESS or FAIL leave them
		// as they are.
		if(mCharacterStatus != (int)CharaState.SHOT) {
			return;
		}

		ValidTrigger(collider.name, true);
		ChangeMarker();
	}
	
	/// <summary>
	/// コライダー系イベントデリゲート：Exit2D
	/// </summary>
	public override void OnTriggerExit2D(Collider2D collider) {
		if(mCharacterStatus != (int)CharaState.SHOT) {
			return;
		}

		ValidTrigger(collider.name, false);
		ChangeMarker();
	}

	/// <summary>
	/// 画面タップ時に呼ばれる
	/// </summary>
	public void Tap() {
		
		// 存在しないときとか、終わってるときとかは判定スルー
		if(mIsTapped || mIsDone) {
			// 多重タップを防ぐため、既に処理が始まっていたらなにもしない
			return;
		}
		
		// 二重に処理されるのを防ぐ
		mIsTapped = true;
		
		// Inner takes priority over outer, so a ball inside both colliders counts as perfect.
		// Success is set even without a registered callback, but the sound plays only together
		// with the callback.
		if(mInInnerCollider) {
			Success = true;
			if(mOnPerfect != null) {
				SoundManager.Play("se_shot1", false, 2);
				mOnPerfect(this);
			}
		}
		else if(mInOuterCollider) {
			Success = true;
			if(mOnGood != null) {
				SoundManager.Play("se_shot1", false, 2);
				mOnGood(this);
			}
		}
		else {
			// 判定外でもMissにする
			SoundManager.Play("se_shot2", false, 2);
			// Outside both colliders the tap counts as a miss; Miss still reports nothing if the
			// ball has already succeeded or is in SUCCESS or FAIL.
			Miss();
		}
	}

	/// <summary>
	/// 判定
	/// </summary>
	protected void ValidTrigger(string name, bool value) {
		// Any exception from matching or parsing is swallowed, leaving both flags as they were.
		try {
			RegMatcher			select			= mMathcher.Match(name, @"^Col_(I|O)_([0-4])$");
			string				judge			= select.Result.Groups[1].Value;
			string				target			= select.Result.Groups[2].Value;
			// Colliders of other targets are ignored; for "Col_O_2" with mTargetId 2, entering
			// sets mInOuterCollider to true and leaving sets it back to false.
			if (int.Parse(target) == mTargetId) {
				// 判定値に代入
				if ("O" == judge) {
					mInOuterCollider	= value;
				} else if ("I" == judge) {
					mInInnerCollider	= value;
				}
			}
		} catch (Exception) {
			// 負けた！
		}
	}

	/// <summary>
	/// 衝突している時にマーカーを変更する
	/// </summary>
	protected void ChangeMarker() {
		// The marker uses the same priority as Tap: perfect, then good, then the initial look.
		if(mInInnerCollider) {
			mMarkerAnimatorList[mBallType].Play("MarkerPerfect");
		}
		else if(mInOuterCollider) {
			mMarkerAnimatorList[mBallType].Play("MarkerGood");
		}
		else {
			mMarkerAnimatorList[mBallType].Play("MarkerInitialize");
		}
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
			var table		= mAnimationEventDelegateList;
			// Tags without an entry are ignored; in this code Setup registers only "End".
			if(table.ContainsKey(tag)) {
				var callback = table[tag];
				if(callback != null) {
					callback();
				}
			}
		}
		catch(Exception ex) {
			throw ex;
		}
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	protected void OnEndDelegate() {
		// フラグを立てて消えることを通知する
		mIsDone			= true;
		// Both flags are raised before any callback runs, so listeners already see the ball as
		// finished.
		IsOutOfScreen	= true;

		// ミス処理
		Miss();
		
		// ミス音もどき
		if(!Success) {
			string AudioName = "se_misseleball";
			// The miss sound is chosen by type index: types 0 and 1 have their own sounds and type
			// 2 uses the default.
			switch(mBallType) {
				case 0:
					AudioName = "se_missball";
					break;
				case 1:
					AudioName = "se_misscorabottle";
					break;
				default:
					AudioName = "se_misseleball";
					break;
			}
			SoundManager.Play(AudioName, false, 2);
		}
		
		// The release callback runs before the sprites are hidden.
		if(mOnReleaseBall != null) {
			mOnReleaseBall(this);
		}

		// 表示されていないので、
		// 別に必要以上に気を使う必要はないと思われる
		mSpriteList.ForEach(sprite => sprite.enabled = false);
	}

	/// <summary>
	/// ミスを外に伝えるメソッド
	/// </summary>
	protected void Miss() {
		// まだ処理が終わってなかったら
		// ミスを通知する
		if(mCharacterStatus != (int)CharaState.FAIL && mCharacterStatus != (int)CharaState.SUCCESS && !Success && mOnMiss != null) {
			// A miss is reported only while the ball is neither marked successful nor in SUCCESS
			// or FAIL, and only when a handler is set.
			mOnMiss(this);
		}
	}

}
