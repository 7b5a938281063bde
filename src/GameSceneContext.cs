/*
 * Builds and later destroys the pooled objects for the game scene. PreLoad is a coroutine: it
 * queues the prefab loads, waits frame by frame until the loader finishes and rethrows any load
 * error. It then creates ten balls and ten of each hit effect, yielding a frame between pools,
 * followed by one opponent and one sleeper. Every instance starts inactive with its transform
 * reset, and the lists are exposed through getters for the scene to use. Dispose destroys all of
 * these game objects and empties the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ゲームシーンのマネージドコンテキスト</summary>
public class GameSceneContext : ManagedSceneContext, IDisposable {

	//
	// member..
	//
	/// <summary>最大ボール数</summary>
	protected const int			MAX_BALL_NUM					= 10;

	/// <summary>賽アセット名</summary>
	protected const string		ASSET_NAME_OBJ_BALL				= "Game/Ball";
	/// <summary>相手アセット名</summary>
	protected const string		ASSET_NAME_OBJ_OPPONENT			= "Game/Opponent";
	/// <summary>睡眠アセット名</summary>
	protected const string		ASSET_NAME_OBJ_SLEEPER			= null;

	/// <summary>良アセット名</summary>
	protected const string		ASSET_NAME_EFFECT_GOOD			= "Game/GoodEffect";
	/// <summary>完璧アセット名</summary>
	protected const string		ASSET_NAME_EFFECT_PERFECT		= "Game/PerfectEffect";
	/// <summary>とりあえず（ミス）アセット名</summary>
	protected const string		ASSET_NAME_EFFECT_MISS			= "Game/MissEffect";

	// ↓プリセット

	/// <summary>ボールオブジェクトリスト</summary>
	protected List<Ball>			mBallObjectList					= new List<Ball>();

	/// <summary>完璧エフェクトリスト</summary>
	protected List<Effect>			mPerfectEffectObjectList		= new List<Effect>();
	/// <summary>良エフェクトリスト</summary>
	protected List<Effect>			mGoodEffectObjectList			= new List<Effect>();
	/// <summary>ミスエフェクトリスト</summary>
	protected List<Effect>			mMissEffectObjectList			= new List<Effect>();

	/// <summary>相手オブジェクト</summary>
	protected Opponent				mOpponent						= null;

	/// <summary>睡眠オブジェクト</summary>
	protected Sleeper				mSleeper						= null;

	//
	// expanded member..
	//
	/// <summary>ボールリスト</summary>
	public List<Ball>		BallList			{ get { return mBallObjectList; } }
	/// <summary>相手</summary>
	public Opponent			Opponent			{ get { return mOpponent; } }

	/// <summary>睡眠</summary>
	public Sleeper			Sleeper				{ get { return mSleeper; } }

	/// <summary>良エフェクトリスト</summary>
	public List<Effect>		GoodEffectList		{ get { return mGoodEffectObjectList; } }
	/// <summary>完璧エフェクトリスト</summary>
	public List<Effect>		PerfectEffectList	{ get { return mPerfectEffectObjectList; } }
	/// <summary>ミスエフェクトリスト</summary>
	public List<Effect>		MissEffectList		{ get { return mMissEffectObjectList; } }


	//
	// imprements..
	//
	/// <summary>破棄</summary>
	public void Dispose() {
		// 明示的に破棄
		Dispose(true);
	}

	/// <summary>プリロード</summary>
	public override IEnumerator PreLoad() {

		//
		// cache reference..
		//
		using (AssetLoader loader = new AssetLoader()) {
			// 拡充情報のロードリクエストを積む
			loader.Add(ASSET_NAME_OBJ_BALL)				// 賽
				.Add(ASSET_NAME_OBJ_OPPONENT)			// 相手
				.Add(ASSET_NAME_OBJ_SLEEPER);			// 睡眠
			loader.Add(ASSET_NAME_EFFECT_GOOD)			// 良
				.Add(ASSET_NAME_EFFECT_PERFECT)			// 完璧
				.Add(ASSET_NAME_EFFECT_MISS);			// 残念
			loader.Load();

			// Yields one frame at a time so the scene keeps running while assets load.
			while ( !loader.isDone ) {
				yield return null;
			}
			// The error is checked only after loading finishes, and throwing it ends the coroutine
			// before any object is created.
			if ( loader.error != null ) {
				// ロード中にエラーが発生
				throw loader.error;
			}

			// Prefabs are read while the loader is still open, inside the using block.
			var			ballPrefab		= (GameObject)loader.Get(ASSET_NAME_OBJ_BALL);
			var			opponentPrefab	= (GameObject)loader.Get(ASSET_NAME_OBJ_OPPONENT);
			var			sleeperPrefab	= (GameObject)loader.Get(ASSET_NAME_OBJ_OPPONENT);
			var			perfectEffectPrefab	= (GameObject)loader.Get(ASSET_NAME_EFFECT_PERFECT);
			var			goodEffectPrefab	= (GameObject)loader.Get(ASSET_NAME_EFFECT_GOOD);
			var			missEffectPrefab	= (GameObject)loader.Get(ASSET_NAME_EFFECT_MISS);

			//
			// create object phase..
			//
			// object
			for (int i=0; i<MAX_BALL_NUM; ++i) {
				// Each pool holds MAX_BALL_NUM entries, ten, and the behaviour component is added
				// to each instance here.
				var			go		= CreateInstanceFromPrefab(ballPrefab);
				var			o		= go.AddComponent<Ball>();
				mBallObjectList.Add(o);
			}
			// A frame is yielded after each pool, so the forty pooled instances are spread over
			// four frames.
			yield return null;

			for (int i=0; i<MAX_BALL_NUM; ++i) {
				var			go		= CreateInstanceFromPrefab(perfectEffectPrefab);
				var			o		= go.AddComponent<Effect>();
				mPerfectEffectObjectList.Add(o);
			}
			yield return null;

			for (int i=0; i<MAX_BALL_NUM; ++i) {
				var			go		= CreateInstanceFromPrefab(goodEffectPrefab);
				var			o		= go.AddComponent<Effect>();
				mGoodEffectObjectList.Add(o);
			}
			yield return null;

			for (int i=0; i<MAX_BALL_NUM; ++i) {
				var			go		= CreateInstanceFromPrefab(missEffectPrefab);
				var			o		= go.AddComponent<Effect>();
				mMissEffectObjectList.Add(o);
			}
			yield return null;

			mOpponent			= CreateInstanceFromPrefab(opponentPrefab).AddComponent<Opponent>();
			mSleeper			= CreateInstanceFromPrefab(sleeperPrefab).AddComponent<Sleeper>();

		}

		yield break;
	}

	//
	// local method..
	//
	/// <summary>破棄</summary>
	/// <param name="disposing">明示的破棄フラグ</param>
	protected virtual void Dispose(bool disposing) {
		// Only the explicit path tears down objects: the sleeper and opponent go first, then the
		// effect pools, then the balls.
		if (disposing) {

			UnityEngine.Object.Destroy(mSleeper.gameObject);
			mSleeper			= null;

			UnityEngine.Object.Destroy(mOpponent.gameObject);
			mOpponent			= null;

			// エフェクト破棄
			mMissEffectObjectList.ForEach(o => { if (null != o) { UnityEngine.Object.Destroy(o.gameObject); } });
			// Null entries are skipped before destroying, and clearing afterwards stops the public
			// lists from handing out destroyed objects.
			mMissEffectObjectList.Clear();

			mGoodEffectObjectList.ForEach(o => { if (null != o) { UnityEngine.Object.Destroy(o.gameObject); } });
			mGoodEffectObjectList.Clear();

			mPerfectEffectObjectList.ForEach(o => { if (null != o) { UnityEngine.Object.Destroy(o.gameObject); } });
			mPerfectEffectObjectList.Clear();

			// 賽破棄
			mBallObjectList.ForEach(o => { if (null != o) { UnityEngine.Object.Destroy(o.gameObject); } });
			mBallObjectList.Clear();

		}
	}

	/// <summary>プレハブオブジェクトからインスタンスを作成</summary>
	protected GameObject CreateInstanceFromPrefab(UnityEngine.Object prefab) {

		// A missing prefab gives null instead of an instance.
		if (null == prefab) {
			return null;
		}

		GameObject		go	= UnityEngine.Object.Instantiate(prefab) as GameObject;
		Transform		t	= go.transform;
		t.localPosition		= UnityEngine.Vector3.zero;
		t.localScale		= UnityEngine.Vector3.one;
		t.localRotation		= UnityEngine.Quaternion.identity;

		// Every pooled instance starts inactive at local zero position, unit scale and identity
		// rotation.
		go.SetActive(false);

		return go;
	}
}
