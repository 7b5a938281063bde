/*
 * Runs scene changes one at a time. ChangeScene wraps the transition coroutine in a processor and
 * starts it at once if none is running; otherwise it stores the processor as the single pending
 * change. A running processor holds a UI lock and sends exceptions to ErrorHandler. Its Finally
 * step releases the lock, clears the current slot and starts the pending processor. FadeScreen
 * tweens the alpha of one shared black overlay over a number of frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
/*
 *  シーン遷移を担当する
 */
//! シーンマネージャ
public static partial class SceneManager
{
    //! シーン変更管理
    private class ChangeSceneProcessor
    {
        private Func<IEnumerator> coroutine = null;
        private IDisposable cancelToken = null;

        public ChangeSceneProcessor(System.Func<IEnumerator> coroutine)
        {
            this.coroutine = coroutine;
        }

        public void Start()
        {
            var lockToken = CommonUI.UILock();
            SceneManager.currentChangingProcessor = this;
            // The subscription is kept so Cancel can stop the coroutine; CatchIgnore turns an
            // exception into completion, so Finally still runs after a failed transition.
            this.cancelToken = Observable.FromCoroutine(this.coroutine)
                .CatchIgnore((System.Exception ex) => {
                    // 例外ハンドラ
                    SceneManager.ErrorHandler(ex);
                }).Finally(() => {
                    // 常に呼ばれるやつ
                    lockToken.Dispose();
                    // Current is cleared before p.Start so that p can set itself as current, and
                    // the pending slot is emptied first so the same processor is not started
                    // twice.
                    SceneManager.currentChangingProcessor = null;
                    if (SceneManager.pendingChangingProcessor != null) {
                        var p = SceneManager.pendingChangingProcessor;
                        SceneManager.pendingChangingProcessor = null;
                        p.Start();
                    }
                }).Subscribe();
        }

        public void Cancel()
        {
            if (this.cancelToken == null) {
                return;
            }

            this.cancelToken.Dispose();
            this.cancelToken = null;
        }
    }

    //! シーン変更イベントを発火する用
    private static UniRx.Subject<string> mChangeSceneEventDispatcher = new UniRx.Subject<string>();
    //! シーン変更時イベントを受け取る
    public static UniRx.IObservable<string> ChangeSceneEventDispatcher {
        get { return mChangeSceneEventDispatcher; }
    }

    private static SceneManager.ChangeSceneProcessor currentChangingProcessor = null;
    private static SceneManager.ChangeSceneProcessor pendingChangingProcessor = null;
    private static UIWidget TransitionFadeCover = null;

    //! シーンロードアセアン版。本レベルで直接呼び出ししてくだされ。
    public static IEnumerator LoadLevel(string levelName)
    {
        var op = Application.LoadLevelAsync(levelName);
        // Polls once per frame until the async load reports done; the new level replaces the
        // loaded one.
        while (op.isDone == false)
        {
            yield return null;
        }
    }

    //! シーンロードアセアン版(Additive)。本レベルで直接呼び出ししてくだされ。
    public static IEnumerator LoadLevelAdditive(string levelName)
    {
        // Polls the same way, but the level's objects are added to those already loaded.
        var op = Application.LoadLevelAdditiveAsync(levelName);
        while (op.isDone == false) {
            yield return null;
        }
    }

    //! シーン遷移。アニメーションなし
    public static void ChangeScene(string nextScene)
    {
        ChangeScene<ManagedSceneContext>(nextScene, null);
    }

    //! シーンを変更する
    public static void ChangeScene<TContext>(string nextScene, TContext context, bool showLongLoading = false) where TContext : ManagedSceneContext
    {
        // The lambda defers building the routine until the processor starts, so a pending change
        // keeps its arguments but runs later.
        var processor = new SceneManager.ChangeSceneProcessor(
            () => SceneManager.ChangeSceneRoutine(nextScene, context, showLongLoading)
        );

        if (SceneManager.currentChangingProcessor != null)
        {
            Debug.Log("ChangeScene(" + nextScene + ") is pending.");
            // Only one change can wait; a call made while another change is already pending
            // overwrites it, so the latest request wins.
            SceneManager.pendingChangingProcessor = processor;
        } else
        {
            processor.Start();
        }
    }

    private static void ChengeSceneCheckPoint()
    {
        if (pendingChangingProcessor != null)
        {
            // Cancels the running change when a newer one is waiting.
            currentChangingProcessor.Cancel();
        }
    }

    //! 現在のシーン一覧を返す
    private static IEnumerable<ManagedScene> GetScenes()
    {
        // Searches every active MonoBehaviour in the loaded scenes and keeps those deriving from
        // ManagedScene.
        return GameObject.FindObjectsOfType<MonoBehaviour>().OfType<ManagedScene>().ToArray();
    }

    //! 画面フェードを行う
    private static UniRx.IObservable<Unit> FadeScreen(float from, float to, int frame = 10)
    {
        if (TransitionFadeCover == null)
        {
            // The overlay is created once and then reused; later fades start from its current
            // alpha and ignore the from argument.
            TransitionFadeCover = CommonUI.Instance.OverlayController.AddChild(CommonUI.Instance.BlackCoverPrefab.gameObject, true).GetComponent<UIWidget>();
            var c = UnityEngine.Color.black;
            c.a = from;
            TransitionFadeCover.color = c;
        }
        else
        {
            from = TransitionFadeCover.color.a;
        }

        return
            Observable.EveryUpdate().Take(frame).Select(f => {
                // f counts updates from 0, so delta runs from 1/frame up to 1; with frame 10, from
                // 0 and to 1 the alpha goes 0.1, 0.2 up to 1.0, and Last emits once the final
                // frame is applied.
                var delta = (f+1) / (float)frame;
                var color = UnityEngine.Color.black;
                color.a = Mathf.Lerp(from, to, delta);
                TransitionFadeCover.color = color;
                return Unit.Default;
            }).Last();
    }


    //! シーン遷移の失敗を使う例外
    public static void ErrorHandler(System.Exception error)
    {
        Debug.Log("SceneManager.ErrorHandler: " + error.GetType() + "(" + error.Message + ")\n" + error.ToString() + "\n----\n" + error.StackTrace);
    }


    //! タイトルに戻る
    private static void ResetGame()
    {
        // Hides every overlay child, then changes to TitleScene after EmptyScene has finished
        // loading.
        foreach (var child in CommonUI.Instance.OverlayController.Children)
        {
            child.SetActive(false);
        }

        Observable.ToObservable(LoadLevel("EmptyScene"))
            .Subscribe(_ => ChangeScene("TitleScene"));
    }
}
