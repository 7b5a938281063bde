/*
 * Runs the collection screen. Awake registers a CollectionManager task, gives it the serialized
 * sprite, norma and background lists, and switches the banner ads. SetContext copies the context's
 * collection data into PlayerData, Init waits until the manager finishes loading, and Unload exits
 * the manager and saves PlayerData. Tapping an item opens a CollectionDialog only for entries
 * marked opened. The back button returns to the title scene, either at once or after an
 * interstitial ad reports back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionScene : ManagedScene {
	
	[SerializeField]
	protected Camera uirootcamera;
	[SerializeField]
	protected UIRoot uiroot;
    [SerializeField]
    protected GameObject anchorpaneltopscrollbar;
    [SerializeField]
    protected GameObject anchorpanelbottomscrollbar;
    [SerializeField]
    public GameObject CollectionDialogPrefab;
    [SerializeField]
    protected List<UISprite> uispritesamnale;
    [SerializeField]
    List<UISprite> norma;
    [SerializeField]
    List<GameObject> background;
    protected CollectionSceneContext mContext;
    protected Reverie.SceneGame.NCollection.CollectionManager fCollectionManager;
    public int selectImageId { set { fselectImageId = value; } }
    protected int fselectImageId = 1;//選んだIDを入れる用


	public override void Awake() {
		base.Awake();

		AlviZa.Task.SetSystemInit(false);
		// These global lookup paths are reset by ConstParams.ResetParams when Dispose runs.
		AlviZa.ConstParams.FindGameObjectPanel = "CollectionScene/UI Root/Camera";
		AlviZa.ConstParams.FindGameObjectCamera = "CollectionScene/UI Root/Camera";

		// This must run before the list assignments below and before Init, which polls isLoadEnd
		// on this instance.
		fCollectionManager = AlviZa.Task.SAddTask(typeof(Reverie.SceneGame.NCollection.CollectionManager), "_collectionManager", null) as Reverie.SceneGame.NCollection.CollectionManager;
        fCollectionManager.uispritelist = uispritesamnale;
        fCollectionManager.normaList = norma;
        fCollectionManager.backgroundList = background;
        
        // 広告設定
        SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().HideAdfurikunBannerAll();
        // All banners are hidden first, so only the collection footer and header remain shown.
        SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunBannerAd(SceneGame.Common.AdfurikunManagerCountTimer.BannerID.collection_footer);
        SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunBannerAd(SceneGame.Common.AdfurikunManagerCountTimer.BannerID.collection_header);
	}
	
	public override void Start() {
		base.Start();
	}

	public override void SetContext(ManagedSceneContext context) {
		// The cast throws if a different context type is passed.
		mContext = (CollectionSceneContext)context;
		
		// OnOpenDialog later searches PlayerData.CollectionSaveData, so it reads the list
		// installed here.
		PlayerData.CollectionSaveData = mContext.collectionData;
	}
	
	public override IEnumerator Init() {
        // GAアナリティクス：クリック箇所の複製
        GoogleAnalyticsWrapper.OnTrackScreenview("Collection");

		// Yields one frame at a time until the manager sets isLoadEnd. There is no timeout, so the
		// scene waits for as long as loading is not finished.
		while (!fCollectionManager.isLoadEnd) {
			yield return null;
		}

		yield break;
	}

	public override IEnumerator Unload() {
        if (fCollectionManager != null)
        {
            // Exit is skipped when Awake never created the manager.
            fCollectionManager.Exit(-1);
        }

		// The context's list is written back to PlayerData before saving.
		PlayerData.CollectionSaveData = mContext.collectionData;
		PlayerData.Save();

		yield break;
	}
	
	public override IEnumerator Dispose() {
		AlviZa.ConstParams.ResetParams();
		yield break;
	}
	
	public override void Update ()
	{
		base.Update ();
	}
	
	public void OnClickBackButton()
	{
        SoundManager.Play("se_cancel",false,SoundManager.PlayID.SE_2);

        // GAアナリティクス：クリック箇所の複製
        GoogleAnalyticsWrapper.OnTrackEvent("Collection", "TitleButton", "MainScreen");

        // インタースティシャルＣＭ表示 追加
        SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().setCallback_Inter(Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.collection, callback_interstitial);
        // When this returns false, the scene changes at once. When it returns true, the change is
        // left to callback_interstitial, which was registered just above.
        bool retShowInter = SceneGame.Common.AdfurikunManagerCountTimer.GetInstance().ShowAdfurikunIntersAd(Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID.collection);
        if (!retShowInter)
        {
            SceneManager.ChangeScene<TitleSceneContext>("TitleScene", new TitleSceneContext(), false);
        }
        else
        {
            // 表示中はクリック無効の為、エラー回避の為全コライダーをＯＦＦにしておく
            Collider[] colliders = this.GetComponentsInChildren<Collider>();
            foreach (Collider item in colliders)
            {
                item.enabled = false;
            }
        }

    }

	public void OnOpenDialog(GameObject igameobject)
	{
		var idname = igameobject.name;
		dlog("idname"+idname);
		//Item ○部分だけ検出したい
		string targetname = "Item ";
		int targetlength = targetname.Length;
		// Strips the "Item " prefix from the tapped object's name: "Item 12" gives "12" and then
		// id 12. int.Parse throws if the rest is not a number, and Remove throws if the name is
		// shorter than the prefix.
		string idnumbername = idname.Remove(0,targetlength);
		int id_ = int.Parse(idnumbername);
		
		var opened = false;
		// An id with no save entry counts as not opened, the same as an entry whose opened flag is
		// false.
		var openeddata = PlayerData.CollectionSaveData.Find(x => x.id == id_);
		if (openeddata != null)
		{
			opened = openeddata.opened;
		}
		
		// A locked item only plays a tap sound; no analytics event is sent and no dialog opens.
		if (opened == false)
		{
            SoundManager.Play("se_tap");
			return;
		}
		// GAアナリティクス：クリック箇所の複製
		GoogleAnalyticsWrapper.OnTrackEvent("Collection", string.Concat("Collection", id_, "Button"), "MainScreen");

        SoundManager.Play("se_window");
		dlog("id_ " + id_);
		// OpenDialog instantiates the prefab under the overlay, so each tap gets a fresh dialog.
		var dialog = CommonUI.OpenDialog(CollectionDialogPrefab).GetComponent<CollectionDialog>();
		dialog.SetMessage(string.Empty, string.Empty);
		dialog.SetSpriteImage(id_);
		dialog.AddActionCloseButton(
			() => {
				dialog.Close();
				dlog("close dialog");
			}
		);
	}

    // インタースティシャルＣＭ 追加
    private void callback_interstitial(int index, bool showed)
    {
        // Changes to the title scene whatever values index and showed hold.
        SceneManager.ChangeScene<TitleSceneContext>("TitleScene", new TitleSceneContext(), false);
    }

    /// <summary>
    /// dlog discards its message, so the debug calls in this class produce no output.
    /// </summary>
    static void dlog(string msg)
	{
	}
}
