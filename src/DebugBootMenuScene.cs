/*
 * Runs a debug boot screen that collects launch settings before the game starts. Open stores a
 * callback in a static field, which survives the scene load, and then loads this scene. Awake
 * links the option and server submenus back to this component and fills their popups. Pressing the
 * start button runs StartGame, which turns the chosen options and server into WebAPIConf settings
 * and then invokes the stored callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using WebAPI;

public class DebugBootMenuScene : MonoBehaviour
{
	public UILabel Version;
	public UIButton GameStartButton;
	
	public UserMenu userMenu;
	public OptionMenu optionMenu;
	public ServerMenu serverMenu;
	
	private static System.Action mCallback;

	/// <summary>
	/// Call this instead of loading the scene directly, or StartGame will have no callback to hand
	/// control back to.
	/// </summary>
	public static void Open(System.Action callback)
	{
		mCallback = callback;
		Application.LoadLevel("DebugBootMenuScene");
	}
	
	/// <summary>
	/// The submenus get their Menu reference before Init runs, so Init code can rely on it.
	/// </summary>
	void Awake ()
	{
		optionMenu.Menu = this;
		serverMenu.Menu = this;
		optionMenu.Init();
		serverMenu.Init();
		
		Version.text = string.Format("version {0}({1})", AppInfo.info.version, AppInfo.info.versionCode);
		EventDelegate.Add(GameStartButton.onClick, StartGame);
	}
	
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the rest of this method still runs on
	/// a live object.
	/// </summary>
	void StartGame()
	{
		Destroy(this.gameObject);

		// The popup data is the boxed bool key set up in OptionMenu.Init, with OFF selected by
		// default.
		if ((bool)optionMenu.LogViewerSelector.data)
		{
			Application.LoadLevelAdditive("DebugLogWindow");
		}

		if (optionMenu.UseAssetBundleSelector.data != null && !(bool)optionMenu.UseAssetBundleSelector.data)
		{
			WebAPIConf.UseResources = true;//リソースを直接読みに
		}
		Debug.Log ("useResource = " + WebAPIConf.UseResources);

		// The selected item's data is the ServerData object stored in itemData by ServerMenu.Init,
		// and its path is used for both the API server and the storage server.
		var server = serverMenu.ServerSelector.data as ServerMenu.ServerData;
		WebAPIConf.ServerPath = server.ServerPath;
		WebAPIConf.StorageServerPath = server.ServerPath;

		// The callback is cleared after its first call, so a second StartGame cannot run it again.
		if (mCallback != null)
		{
			mCallback();
			mCallback = null;
		}
	}
	
	[System.Serializable]
	public class UserMenu
	{
		[System.NonSerialized]
		public DebugBootMenuScene Menu;
		
		public UILabel UserID;
		public UILabel GUID;
		public UIButton ClearButton;
		bool confirm = false;
		
		public void Init()
		{

		}
		
		/// <summary>
		/// The first tap only turns the button red and relabels it; the second tap hides the button
		/// and blanks both ID labels.
		/// </summary>
		void OnTapClear()
		{
			if(!confirm)
			{
				ClearButton.normalSprite = "button_m_red";
				ClearButton.pressedSprite = "button_m_red_on";
				ClearButton.GetComponentInChildren<UILabel>().text = "削除確認";
				confirm = true;
				return;
			}
			
			ClearButton.gameObject.SetActive(false);
			UserID.text = string.Empty;
			GUID.text = string.Empty;
		}
	}
	
	[System.Serializable]
	public class OptionMenu
	{
		[System.NonSerialized]
		public DebugBootMenuScene Menu;
		
		public UIPopupList LogViewerSelector;
		public GameObject UseAssetBundle;
		public UIPopupList UseAssetBundleSelector;
		public GameObject CheckCRC;
		public UIPopupList CheckCRCSelector;
		
		public void Init()
		{
			// Keys and Values enumerate in matching order, so item i's label always pairs with
			// item i's bool in the popup.
			var boolDataLabels = new Dictionary<object, string>()
			{    
			    {true, "ON"},
			    {false, "OFF"},
			};
			
			LogViewerSelector.itemData = boolDataLabels.Keys.ToList();
			LogViewerSelector.items = boolDataLabels.Values.ToList();
			LogViewerSelector.value = boolDataLabels[false];
		}
	}
	
	[System.Serializable]
	public class ServerMenu
	{
		[System.NonSerialized]
		public DebugBootMenuScene Menu;
		
		public UIPopupList ServerSelector;
		public UILabel ServerPath;
		public UILabel AssetServerPath;
		public UIPopupList RequestSelector;
		public UIPopupList ResultSelector;
		
		public class ServerData
		{
			public string ServerName;
			public string ServerPath;
		}
		
		public void Init()
		{
			var servers = new List<ServerData>
			{
				new ServerData()
				{
					ServerName = "Localhost",
					ServerPath = "http://localhost:8080",
				},
				new ServerData()
				{
					ServerName = "Product",
					ServerPath = "http://localhost:8080",
				},
			};
			
			// items and itemData are parallel lists, so each server name maps to its ServerData by
			// index.
			ServerSelector.itemData = servers.Cast<object>().ToList();
			ServerSelector.items = servers.Select (x => x.ServerName).ToList();
			// The handler is registered before the initial value is set, so any change
			// notification from that assignment already updates the path labels.
			EventDelegate.Add(ServerSelector.onChange, UpdatePathLabel);
			ServerSelector.value = servers[0].ServerName;
		}
		
		void UpdatePathLabel()
		{
			var data = ServerSelector.data as ServerData;
			if (data != null)
			{
				ServerPath.text = data.ServerPath;
				AssetServerPath.text = data.ServerPath;
			}
		}
	}
}
