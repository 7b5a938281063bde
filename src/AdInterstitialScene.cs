/*
 * Watches the interstitial ad task every frame and destroys this scene's game object once that
 * task reports its exit phase. Update polls the task singleton. While the task is waiting, Update
 * asks it to switch to the interstitial; when the task exits, Update raises mGoTitle. A stream set
 * up in Awake sees the flag on a later frame and destroys the object a single time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// インターステージ広告シーン
/// </summary>
public class AdInterstitialScene : ManagedScene
{
	public bool BootInitialized { get; set; }

    bool mGoTitle = false;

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

        //タイトルへ遷移
        Observable.EveryUpdate()
            .Where(_ => mGoTitle)
            .Take(1)
            .Subscribe(_ => {
                GameObject.Destroy(gameObject);
            });
    }

    private void OnGoTitle() {
        mGoTitle = true;
    }

    public override void Update()
    {
        base.Update();
        // This check runs on every frame for as long as the task reports waiting, so
        // ChangeInterStitial can be called on several frames in a row.
        if(SceneGame.BootAdfurikunTask.GetInstance().isWaitInterstitial()){
            dlog("SceneGame.BootAdfurikunTask.GetInstance().ChangeInterStitial call");
            SceneGame.BootAdfurikunTask.GetInstance().ChangeInterStitial();
        }

        if (SceneGame.BootAdfurikunTask.GetInstance().isExitPhase() && !mGoTitle) {
            dlog("OnGoTitle call");
            OnGoTitle();
        }
    }

    private static void dlog(string msg){
    }
}
