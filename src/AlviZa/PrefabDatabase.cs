/*
 * Keeps a runtime registry of GameObject prefabs and parsed text assets, each keyed by the last
 * '/' segment of its name, a PrefabDatabaseType category and an integer resourceid. Prefabs enter
 * f_prefabs in one of two ways. They can be added synchronously from Resources, from an
 * AssetBundle or from a caller's GameObject. They can also be queued in f_loadQueue, which Update
 * drains through the LoadPrefab coroutine two items per frame. Prefab entries are reference
 * counted: a repeated load of an existing key increments count, and UnloadPrefab decrements it and
 * drops the entry at zero. Texts go into f_texts as split lines with no count, while the
 * per-category wrappers only fix the type and a default Resources folder before calling the
 * generic methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace AlviZa
{
	/// <summary>
	/// Single MonoBehaviour registry reached through GetInstance; all lists are instance fields, so
	/// every caller shares one set of entries.
	/// </summary>
	public class PrefabDatabase : MonoBehaviour {

		/// <summary>
		/// Category that forms part of every lookup key, so the same name under Image and under
		/// Model gives two independent entries. Text is used only for entries in f_texts.
		/// </summary>
		public enum PrefabDatabaseType
		{
			None,
			Image,
			Animation,
			Model,
			Menu,
			Font,
			Text,
			Panel
		}
		/// <summary>
		/// True from the first step of the LoadPrefab coroutine until it finds the queue empty;
		/// IsLoading reads it together with the queue length.
		/// </summary>
		bool f_loading;
		/// <summary>
		/// Serves two roles. As a queued request, name holds the full name passed in, path holds
		/// the resolved folder and prefab is null. As a registry entry, name is the last path
		/// segment, prefabName is the full name and path stays empty.
		/// </summary>
		public class PrefabInfo{
			public PrefabDatabaseType type;
			public GameObject prefab;
			/// <summary>
			/// Number of loads not yet matched by an UnloadPrefab; the entry leaves f_prefabs when
			/// this reaches 0.
			/// </summary>
			public int count;
			public string name = "";
			public string path = "";
			public string prefabName = "";
			/// <summary>
			/// -1 matches the default argument of every public method, so callers that never pass
			/// an id all share the -1 key space.
			/// </summary>
			public int resourceid = -1;
		}	
		/// <summary>
		/// Registry entry for a parsed TextAsset; textLines is filled by the line splitter in
		/// LoadText or LoadTextInTextAsset, and there is no reference count.
		/// </summary>
		public class TextInfo{
			public PrefabDatabaseType type;
			public TextAsset prefab;
			public string name = "";
			public string path = "";
			public List<string> textLines = new List<string>();
			public int resourceid = -1;
		}
				
		private List<PrefabInfo> f_prefabs = new List<PrefabInfo>();
		private List<TextInfo> f_texts = new List<TextInfo>();
		
		/// <summary>
		/// FIFO of pending async requests, consumed from index 0 by LoadPrefab; entries here are
		/// not yet visible to GetPrefab or ExistsPrefab.
		/// </summary>
		private List<PrefabInfo> f_loadQueue = new List<PrefabInfo>();
		
		// Private constructor to prevent instantiation
	    private PrefabDatabase() {}
		
		// Thread-safe singleton implementation
	    static PrefabDatabase f_instance = new GameObject("PrefabDatabase").AddComponent("PrefabDatabase") as PrefabDatabase;
 		/// <summary>
 		/// f_instance is built by the static field initializer when the type is first used, which
 		/// creates a GameObject named PrefabDatabase carrying this component; this returns that
 		/// same object on every call.
 		/// </summary>
 		public static PrefabDatabase GetInstance() {
	      return f_instance;
	    }
		
		protected void Awake () {
	    }
		
		// Use this for initialization
		protected void Start () {
	    }
	
		// Update is called once per frame
		protected void Update () {
			// The f_loading flag stops a second LoadPrefab coroutine from starting while one is
			// still draining the queue; it is set on the coroutine's first step and cleared only
			// after the queue is empty.
			if(f_loadQueue.Count > 0 && !f_loading)
			{
				// Started by name through Unity's string overload, so the coroutine can also be
				// stopped by the name "LoadPrefab".
				StartCoroutine("LoadPrefab");
			}
		}
	
		protected void Destroy () {
			dlog ("Destroy s");
		}
		
		/// <summary>
		/// Drains f_loadQueue in order, registering each request or bumping the count of an
		/// existing key, and yields one frame after every second item. For example, with 5 queued
		/// items it handles items 1 and 2, yields, handles 3 and 4, yields, then handles 5 and
		/// clears f_loading in that same frame. Items queued while it runs are picked up by the
		/// same loop.
		/// </summary>
		IEnumerator LoadPrefab()
		{
			int count = 0;
			
			f_loading = true;
			// queueにプレハブがあるなら随時、読み込む
			while(f_loadQueue.Count > 0)
			{
				// Takes the head of the queue; Remove then deletes that same object, which is the
				// first occurrence and so index 0.
				PrefabInfo info = f_loadQueue[0];
				f_loadQueue.Remove(info);
				
				string[] pathData = info.name.Split ('/');
				string name = pathData[pathData.Length-1];
				
				// Checks only the registry, not the rest of the queue, so two queued requests for
				// one key become one entry with count 2.
				if(!ExistsPrefab(name, info.type, info.resourceid))
				{
					PrefabInfo prefabInfo = new PrefabInfo();
					prefabInfo.type = info.type;
					string path = info.path + info.name;
					
					// Resources.Load returns null for a missing path. The entry is still added, so
					// ExistsPrefab reports true while GetPrefab returns null for that key.
					prefabInfo.prefab = Resources.Load( path ) as GameObject;
					
					prefabInfo.name = name;
					prefabInfo.prefabName = info.name;
					prefabInfo.count = 1;
					prefabInfo.resourceid = info.resourceid;
					f_prefabs.Add(prefabInfo);
					
					if(prefabInfo.prefab == null)
					{
						Debug.LogError("Error not prefab name:" + name);
					}
				}
				else
				{
					PrefabInfo prefabInfo = GetPrefabInfo(name, info.type, info.resourceid);
					prefabInfo.count ++;
				}
				
				// Pre-increment means the yield happens after the 2nd, 4th, 6th… item; count
				// resets so the pattern repeats.
				if((++count) >= 2 )
				{
					// 毎回、メインスレッドが基本としても、ここでプレハブの初期化、生成とゲームスレッドを切り替えるなら2回処理を行って一回待つ処置
					count = 0;
					yield return 0;
				}
			}
			f_loading = false;
		}
		
		/// <summary>
		/// Returns true while the coroutine is running or while requests are still queued,
		/// including the frame between a LoadPrefabAsync call and the next Update.
		/// </summary>
		public bool IsLoading()
		{
			if(f_loading == false && f_loadQueue.Count == 0)
			{
				// 全部読み込んだなら
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Loads and registers the prefab before returning, so GetPrefab works immediately
		/// afterwards. The key is the last segment, e.g. prefabName "ui/logo" with path
		/// "SpritePrefabs/image/" loads "SpritePrefabs/image/ui/logo" under the name "logo".
		/// </summary>
		public void LoadPrefabSync( string prefabName, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			// Any "@@@@@" token in path is replaced by the string from
			// SystemWork.gameScreen.ResolutionToString before the path is used.
			path = path.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());
			string[] pathData = prefabName.Split ('/');
			string name = pathData[pathData.Length-1];
			// Only the first load of a key touches Resources; later loads just increment count and
			// do not retry, even if the stored prefab is null.
			if(!ExistsPrefab(name, prefabType, resourceid))
			{
				PrefabInfo prefabInfo = new PrefabInfo();
				prefabInfo.type = prefabType;
				prefabInfo.prefab = Resources.Load( path + prefabName ) as GameObject;
				
				prefabInfo.name = name;
				prefabInfo.prefabName = prefabName;
				prefabInfo.count = 1;
				prefabInfo.resourceid = resourceid;
				if(prefabInfo.prefab == null)
				{
					Debug.LogError("Error not prefab name:" + name);
				}
				f_prefabs.Add(prefabInfo);
			}
			else
			{
				PrefabInfo prefabInfo = GetPrefabInfo(name, prefabType, resourceid);
				prefabInfo.count ++;
			}
		}

		/// <summary>
		/// Registers the caller's GameObject instead of loading one, under the same key and
		/// counting rules as LoadPrefabSync; an existing key keeps its stored prefab and only has
		/// its count raised.
		/// </summary>
		public void LoadPrefabSyncGameObject( GameObject gameobject, string prefabName, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			path = path.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());
			string[] pathData = prefabName.Split ('/');
			string name = pathData[pathData.Length-1];
			if(!ExistsPrefab(name, prefabType, resourceid))
			{
				PrefabInfo prefabInfo = new PrefabInfo();
				prefabInfo.type = prefabType;
				prefabInfo.prefab = gameobject;
				prefabInfo.name = name;
				prefabInfo.prefabName = prefabName;
				prefabInfo.count = 1;
				prefabInfo.resourceid = resourceid;
				if(prefabInfo.prefab == null)
				{
					Debug.LogError("Error not prefab name:" + name);
				}
				f_prefabs.Add(prefabInfo);
			}
			else
			{
				PrefabInfo prefabInfo = GetPrefabInfo(name, prefabType, resourceid);
				prefabInfo.count ++;
			}
		}

		/// <summary>
		/// Never loads anything: if the key is already registered it raises count, otherwise it
		/// logs a warning and leaves the registry unchanged.
		/// </summary>
		public void LoadPrefabSyncOnlyNotResourcesLoad( string prefabName, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			path = path.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());
			string[] pathData = prefabName.Split ('/');
			string name = pathData[pathData.Length-1];
			if(!ExistsPrefab(name, prefabType, resourceid))
			{
				Debug.LogWarning("exist not prefab name:" + name);
			}
			else
			{
				PrefabInfo prefabInfo = GetPrefabInfo(name, prefabType, resourceid);
				prefabInfo.count ++;
			}
		}
		
		/// <summary>
		/// Loads each name with the same path, type and id; a name repeated in the array is counted
		/// once per occurrence.
		/// </summary>
		public void LoadPrefabSync( string[] prefabNames, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(string prefabName in prefabNames)
			{
				LoadPrefabSync( prefabName, path, prefabType, resourceid );
			}
		}

		public void LoadPrefabSyncOnlyNotResourcesLoad( string[] prefabNames, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(string prefabName in prefabNames)
			{
				LoadPrefabSyncOnlyNotResourcesLoad( prefabName, path, prefabType, resourceid );
			}
		}
		
		
		/// <summary>
		/// Only queues a request, with the path resolved now rather than when the coroutine runs.
		/// The prefab becomes available after Update starts LoadPrefab on a later frame, and
		/// IsLoading can be polled to wait for it.
		/// </summary>
		public void LoadPrefabAsync( string prefabName, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			path = path.Replace ("@@@@@", SystemWork.gameScreen.ResolutionToString ());
			PrefabInfo prefabInfo = new PrefabInfo();
			prefabInfo.type = prefabType;
			prefabInfo.name = prefabName;
			prefabInfo.path = path;
			prefabInfo.resourceid = resourceid;
			f_loadQueue.Add(prefabInfo);
		}
		
		public void LoadPrefabAsync( string[] prefabNames, string path, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(string prefabName in prefabNames)
			{
				LoadPrefabAsync( prefabName, path, prefabType, resourceid );
			}
		}
		
		/// <summary>
		/// The full prefabName is passed to AssetBundle.Load as the asset name, while the key still
		/// uses only its last segment; the counting rules match LoadPrefabSync.
		/// </summary>
		public void LoadPrefabAssetBundle(AssetBundle assetBundle,  string prefabName, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			string[] pathData = prefabName.Split ('/');
			string name = pathData[pathData.Length-1];
			if(!ExistsPrefab(name, prefabType, resourceid))
			{
				PrefabInfo prefabInfo = new PrefabInfo();
				prefabInfo.type = prefabType;
				prefabInfo.prefab = assetBundle.Load( prefabName , typeof(GameObject)) as GameObject;
				prefabInfo.name = name;
				prefabInfo.prefabName = prefabName;
				prefabInfo.count = 1;
				prefabInfo.resourceid = resourceid;
				if(prefabInfo.prefab == null)
				{
					Debug.LogError("Error not prefab name:" + name);
				}
				f_prefabs.Add(prefabInfo);
			}
			else
			{
				PrefabInfo prefabInfo = GetPrefabInfo(name, prefabType, resourceid);
				prefabInfo.count ++;
			}
		}
		
		public void LoadPrefabAssetBundle(AssetBundle assetBundle, string[] prefabNames, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(string prefabName in prefabNames)
			{
				LoadPrefabAssetBundle( assetBundle, prefabName, prefabType, resourceid );
			}
		}
		
		/// <summary>
		/// Matches on prefabName, the full name given at load time, whereas the Get and Exists
		/// lookups match the last segment. For example, an entry loaded as "ui/logo" is unloaded
		/// with "ui/logo" but fetched with "logo". Two loads followed by one unload leave count at
		/// 1 and the entry in place.
		/// </summary>
		public void UnloadPrefab( string prefabName, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(PrefabInfo info in f_prefabs)
			{
				if(info.prefabName == prefabName)
				{
					if(info.type == prefabType)
					{
						if(info.resourceid == resourceid)
						{
							info.count --;
							if(info.count == 0)
							{
								f_prefabs.Remove(info);
								info.prefab = null;
							}
							// Leaving the loop right after the first match means the enumerator is
							// not advanced after f_prefabs.Remove changed the list, which would
							// otherwise throw.
							break;
						}
					}
				}
			}
			f_prefabs.RemoveAll(e => e == null);			
		}
		
		public void UnloadPrefab( string[] prefabNames, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(string prefabName in prefabNames)
			{
				UnloadPrefab( prefabName, prefabType, resourceid );
			}
		}
				
		/// <summary>
		/// Linear search that returns the prefab of the first entry whose last-segment name, type
		/// and id all match, or null when none does.
		/// </summary>
		public GameObject GetPrefab( string prefabName, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(PrefabInfo info in f_prefabs)
			{
				if(info.name == prefabName)
				{
					if(info.type == prefabType)
					{
						if(info.resourceid == resourceid)
						{
							return info.prefab;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the live registry object, so changing its count changes the reference count
		/// UnloadPrefab relies on.
		/// </summary>
		public PrefabInfo GetPrefabInfo( string prefabName, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(PrefabInfo info in f_prefabs)
			{
				if(info.name == prefabName)
				{
					if(info.type == prefabType)
					{
						if(info.resourceid == resourceid)
						{
							return info;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Same match as GetPrefab but reports presence, so it can be true for an entry whose
		/// prefab failed to load.
		/// </summary>
		public bool ExistsPrefab( string prefabName, PrefabDatabaseType prefabType, int resourceid = -1 )
		{
			foreach(PrefabInfo info in f_prefabs)
			{
				if(info.name == prefabName)
				{
					if(info.type == prefabType)
					{
						if(info.resourceid == resourceid)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Image wrappers fix the type to Image and default the folder to "SpritePrefabs/image/";
		/// the path may still carry the "@@@@@" token.
		/// </summary>
		public void LoadImage( string imageName, string path = "SpritePrefabs/image/", int resourceid = -1  )
		{
			LoadPrefabSync( imageName, path, PrefabDatabaseType.Image, resourceid );
		}
			
		public void LoadImage(string[] imageNames, string path = "SpritePrefabs/image/", int resourceid = -1  )
		{
			LoadPrefabSync( imageNames, path, PrefabDatabaseType.Image, resourceid );
		}
		
		public void LoadImageAsync( string imageName, string path = "SpritePrefabs/image/", int resourceid = -1  )
		{
			LoadPrefabAsync( imageName, path, PrefabDatabaseType.Image, resourceid );
		}
		
		public void LoadImageAsync(string[] imageNames, string path = "SpritePrefabs/image/", int resourceid = -1  )
		{
			LoadPrefabAsync( imageNames, path, PrefabDatabaseType.Image, resourceid );
		}
				
		public void UnloadImage( string imageName, int resourceid = -1  )
		{
			UnloadPrefab( imageName, PrefabDatabaseType.Image, resourceid );
		}
		public void UnloadImage( string[] imageNames, int resourceid = -1  )
		{
			UnloadPrefab( imageNames, PrefabDatabaseType.Image, resourceid );
		}
		
		public GameObject GetImage( string imageName, int resourceid = -1  )
		{
			return GetPrefab( imageName, PrefabDatabaseType.Image, resourceid );
		}
		
		public bool ExistsImage( string imageName, int resourceid = -1  )
		{
			return ExistsPrefab( imageName, PrefabDatabaseType.Image, resourceid );
		}
		
		public void LoadAssetBundleImage( AssetBundle assetBundle, string imageName, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, imageName, PrefabDatabaseType.Image, resourceid );
		}
		
		public void LoadAssetBundleImage( AssetBundle assetBundle, string[] imageNames, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, imageNames, PrefabDatabaseType.Image, resourceid );
		}
		
		/// <summary>
		/// Identical to UnloadImage: entries from bundles and from Resources share one key space
		/// and one count.
		/// </summary>
		public void UnloadAssetBundleImage( string imageName, int resourceid = -1  )
		{
			UnloadPrefab( imageName, PrefabDatabaseType.Image, resourceid );
		}
		
		public void UnloadAssetBundleImage( string[] imageNames, int resourceid = -1  )
		{
			UnloadPrefab( imageNames, PrefabDatabaseType.Image, resourceid );
		}
		
		
		/// <summary>
		/// Animation wrappers mirror the Image ones with the "SpritePrefabs/animation/" folder.
		/// </summary>
		public void LoadAnimation( string animationName, string path = "SpritePrefabs/animation/", int resourceid = -1  )
		{
			LoadPrefabSync( animationName, path, PrefabDatabaseType.Animation, resourceid );
		}
			
		public void LoadAnimation(string[] animationNames, string path = "SpritePrefabs/animation/", int resourceid = -1  )
		{
			LoadPrefabSync( animationNames, path, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void LoadAnimationAsync( string animationName, string path = "SpritePrefabs/animation/", int resourceid = -1  )
		{
			LoadPrefabAsync( animationName, path, PrefabDatabaseType.Animation, resourceid );
		}

		public void LoadAnimationAsync(string[] animationNames, string path = "SpritePrefabs/animation/", int resourceid = -1  )
		{
			LoadPrefabAsync( animationNames, path, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void UnloadAnimation( string animationName, int resourceid = -1  )
		{
			UnloadPrefab( animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void UnloadAnimation( string[] animationName, int resourceid = -1  )
		{
			UnloadPrefab( animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public GameObject GetAnimation( string animationName, int resourceid = -1  )
		{
			return GetPrefab( animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public bool ExistsAnimation( string animationName, int resourceid = -1  )
		{
			return ExistsPrefab( animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void LoadAssetBundleAnimation( AssetBundle assetBundle, string animationName, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void LoadAssetBundleAnimation( AssetBundle assetBundle, string[] animationNames, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, animationNames, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void UnloadAssetBundleAnimation( string animationName, int resourceid = -1  )
		{
			UnloadPrefab( animationName, PrefabDatabaseType.Animation, resourceid );
		}
		
		public void UnloadAssetBundleAnimation( string[] animationNames, int resourceid = -1  )
		{
			UnloadPrefab( animationNames, PrefabDatabaseType.Animation, resourceid );
		}
		
		/// <summary>
		/// Model wrappers load synchronously only; the default folder is "ModelPrefabs/model/".
		/// </summary>
		public void LoadModel( string modelName, string path = "ModelPrefabs/model/", int resourceid = -1  )
		{
			LoadPrefabSync( modelName, path, PrefabDatabaseType.Model, resourceid );
		}
			
		public void LoadModel(string[] modelNames, string path = "ModelPrefabs/model/", int resourceid = -1  )
		{
			LoadPrefabSync( modelNames, path, PrefabDatabaseType.Model, resourceid );
		}
				
		public void UnloadModel( string modelName, int resourceid = -1  )
		{
			UnloadPrefab( modelName, PrefabDatabaseType.Model, resourceid );
		}
		
		public void UnloadModel( string[] modelNames, int resourceid = -1  )
		{
			UnloadPrefab( modelNames, PrefabDatabaseType.Model, resourceid );
		}
		
		public GameObject GetModel( string modelName, int resourceid = -1  )
		{
			return GetPrefab( modelName, PrefabDatabaseType.Model, resourceid );
		}
		
		public bool ExistsModel( string modelName, int resourceid = -1  )
		{
			return ExistsPrefab( modelName, PrefabDatabaseType.Model, resourceid );
		}
		
		public void LoadAssetBundleModel( AssetBundle assetBundle, string modelName, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, modelName, PrefabDatabaseType.Model, resourceid );
		}
		
		/// <summary>
		/// Despite its name, this overload loads from the given AssetBundle under the Model type.
		/// </summary>
		public void LoadModel( AssetBundle assetBundle, string[] modelNames, int resourceid = -1  )
		{
			LoadPrefabAssetBundle( assetBundle, modelNames, PrefabDatabaseType.Model, resourceid );
		}
		
		public void UnloadAssetBundleModel( string modelName, int resourceid = -1  )
		{
			UnloadPrefab( modelName, PrefabDatabaseType.Model, resourceid );
		}
		
		public void UnloadAssetBundleModel( string[] modelNames, int resourceid = -1  )
		{
			UnloadPrefab( modelNames, PrefabDatabaseType.Model, resourceid );
		}
		
		/// <summary>
		/// Menu wrappers use the "MenuPrefab/menu/" folder and, unlike Image, have no Exists
		/// method.
		/// </summary>
		public void LoadMenu( string menuName, string path = "MenuPrefab/menu/", int resourceid = -1  )
		{
			LoadPrefabSync( menuName, path, PrefabDatabaseType.Menu, resourceid );
		}
			
		public void LoadMenu(string[] menuNames, string path = "MenuPrefab/menu/", int resourceid = -1  )
		{
			LoadPrefabSync( menuNames, path, PrefabDatabaseType.Menu, resourceid );
		}

		/// <summary>
		/// Raises the count of an already registered menu without loading it; an unregistered name
		/// only produces a warning.
		/// </summary>
		public void LoadMenuSyncOnly( string menuName, string path = "MenuPrefab/menu/", int resourceid = -1  )
		{
			LoadPrefabSyncOnlyNotResourcesLoad( menuName, path, PrefabDatabaseType.Menu, resourceid );
		}
		
		public void LoadMenuSyncOnly(string[] menuNames, string path = "MenuPrefab/menu/", int resourceid = -1  )
		{
			LoadPrefabSyncOnlyNotResourcesLoad( menuNames, path, PrefabDatabaseType.Menu, resourceid );
		}

		public void UnloadMenu( string menuName, int resourceid = -1  )
		{
			UnloadPrefab( menuName, PrefabDatabaseType.Menu, resourceid );
		}
		
		public void UnloadMenu( string[] menuNames, int resourceid = -1  )
		{
			UnloadPrefab( menuNames, PrefabDatabaseType.Menu, resourceid );
		}
		
		public GameObject GetMenu( string menuName, int resourceid = -1  )
		{
			return GetPrefab( menuName, PrefabDatabaseType.Menu, resourceid );
		}
				
		/// <summary>
		/// Registers under the Panel type with the "PanelPrefabs/" folder even though the
		/// parameters are named menuName.
		/// </summary>
		public void LoadPanel( string menuName, string path = "PanelPrefabs/", int resourceid = -1  )
		{
			LoadPrefabSync( menuName, path, PrefabDatabaseType.Panel, resourceid );
		}
			
		public void LoadPanel(string[] menuNames, string path = "PanelPrefabs/", int resourceid = -1  )
		{
			LoadPrefabSync( menuNames, path, PrefabDatabaseType.Panel, resourceid );
		}
				
		public void UnloadPanel( string menuName, int resourceid = -1  )
		{
			UnloadPrefab( menuName, PrefabDatabaseType.Panel, resourceid );
		}
		
		public void UnloadPanel( string[] menuNames, int resourceid = -1  )
		{
			UnloadPrefab( menuNames, PrefabDatabaseType.Panel, resourceid );
		}
		
		public GameObject GetPanel( string menuName, int resourceid = -1  )
		{
			return GetPrefab( menuName, PrefabDatabaseType.Panel, resourceid );
		}
		
		/// <summary>
		/// Font entries are GameObject prefabs loaded from "FontPrefabs/", looked up like any other
		/// prefab type.
		/// </summary>
		public void LoadFont( string fontName, string path = "FontPrefabs/", int resourceid = -1  )
		{
			LoadPrefabSync( fontName, path, PrefabDatabaseType.Font, resourceid );
		}
			
		public void LoadFont(string[] fontNames, string path = "FontPrefabs/", int resourceid = -1  )
		{
			LoadPrefabSync( fontNames, path, PrefabDatabaseType.Font, resourceid );
		}
				
		public void UnloadFont( string fontName, int resourceid = -1  )
		{
			UnloadPrefab( fontName, PrefabDatabaseType.Font, resourceid );
		}
		
		public void UnloadFont( string[] fontNames, int resourceid = -1  )
		{
			UnloadPrefab( fontNames, PrefabDatabaseType.Font, resourceid );
		}
		
		public GameObject GetFont( string fontName, int resourceid = -1  )
		{
			return GetPrefab( fontName, PrefabDatabaseType.Font, resourceid );
		}
		
		public bool ExistsFont( string fontName, int resourceid = -1  )
		{
			return ExistsPrefab( fontName, PrefabDatabaseType.Font, resourceid );
		}
		

		/// <summary>
		/// Loads a TextAsset from path + textName and stores its lines under the last segment of
		/// textName. There is no existence check, so loading the same text twice adds two entries
		/// and lookups return the earlier one.
		/// </summary>
		public void LoadText( string textName, string path = "TextPrefabs/", int resourceid = -1  )
		{
			string[] pathData = textName.Split ('/');
			string name = pathData[pathData.Length-1];
			TextInfo info = new TextInfo();
			info.type = PrefabDatabaseType.Text;
			info.prefab = Resources.Load( path + textName ) as TextAsset;
			info.name = name;
			info.resourceid = resourceid;
			// The asset must exist: a failed Resources.Load leaves prefab null and reading text
			// then throws.
			string work = info.prefab.text;
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < work.Length; i ++)
			{
				// A line break ends the current line, whether it is \r, \n or \r\n. For example,
				// "a\r\nb\n\nc" yields "a", "b" and ""; characters after the last break, here "c",
				// stay in sb and are not stored.
				if(work[i] == '\r' || work[i] == '\n')
				{
					info.textLines.Add(sb.ToString());
					sb.Remove(0, sb.Length);
					if(work[i] == '\r' && i + 1 < work.Length && work[i + 1] == '\n')
					{
						// 改行の場合で\r\nの場合は、うしろの\nは無視
						i ++;
					}
				}
				else
				{
					sb.Append(work[i]);
				}
			}
			f_texts.Add(info);
		}
			
		public void LoadText(string[] textNames, string path = "TextPrefabs/", int resourceid = -1  )
		{
			foreach(string textName in textNames)
			{
				LoadText( textName, path, resourceid );
			}
		}
		
		/// <summary>
		/// Accepts a full or short name and strips it to the last segment before matching, then
		/// removes only the first matching entry; the break keeps the enumeration from continuing
		/// over the changed list.
		/// </summary>
		public void UnloadText( string textName, int resourceid = -1  )
		{
			string[] pathData = textName.Split ('/');
			string name = pathData[pathData.Length-1];
			foreach(TextInfo info in f_texts)
			{
				if(info.name == name)
				{
					if(info.type == PrefabDatabaseType.Text)
					{
						if(info.resourceid == resourceid)
						{
							f_texts.Remove(info);
							break;
						}
					}
				}
			}
			f_texts.RemoveAll(e => e == null);			
		}
		
		public void UnloadText( string[] textNames, int resourceid = -1  )
		{
			foreach(string textName in textNames)
			{
				UnloadText( textName, resourceid );
			}
		}
		
		/// <summary>
		/// Matches on the stored short name only, so pass "intro" rather than "story/intro";
		/// returns the first match or null.
		/// </summary>
		public TextAsset GetText( string textName, int resourceid = -1  )
		{
			foreach(TextInfo info in f_texts)
			{
				if(info.name == textName)
				{
					if(info.type == PrefabDatabaseType.Text)
					{
						if(info.resourceid == resourceid)
						{
							return info.prefab;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the live entry, whose textLines list is the parsed content used by the static
		/// GetText.
		/// </summary>
		public TextInfo GetTextInfo( string textName, int resourceid = -1  )
		{
			foreach(TextInfo info in f_texts)
			{
				if(info.name == textName)
				{
					if(info.type == PrefabDatabaseType.Text)
					{
						if(info.resourceid == resourceid)
						{
							return info;
						}
					}
				}
			}
			return null;
		}
		
		public bool ExistsText( string textName, int resourceid = -1  )
		{
			foreach(TextInfo info in f_texts)
			{
				if(info.name == textName)
				{
					if(info.type == PrefabDatabaseType.Text)
					{
						if(info.resourceid == resourceid)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the lineNo-th stored line, counting from 0, or null when the text is not
		/// registered. An index at or beyond textLines.Count throws from the List indexer.
		/// </summary>
		public static string GetText( string textName, int lineNo, int resourceid = -1 )
		{
			PrefabDatabase database = GetInstance();
			TextInfo info = null;
			if(database.ExistsText( textName, resourceid )){
			info = database.GetTextInfo( textName, resourceid );
			return info.textLines[lineNo];
			}

			return null;
		}
		
		/// <summary>
		/// Iterator method, so nothing runs until it is driven, e.g. with StartCoroutine. Each
		/// asset is requested under the key path + textName and fetched back with that same key.
		/// The method waits one frame at a time until the loader reports isDone, then parses every
		/// text through LoadTextInTextAsset.
		/// </summary>
		public IEnumerator LoadText_AssetLoader(string[] textNames, string path = "TextPrefabs/", int resourceid = -1  )
		{
			// テキスト代入用の配列を割り当てる
			List<string> textlist = new List<string>();
			foreach(string textName in textNames)
			{
				textlist.Add( path + textName );
				
				dlog("read " + path + textName );
			}
			// stringの配列へ変換
			string[] texts = textlist.ToArray();
			// AssetLoaderをusingで括ることで、使用終了時に自動的にDisposeを呼び出します。
			using (AssetLoader loader = new AssetLoader())
			{
				// AssetLoaderにDLするファイルを渡す
				loader.Add(texts);
				dlog ("load call");
				// ロード実行
				loader.Load();
				dlog ("load ret");
				// ロード完了を待つ
				while (!loader.isDone)
				{
					yield return null;
				}
				dlog ("ok!");
				
				// エラーがあるならDisposeを呼び出し終了する
				if (loader.error != null)
				{
					// Thrown from inside the using block, so the loader is disposed as the
					// exception leaves; no text from this batch is registered in that case.
					throw loader.error;
				}
				
				// テキストファイルをすべてDLしているので、
				// 各ファイルを取得する。
				foreach(string textName in textNames)
				{
					TextAsset _textAsset = null;
					// Retrieved with the exact key given to loader.Add; the as-cast yields null
					// for a non-TextAsset, and LoadTextInTextAsset would then throw when reading
					// its text.
					_textAsset = loader.Get( path + textName ) as TextAsset;
					dlog ("path + textName = " + path + textName);
					LoadTextInTextAsset( _textAsset, textName, path, resourceid );
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Registers an already obtained TextAsset under the last segment of textName, using the
		/// same line splitting and the same lack of duplicate checks as LoadText.
		/// </summary>
		public void LoadTextInTextAsset( TextAsset _textAsset, string textName, string path = "TextPrefabs/", int resourceid = -1  )
		{
			string[] pathData = textName.Split ('/');
			string name = pathData[pathData.Length-1];
			TextInfo info = new TextInfo();
			info.type = PrefabDatabaseType.Text;
			info.prefab = _textAsset;
			info.name = name;
			info.resourceid = resourceid;
			string work = info.prefab.text;
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < work.Length; i ++)
			{
				if(work[i] == '\r' || work[i] == '\n')
				{
					info.textLines.Add(sb.ToString());
					sb.Remove(0, sb.Length);
					if(work[i] == '\r' && i + 1 < work.Length && work[i + 1] == '\n')
					{
						// 改行の場合で\r\nの場合は、うしろの\nは無視
						i ++;
					}
				}
				else
				{
					sb.Append(work[i]);
				}
			}
			f_texts.Add(info);
		}
		
		/// <summary>
		/// Debug logging sink whose body is empty, so the messages passed to it are discarded.
		/// </summary>
		private static void dlog(string msg)
		{
		}
	}
}
