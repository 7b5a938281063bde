/*
 * Persistent UI singleton that survives scene loads and offers shared services. It opens dialogs
 * over an OverlayController with a tinted cover, keeps a reference-counted input lock cover, and
 * tracks the screen size. Each frame Update compares Screen's size with the cached values, and on
 * a change every registered ManagedScene is told to set its manual height. OpenDialog reads
 * Instance directly, so Awake must have run before it is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

class CommonUI : MonoBehaviour
{
    protected const int INVALID_VALUE = -1;
    public const int MANUAL_WIDTH = 720;
	public const int MANUAL_HEIGHT = 1280;
	
	[SerializeField] public GameObject MessageDialogPrefab;
	[SerializeField] public OverlayController OverlayController;
	[SerializeField] public UIWidget BlackCoverPrefab;
		
	[SerializeField] public UIWidget LockCover;
	
	[SerializeField] public UIRoot UIRoot;
	[SerializeField] public Camera Camera;
	[SerializeField] public GameObject Background;
	[SerializeField] public Color DialogBackColor = new Color(0, 0, 0, 0.5f);

	protected List<IDisposable> mLockTokens = new List<IDisposable>();
	protected List<ManagedScene> mUIRootUpdaterList = new List<ManagedScene>();
	
    /// <summary>
    /// Both start at -1, so the first Update always sees a change and calls AjustScreen.
    /// </summary>
    protected int mScreenWidth = INVALID_VALUE, mScreenHeight = INVALID_VALUE;

	public static CommonUI Instance { get; private set; }
	
	public int ScreenWidth {
		get { return mScreenWidth; }
	}
	
	public int ScreenHeight {
		get { return mScreenHeight; }
	}
	
	void Awake ()
	{
		Instance = this;

		LockCover.gameObject.SetActive(false);
		MonoBehaviour.DontDestroyOnLoad(this.gameObject);
    }
	
	void Update ()
	{
		var screenWidth = Screen.width;
		var screenHeight = Screen.height;
		
        if (mScreenHeight != screenHeight || mScreenWidth != screenWidth)
            AjustScreen(screenWidth, screenHeight);
	}
	
	public int AddUIRootUpdater(ManagedScene root)
	{
		mUIRootUpdaterList.Add(root);
		// Returns the list index. If the scene was already registered, IndexOf gives its first
		// position, not the new one.
		return mUIRootUpdaterList.IndexOf(root);
	}
	
	public void RemoveUIRootUpdater(ManagedScene updater)
	{
		mUIRootUpdaterList.Remove(updater);
	}
	
	public static GameObject OpenDialog(GameObject prefab, System.Action onClose = null, bool isCover = true)
	{
		var self = Instance;
		
		var child = Instance.OverlayController.AddChild(prefab);
		// The cover is added beside the dialog, under the panel that AddChild created, so it is
		// destroyed with that panel when the dialog closes.
		var cover = NGUITools.AddChild(child.transform.parent.gameObject, Instance.BlackCoverPrefab.gameObject).GetComponent<UIWidget>();
		cover.gameObject.SetActive(true);
		// With isCover false a cover is still added, only tinted with alpha 0.1 instead of
		// DialogBackColor.
		cover.color = isCover ? self.DialogBackColor : new Color(0,0,0,0.1f);
		IDisposable token = Disposable.Empty;
		// Checks every frame until the dialog is destroyed or deactivated, then unsubscribes and
		// calls onClose once. The first check runs on a later frame, after token already holds the
		// real subscription.
		token = Observable.EveryUpdate().Where(_ => child == null || !child.activeSelf).Subscribe(_ => {
            token.Dispose();
			if (onClose != null)
				onClose();
		});
		
		// Scales the dialog in over seven frames: x runs from 0 to 6, so the scale goes 0, 1/6,
		// and so on up to 1. Only after that does tapping the cover close the dialog, by
		// deactivating it.
		Observable.EveryUpdate().Take(7).Subscribe(x => {
			if (child != null)
				child.transform.localScale = Vector3.one * (x / 6f);
		}, () => {
			if (cover != null) {
				var eventTrigger = cover.gameObject.AddComponent<UIEventTrigger>();
				EventDelegate.Add(eventTrigger.onClick, () => {
                    if (child != null)
                        child.SetActive(false);
				});
			}
		});
		
		return child;
	}
	
	/// <summary>
	/// UIをロックする
	/// IDisposableからDisposeを呼びだすことでロックが解除される。
	/// </summary>
	public static IDisposable UILock()
	{
		var self = Instance;
		
		IDisposable token = Disposable.Empty;
		// Without an instance, the empty token is returned and nothing is locked.
		if (Instance != null)
		{
			token = Disposable.Create(() => {
				// Each call adds its own token, and the cover hides only once the last token is
				// disposed, so two locks need two Dispose calls. Disposing a token that is already
				// gone removes nothing.
				if (self.mLockTokens.Contains(token))
					self.mLockTokens.Remove(token);
				
				if (self.mLockTokens.Count == 0)
					self.LockCover.gameObject.SetActive(false);
			});
			self.mLockTokens.Add(token);
			self.LockCover.gameObject.SetActive(true);
		}
		
		return token;
	}
	
	public static IDisposable ShowLoadingIndicator(bool isLong = false)
	{
		return Disposable.Empty;
	}

	public static void SetAssetLoaderToLoading(AssetLoader loader)
	{
	}
	
    public void AjustScreen(int screenWidth, int screenHeight)
{
        if (mScreenWidth != screenWidth || mScreenHeight != screenHeight)
        {
            // A width change also triggers this, passing the unchanged height to every registered
            // scene.
            mUIRootUpdaterList.ForEach((s) => s.SetManualHeight(screenHeight));
            mScreenWidth = screenWidth;
            mScreenHeight = screenHeight;
        }
    }
    public void SetManualHeight(UIRoot root, int height)
    {
        // Sets root.manualHeight to MANUAL_HEIGHT, 1280, whatever height is passed.
        root.manualHeight = CommonUI.MANUAL_HEIGHT;
    }
}
