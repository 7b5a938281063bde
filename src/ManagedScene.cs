/*
 * Base class for scene behaviours: subclasses supply Init, Unload and Dispose coroutines. On
 * Awake, a UIRoot found on this object or its children is forced to constrained scaling and
 * registered with CommonUI, and it is unregistered again on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;

public abstract class ManagedScene : UniRx.ObservableMonoBehaviour
{
    //! UIルート
    protected UIRoot mUIRoot = null;

    //! 初期化
    public abstract IEnumerator Init();

    //! アンロード
    public abstract IEnumerator Unload();

    //! 破棄
    public abstract IEnumerator Dispose();


    protected ManagedScene()
    {
    }


    //! コンテキストを設定
    public virtual void SetContext(ManagedSceneContext context)
    {
        // do nothing.
    }


    public override void Awake()
    {
        base.Awake();
        // GetComponentInChildren also checks this object itself and keeps only the first UIRoot it
        // finds.
        var uiRoot = this.mUIRoot = this.GetComponentInChildren<UIRoot>();
        if (null != uiRoot)
        {
            if (uiRoot.scalingStyle != UIRoot.Scaling.Constrained) {
                uiRoot.scalingStyle = UIRoot.Scaling.Constrained;
            }

            CommonUI.Instance.AddUIRootUpdater(this);
            CommonUI.Instance.AjustScreen(UnityEngine.Screen.width, UnityEngine.Screen.height);
        }
    }


    public override void OnDestroy()
    {
        // Runs even when Awake found no UIRoot and registered nothing.
        CommonUI.Instance.RemoveUIRootUpdater(this);
        base.OnDestroy();
    }

    //! UIRootマニュアル高さ
    public void SetManualHeight(int height)
    {
        CommonUI.Instance.SetManualHeight(this.mUIRoot, height);
    }
}
