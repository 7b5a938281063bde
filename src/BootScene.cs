/*
 * Boots the app. Awake publishes the inspector-assigned AppInfo and server paths, then runs Boot
 * at once in release builds or hands it to the debug boot menu in development builds. Boot starts
 * BootRoutine on the main-thread dispatcher. BootRoutine restores or seeds the volume settings,
 * loads the five parameter tables and then additively loads the shared UI, splash, analytics, ad
 * and local push scenes in that order. Setting BootInitialized on the splash scene is its last
 * step, which lets the splash move on to the title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public class BootScene : MonoBehaviour {
	public AppInfo appInfo;

	private string[] Texts = new string[]{
		"GameParams",
		"BallParams",
		"RacketParams",
		"CollectionParams",
		"TextParams"
	};

	void Awake () {
		// バージョンの取得
		AppInfo.info = appInfo;

		// APIサーバー設定
		WebAPI.WebAPIConf.ServerPath = appInfo.APIServer;
		WebAPI.WebAPIConf.StorageServerPath = appInfo.FileServer;

		//テストは設定からの読み込みに
		WebAPI.WebAPIConf.UseResources = true;

		// 開発ビルドはデバッグメニューで設定を選んでから起動する
		if (Debug.isDebugBuild) {
			// Boot is handed to the menu as a callback rather than called here.
			DebugBootMenuScene.Open(Boot);
		} else {
			Boot();
		}
	}

	//---------------------------------------------------------
	// シーケンス
	//---------------------------------------------------------
	/// <summary>
	/// アプリ起動処理.
	/// </summary>
	void Boot () {
		Debug.Log (string.Format("Version={0}" , appInfo.version));

		MainThreadDispatcher.StartCoroutine (BootRoutine ());
	}

	IEnumerator BootRoutine() {
		// ゲーム音量の読み込み
		if (!PlayerData.Load())
		{
			// These defaults apply only when no saved player data loads, and they are saved at
			// once so the next start finds them.
			PlayerData.BgmVolume = 0.7f;
			PlayerData.SeVolume = 1.0f;
			PlayerData.Save();
        }

		// TextDataをよみこみます 
		List<ExcelDataEntity> excelDataList = new List<ExcelDataEntity>();

		string path = "ExcelPrefabs/";
		var textlist = new List<string> ();
		foreach(var textName in Texts) {
			textlist.Add (path + textName);
		}

		var texts = textlist.ToArray();

		using(AssetLoader loader = new AssetLoader ()) {
			loader.Add (texts);

			loader.Load ();

			while(!loader.isDone) {
				yield return null;
			}

			if(loader.error != null) {
				throw loader.error;
			}

			// Entries are added in the same order as Texts, and ExcelMasterData.Load receives both
			// lists together, so the two orders must match.
			foreach(var textName in Texts) {
				// TextAssetを読み込みます
				excelDataList.Add ((ExcelDataEntity)loader.Get (path + textName));
			}
		}
		ExcelMasterData.Load(Texts, excelDataList);

		yield return Application.LoadLevelAdditiveAsync ("CommonUI");

		CommonUI.Instance.Background.SetActive(false);

		yield return Application.LoadLevelAdditiveAsync ("SplashScene");
		// The splash object is looked up right after its scene loads and is only flagged after
		// every later scene is in place.
		SplashScene splashScene = FindObjectOfType<SplashScene>();

		yield return Application.LoadLevelAdditiveAsync ("GoogleAnalytics");
		DontDestroyOnLoad(GameObject.Find("GoogleAnalytics"));

		yield return Application.LoadLevelAdditiveAsync ("Adfurikun");
		DontDestroyOnLoad(GameObject.Find("Adfurikun"));

		yield return Application.LoadLevelAdditiveAsync("LocalPush");
		DontDestroyOnLoad(GameObject.Find("LocalPush"));

		splashScene.BootInitialized = true;
	}
}
