/*
 * Performs a scene change as a coroutine in which each yielded step finishes before the next
 * begins. It ends by publishing the new scene name on mChangeSceneEventDispatcher. The loading
 * indicator stays up through the whole change, because the using block disposes it only after the
 * fade back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
/*
 *  シーン遷移の本体
 */
public static partial class SceneManager
{
    //! シーン遷移処理：暗転→旧シーン解放→ロード→先読み→初期化→明転
    private static IEnumerator ChangeSceneRoutine<TContext>(string nextScene, TContext context, bool showLongLoading) where TContext : ManagedSceneContext
    {
        using (CommonUI.ShowLoadingIndicator(showLongLoading))
        {
            // 暗転
            yield return FadeScreen(0, 1).ToLazyTask().Start();
            ChengeSceneCheckPoint();

            // 旧シーンの解放(破棄前に行う)
            var oldScenes = GetScenes().ToArray();
            foreach (var scene in oldScenes)
            {
                yield return scene.Unload();
                yield return scene.Dispose();
            }

            // 次シーンのロード後に先読みするので、先読みしたものは破棄されない
            yield return LoadLevel(nextScene);
            if (context != null)
            {
                yield return context.PreLoad();
            }

            // 新しいシーンの初期化
            foreach (var scene in GetScenes().Except(oldScenes).ToArray())
            {
                scene.SetContext(context);
                yield return scene.Init();
            }
            ChengeSceneCheckPoint();

            // 明転してカバーを外す
            yield return FadeScreen(1, 0).ToLazyTask().Start();
            TransitionFadeCover.gameObject.SetActive(false);
        }
        mChangeSceneEventDispatcher.OnNext(nextScene);
    }
}
