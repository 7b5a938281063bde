/*
 * Shows the splash screen and moves to the title scene after a five-second wait or a tap, but
 * never before boot has set BootInitialized. Awake starts the wait as a coroutine whose completion
 * sets mGoTitle. A per-frame stream changes scene once, on the first frame where both the flag and
 * BootInitialized are true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// スプラッシュ画面
/// [スプラッシュ画面 遷移機能]
/// ・一定時間後自動的に標準パネル設定画面へと遷移する
/// ・ユーザがタップしたら自動的に標準パネル設定へと遷移する
/// </summary>
public class SplashScene : ManagedScene
{
	private const float AUTO_CHANGE_SCENE_TIME = 5.0f; /* 自動的に標準パネル設定画面に変更する時間はここで変更できます */

	[SerializeField]
	public UITweener Fadein;

	bool mGoTitle = false;

	public bool BootInitialized { get; set; }

	private System.IDisposable mUpdateRoutineToken = null;

	public override IEnumerator Init () {
		yield break;
	}

	public override IEnumerator Unload() {
		yield break;
	}

	public override IEnumerator Dispose() {
		yield break;
	}

	public override void Awake() {
		base.Awake();

        mUpdateRoutineToken = Observable.FromCoroutine(WaitRoutine)
			.Subscribe(
				_ => {},
				ex => {},
				() => {
					mGoTitle = true;
				});

        //自動遷移
        Observable.EveryUpdate()
            .Where(_ => (mGoTitle) && BootInitialized)
            .Take(1)
            .Subscribe(_ => {
				// タイトルへ遷移
				TitleSceneContext scenenContext = new TitleSceneContext();
				SceneManager.ChangeScene<TitleSceneContext>("TitleScene", scenenContext, false);
			});

	}

	IEnumerator WaitRoutine() {
		yield return new WaitForSeconds(AUTO_CHANGE_SCENE_TIME);
	}

	/// <summary>
	/// UIボタンイベント: 標準パネル設定画面へ変更する
	/// </summary>
	private void OnTapScreen()
	{
		// A tap ends the wait subscription and sets the flag directly, so the scene change still
		// waits for BootInitialized.
		if ( mUpdateRoutineToken != null ) {
			mUpdateRoutineToken.Dispose();
		}
		mGoTitle = true;
	}
}
