/*
 * Carries one play's result values into the result scene and loads and releases the scene's text
 * and menu prefabs. The parameterless constructor reads them from PlayerData and derives MovieFlag
 * from the play count, while the other takes every value as given. PreLoad, a coroutine, loads the
 * text assets and then the menu prefabs, whose paths get the "@@@@@" segment replaced by the
 * screen resolution string, registering each with PrefabDatabase; UnloadPrefabResource asks
 * PrefabDatabase to unload the texts and each menu entry.
 */
using System.Collections;
using System.Collections.Generic;
using AlviZa;
using UniLinq;
using UnityEngine;

public class ResultSceneContext : ManagedSceneContext
{
	public long Score;
	public long HighScore;
	public bool HiscoreClearFlag;
	public bool MovieFlag;
    public int RarryCount;

    private string[] Texts = new string[] {"dialog", "sns"};

	/// <summary>
	/// menuResources and menuResourcesPath are parallel: entry i of each forms one prefab path, and
	/// loops take the count from menuResourcesPath, so both must stay the same length.
	/// </summary>
	private string[] menuResources = new string[] {
		"menu_dialog_racket",
		"menu_plane_sprite",
		"menu_resultscorereward",
		"menu_resultscorenormal",
		"menu_resultscoreover",
        "menu_resultscoresnsbutton",
	};
	
	private string[] menuResourcesPath = new string[] {
		@"MenuPrefabs/@@@@@/dialog/",
		@"MenuPrefabs/@@@@@/common/",
		@"MenuPrefabs/@@@@@/scenegame/result/",
		@"MenuPrefabs/@@@@@/scenegame/result/",
		@"MenuPrefabs/@@@@@/scenegame/result/",
		@"MenuPrefabs/@@@@@/scenegame/result/",
	};

	public ResultSceneContext()
	{
        this.Score = PlayerData.Score;
        this.HighScore = PlayerData.HiScore;
        this.HiscoreClearFlag = PlayerData.HiscoreClearFlag;

        this.checkMovieFlag();

        this.RarryCount = PlayerData.RarryCount;
    }

	/// <summary>
	/// Takes every value directly and reads nothing from PlayerData, so MovieFlag is not derived
	/// here.
	/// </summary>
	public ResultSceneContext(long score, long hiscore, bool iHiscoreClearFlag, bool iMovieFlag, int iRarryCount)
	{
		this.Score = score;
		this.HighScore = hiscore;
		this.HiscoreClearFlag = iHiscoreClearFlag;
		this.MovieFlag = iMovieFlag;
        this.RarryCount = iRarryCount;
    }

	/// <summary>
	/// ゲームシーンに入なおるまでの回数
	/// </summary>
	private static int GAME_BONUS_COUNT {
		// Period of the movie cycle; checkMovieFlag uses it as the modulus.
		get { return 2; }
	}


	/// <summary>
	/// プレハブロード解除.
	/// </summary>
	public void UnloadPrefabResource()
	{
		PrefabDatabase.GetInstance().UnloadText (Texts);

		//メニューを解放
		for (int i = 0, length = menuResourcesPath.Count (); i < length; ++i) {
			string name_ = menuResources [i];
			string path_ = menuResourcesPath [i];

			//解放
			PrefabDatabase.GetInstance ().UnloadMenu (path_ + name_);
		}
	}


	/// <summary>
	/// ロード前呼び出し
	/// </summary>
	public override IEnumerator PreLoad()
	{
		//Text
		string path = @"TextPrefabs/japanese/";
		// Each text name gets the same folder prefix, and that full path is also the key later
		// passed to loader.Get.
		var textlist = new List<string>();
		foreach (var textName in Texts) {
			textlist.Add(path + textName);
		}

		string[] texts = textlist.ToArray();
		using (var loader = new AssetLoader()) {
			loader.Add(texts);
			loader.Load();
			// Yields once per frame until every queued asset has finished loading.
			while (!loader.isDone) {
				yield return null;
			}

			if (loader.error != null) {
				//trycatchでは拾えない。。。
				throw loader.error;
			}
			foreach (var textName in Texts) {
				TextAsset _textAsset = null;
				_textAsset = (TextAsset)loader.Get(path + textName);

				// Registered under the bare text name, the same name UnloadPrefabResource passes
				// through Texts.
				PrefabDatabase.GetInstance().LoadTextInTextAsset(_textAsset, textName, path);
			}
		}



		//ロードするオブジェクトの数をカウント
		int length_ = menuResourcesPath.Count ();

		//ロード一時配列
		var list = new List<string> ();

		//PATH名保管
		for (int i = 0; i < length_; ++i) {
			string name_ = menuResources [i];
			string path_ = menuResourcesPath [i];
			// The placeholder segment becomes the current screen resolution string, so one list
			// serves every resolution.
			path_ = path_.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());

			//ロード
			list.Add (path_ + name_);
		}

		//Loader
		string[] paths = list.ToArray ();
		using (var loader = new AssetLoader()) {
			loader.Add (paths);
			loader.Load ();
			while (!loader.isDone) {
				yield return null;
			}

			if (loader.error != null) {
				//trycatchでは拾えない。。。
				throw loader.error;
			}

			//AssetLoader から　型を指定して　Prefabを取得する
			for (int i = 0; i < length_; ++i) {
				string name_ = menuResources [i];
				string path_ = menuResourcesPath [i];
				// The path is rebuilt the same way as when queueing, so the key given to
				// loader.Get matches the one added.
				path_ = path_.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());
				GameObject _gameobject = null;
				_gameobject = (GameObject)loader.Get (path_ + name_);
				//同期処理
				PrefabDatabase.GetInstance ().LoadPrefabSyncGameObject (_gameobject, name_, path_, PrefabDatabase.PrefabDatabaseType.Menu, (int)AssetBundleManager.AssetBundleType.Resource1);
			}
		}
	}

	private void checkMovieFlag()
	{
        // プレイ回数に周期的にムービーを見せるようにしてある
        var count = GAME_BONUS_COUNT - (PlayerData.PlayCount % (GAME_BONUS_COUNT));
        MovieFlag = (count == 1);
    }

	//
	// デバッグ
	//
	private static void dlog(string msg)
	{
	}

}
