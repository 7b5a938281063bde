/*
 * Runs a tree of frame-driven tasks: each Task keeps lists of the child tasks, sprites and menu
 * sprites it created. It counts frames since it started and frames spent in its current phase.
 * Children are made by creating a GameObject and attaching a component by name or by type; owned
 * children are recorded so that Exit cascades down the tree. OnUpdate re-arms the frame counters,
 * OnLateUpdate advances them and runs the exit-then-destroy sequence, and OnSuspend freezes them.
 * The first Task to awake also creates the shared game screen and touch pointer, guarded by a
 * static flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlviZa
{
	public class Task : Base
	{
	
		//	フィールド
		private static bool			f_systemInit;				//システムが初期化済みか
		/// <summary>
		/// Holds owned children only. Destroyed entries compare equal to null under Unity object
		/// equality, and they are purged with RemoveAll before each add or sweep.
		/// </summary>
		private List<Task>			f_taskList					//タスクのリスト
						= new List<Task>();
		private List<Sprite>		f_spriteList				//スプライトのリスト
						= new List<Sprite>();
		private List<MenuSprite>	f_menuSpriteList			//メニュースプライトのリスト
						= new List<MenuSprite>();
		private int					f_phase;					//位相
		private int					f_phaseTime;				//位相内で経過したフレーム数
		private int					f_aliveTime;				//タスク開始から経過したフレーム数
		/// <summary>
		/// Both updatable flags are set true in OnUpdate and read in OnLateUpdate. OnSuspend and
		/// SetPhaseTime clear them so that the current frame is not counted.
		/// </summary>
		private bool				f_aliveTimeUpdatable = true;	//f_aliveTimeを更新できるか
		private bool				f_phaseTimeUpdatable;		//f_phaseTimeを更新できるか
		private bool				f_exited;					//exitフラグ
		private bool				f_destroy;					//Destroyフラグ
		private int					f_exitCode;					//終了コード


		//	プロパティ
		public static string FindGameObjectName
		{
			get { return ConstParams.FindGameObjectPanel; }
		}


		//	Unity関数

		///	初回関数
		public override void OnAwake()
		{
			//	一度だけ実行する
			if (f_systemInit == false)
			{
				f_systemInit = true;
	
				//	フレームレートを制限する
				Application.targetFrameRate = SystemWork.FPS;
				Time.timeScale = 1.0f;
	
				//	ゲーム画面
				if (SystemWork.gameScreen == null)
				{
					// Created as owned, so the game screen is parented to this first task, listed
					// in f_taskList and reached by this task's Exit.
					SystemWork.gameScreen = AddTask("GameScreen", "gameScreen", true) as GameScreen;
				}
	
				//	タッチポインタ
				if (SystemWork.touchPointer == null)
				{
					SystemWork.touchPointer = AddSprite("TouchPointer", "touchPointer", true) as TouchPointer;
				}
			}
		}


		///	毎フレーム呼び出される関数
		public override void OnUpdate()
		{
			//	発動遅延是正処理
			f_aliveTimeUpdatable = true;
			f_phaseTimeUpdatable = true;
		}
	
	
		///	毎フレーム、OnUpdateとOnDrawの後に呼び出される関数
		public override void OnLateUpdate()
		{
			// A counter advances only when no suspend or phase reset has cleared its flag since
			// OnUpdate.
			if (f_aliveTimeUpdatable)
			{
				f_aliveTime++;
			}
			if (f_phaseTimeUpdatable)
			{
				f_phaseTime++;
			}
	
			//	破棄
			if (f_destroy)
			{
				Destroy(this.gameObject);
			}
			else
			{
				//	終了タスク
				if (f_exited)
				{
					f_destroy = true;
					f_updated = false;
				}
			}
		}


		///	停止するとき
		public override void OnSuspend()
		{
			f_aliveTimeUpdatable = false;
			f_phaseTimeUpdatable = false;
		}


		//	メソッド郡
	
	
		///	タスクの追加：コンポーネント名に""を付ける
		///	name: ゲームオブジェクト名, owned: タスクフラグ
		protected virtual Task AddTask(string componentName, string name = null, bool owned = true)
		{
			if (name == null) name = componentName;	//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);		//	ゲームオブジェクトの作成
			if (go != null)
			{
				//	タスクの追加
				Task task = go.AddComponent(componentName) as Task;
				// Returns null when the attached component is not a Task; otherwise it returns the
				// task whether or not it is owned.
				if (task != null)
				{
					//	所有フラグが立っていたら、タスクリストに追加
					if (owned)
					{
						task.SetParent(this.gameObject);
						f_taskList.RemoveAll(e => e == null);		//	無効なタスクを削除
						f_taskList.Add(task);
					}
					return task;
				}
			}
			return null;
		}


		///	タスクの追加：コンポーネント内部のみ："型名"を入力する
		///	name: ゲームオブジェクト名, owned: タスクフラグ
		protected virtual Task AddTask(System.Type componentType, string name = null, bool owned = true)
		{
			// The default name comes from Type.ToString and so includes the namespace, unlike the
			// string overload, which uses the name exactly as given.
			if (name == null) name = componentType.ToString();	//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);		//	ゲームオブジェクトの作成
			if (go != null)
			{
				//	タスクの追加
				Task task = go.AddComponent(componentType) as Task;
				if (task != null)
				{
					//	所有フラグが立っていたら、タスクリストに追加
					if (owned)
					{
						task.SetParent(this.gameObject);
						f_taskList.RemoveAll(e => e == null);		//	無効なタスクを削除
						f_taskList.Add(task);
					}
					return task;
				}
			}
			return null;
		}


		///	public版タスク追加
		public virtual Task PAddTask(System.Type componentType, string name = null, bool owned = true)
		{
			return AddTask(componentType, name, owned);
		}


		///	public静的版タスク追加
		public static Task SAddTask(System.Type componentType, string name = null, GameObject parentObject = null)
		{
			// Has no owner task. The new task is parented only when parentObject is given, and it
			// is never put in any list.
			if (name == null) name = componentType.ToString();			//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);						//	ゲームオブジェクトの作成
			if (go != null)
			{
				//	タスクの追加
				Task task = go.AddComponent(componentType) as Task;
				if (task != null)
				{
					//	親があるかどうか
					if (parentObject != null)
					{
						task.SetParent(parentObject);
					}
					return task;
				}
			}
			return null;
		}


		///	モノビヘイビアの追加
		protected virtual MonoBehaviour AddMonoBehaviour(string componentName, string name = null, bool owned = true)
		{
			if (name == null) name = componentName;		//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);		//	ゲームオブジェクトの作成
			if (go != null)
			{
				//	モノビヘイビアの追加
				MonoBehaviour monoBehaviour = go.AddComponent(componentName) as MonoBehaviour;
				if (monoBehaviour != null)
				{
					//	所有フラグが立ってたら、親を設定する
					if (owned)
					{
						if (this.gameObject == null)
						{
							monoBehaviour.transform.parent = null;
						}
						else
						{
							monoBehaviour.transform.parent = this.gameObject.transform;
						}
					}
					return monoBehaviour;
				}
			}
			return null;
		}


		///	タスクの削除（名前指定）
		protected void RemoveTaskByName(string name)
		{
			//	指定した名前のタスクに、exit()を送る
			f_taskList.RemoveAll(e => e == null);			//	無効なタスクを削除
			foreach (Task task in f_taskList)
			{
				//	登録している名前か
				if (task.GetName() == name)
				{
					// Every listed task with the name gets Exit(-1), which also cascades to its
					// own children. The entry stays in the list until a later RemoveAll purges it
					// after Unity destroys it.
					task.Exit(-1);
				}
			}
		}
	
	
		///	所有する全てのタスクの削除
		protected void RemoveAllTask()
		{
			//	タスクの数だけ、exit()を送り、0リセットする
			f_taskList.RemoveAll(e => e == null);			//	無効なタスクを削除
			foreach (Task task in f_taskList)
			{
				task.Exit(-1);
			}
			// Cleared after the loop, since changing a List inside foreach throws. The exited
			// children then destroy themselves through their own OnLateUpdate.
			f_taskList.Clear();
		}


		///	指定した名前のタスクがシーン内に存在するかのチェック
		protected static bool ExistsTask(string name)
		{
			// GameObject.Find sees only active objects and matches any object with that name,
			// whether or not it is a task.
			return ExistsObject(name);
		}


		///	任意のタスクを取得
		protected static Task GetTask(string name)
		{
			// Null when no active object has this name or when that object has no Task component.
			GameObject go = GameObject.Find(name);
			if (go != null)
			{
				Task task = go.GetComponent<Task>();
				if (task != null)
				{
					return task;
				}
			}
			return null;
		}


		///	スプライトの追加：コンポーネント名に""を付ける
		///	name: ゲームオブジェクト名, owned: タスクフラグ
		protected virtual Sprite AddSprite(string componentName, string name = null, bool owned = true)
		{
			if (name == null) name = componentName;	//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);
			if (go != null)
			{
				Sprite sprite = go.AddComponent(componentName) as Sprite;
				if (sprite != null)
				{
					//	所有フラグが立ってたら、オーナーを設定し、スプライトリストに追加
					if (owned)
					{
						// Same ownership rule as AddTask: owned sprites get Exit from
						// RemoveSpriteByName, RemoveAllSprite and this task's Exit.
						sprite.SetParent(this.gameObject);
						f_spriteList.RemoveAll(e => e == null);		//	無効なスプライトを削除
						f_spriteList.Add(sprite);
					}
					return sprite;
				}
			}
			return null;
		}


		///	public版スプライト追加
		public virtual Sprite PAddSprite(string componentName, string name = null, bool owned = true)
		{
			return AddSprite(componentName, name, owned);
		}


		///	スプライトの削除（名前指定）
		protected void RemoveSpriteByName(string name)
		{
			//	指定した名前のスプライトに、exit()を送る
			f_spriteList.RemoveAll(e => e == null);			//	無効なスプライトを削除
			foreach (Sprite sprite in f_spriteList)
			{
				//	登録している名前か
				if (sprite.GetName() == name)
				{
					sprite.Exit();
				}
			}
		}
	
	
		///	所有する全てのスプライトの削除
		protected void RemoveAllSprite()
		{
			//	スプライトの数だけ、exit()を送り、0リセットする
			f_spriteList.RemoveAll(e => e == null);			//	無効なスプライトを削除
			foreach (Sprite sprite in f_spriteList)
			{
				sprite.Exit();
			}
			f_spriteList.Clear();
		}


		///	指定した名前の描画クラスがシーン内に存在するかのチェック
		protected static bool ExistsSprite(string name)
		{
			return ExistsObject(name);
		}


		///	任意のスプライトを取得
		protected static Sprite GetSprite(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go != null)
			{
				Sprite sprite = go.GetComponent<Sprite>();
				if (sprite != null)
				{
					return sprite;
				}
			}
			return null;
		}


		///	メニュースプライトの追加：コンポーネント名に""を付ける
		///	name: ゲームオブジェクト名, owned: タスクフラグ
		protected virtual MenuSprite AddMenuSprite(string componentName, string name = null, bool owned = true)
		{
			if (name == null) name = componentName;	//	名前の指定がないときは、コンポーネント名を使用
	
			GameObject go = new GameObject(name);
			if (go != null)
			{
				MenuSprite menuSprite =  go.AddComponent(componentName) as MenuSprite;
				if (menuSprite != null)
				{
					// Menu sprites are parented to the panel found by name, not to this task,
					// whatever owned says. findPanel is null when no active panel exists.
					GameObject findPanel = GameObject.Find(FindGameObjectName);
	
					menuSprite.SetParent(findPanel);
					// Reset to unit scale after reparenting, so the sprite's world scale follows
					// the panel's.
					menuSprite.transform.localScale = new Vector3(1, 1, 1);
					f_menuSpriteList.RemoveAll(e => e == null);	//	無効なスプライトを削除
					f_menuSpriteList.Add(menuSprite);
	
					//	所有フラグが立ってたら、オーナーを設定し、スプライトリストに追加
					if (owned)
					{
						menuSprite.SetParent(findPanel);
						f_menuSpriteList.RemoveAll(e => e == null);	//	無効なスプライトを削除
						f_menuSpriteList.Add(menuSprite);
					}
					return menuSprite;
				}
			}
			return null;
		}


		///	public版メニュースプライト追加
		public virtual MenuSprite PAddMenuSprite(string componentName, string name = null, bool owned = true)
		{
			return AddMenuSprite(componentName, name, owned);
		}


		///	スプライトの削除（名前指定）
		protected void RemoveMenuSpriteByName(string name)
		{
			//	指定した名前のスプライトに、exit()を送る
			f_menuSpriteList.RemoveAll(e => e == null);			//	無効なスプライトを削除
			foreach (MenuSprite menuSprite in f_menuSpriteList)
			{
				//	登録している名前か
				if (menuSprite.GetName() == name)
				{
					menuSprite.Exit();
				}
			}
		}
	
	
		///	所有する全てのスプライトの削除
		protected void RemoveAllMenuSprite()
		{
			//	スプライトの数だけ、exit()を送り、0リセットする
			f_menuSpriteList.RemoveAll(e => e == null);			//	無効なスプライトを削除
			foreach (MenuSprite menuSprite in f_menuSpriteList)
			{
				menuSprite.Exit();
			}
			f_menuSpriteList.Clear();
		}


		///	指定した名前の描画クラスがシーン内に存在するかのチェック
		protected static bool ExistsMenuSprite(string name)
		{
			return ExistsObject(name);
		}


		///	指定した名前の描画クラスを取得
		protected static MenuSprite GetMenuSprite(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go != null)
			{
				MenuSprite menuSprite = go.GetComponent<MenuSprite>();
				if (menuSprite != null)
				{
					return menuSprite;
				}
			}
			return null;
		}


		///	指定した名前のオブジェクトがシーン内に存在するかのチェック
		protected static bool ExistsObject(string name)
		{
			// Shared active-only lookup behind ExistsTask, ExistsSprite and ExistsMenuSprite,
			// which differ only in name.
			return (GameObject.Find(name) != null) ? true : false;
		}
	

		///	終了処理
		public void Exit(int exitCode = -1)
		{
			// The code is stored and the flag set before children are told to exit, so IsExited is
			// already true while the cascade runs. Children get -1, not this task's code.
			SetExitCode(exitCode);										//	終了コードを設定
			f_exited = true;
	
			RemoveAllTask();
			RemoveAllSprite();
			RemoveAllMenuSprite();
		}


		///	終了状態チェック
		public bool IsExited()
		{
			return f_exited;
		}


		///	終了コードの設定
		public void SetExitCode(int exitCode)
		{
			f_exitCode = exitCode;
		}


		///	終了コードの取得
		public int GetExitCode()
		{
			return f_exitCode;
		}


		///	位相の設定
		protected void SetPhase(int phase)
		{
			// Setting the current phase again does nothing, so phaseTime keeps counting. A real
			// change resets it to 0 and holds it there through the current late update. Example:
			// switching to phase 3 after OnUpdate in frame N gives phaseTime 0 after frame N and 1
			// after frame N+1.
			if (f_phase != phase)
			{
				f_phase = phase;	//	位相の変更
				SetPhaseTime(0);	//	位相の経過時間をリセット
			}
		}


		///	位相の取得
		protected int GetPhase()
		{
			return f_phase;
		}


		///	位相のプロパティ
		protected int phase		//	位相
		{
			get { return GetPhase(); }
			set { SetPhase(value); }
		}


		///	位相の経過時間を設定
		protected void SetPhaseTime(int phaseTime)
		{
			f_phaseTime = phaseTime;
			// Skips this frame's increment, so the value set is what callers read during the next
			// frame's update.
			f_phaseTimeUpdatable = false;
		}


		///	位相の経過時間を取得
		protected int GetPhaseTime()
		{
			return f_phaseTime;
		}


		///	位相の経過時間のプロパティ
		protected int phaseTime		//	位相の経過時間
		{
			get { return GetPhaseTime(); }
		}


		///	タスク開始から経過したフレーム数を取得
		protected int GetAliveTime()
		{
			return f_aliveTime;
		}


		///	タスク開始から経過したフレーム数を取得のプロパティ
		protected int aliveTime
		{
			get { return GetAliveTime(); }
		}


		///	初期化済みか判定する情報を設定
		public bool systemInit
		{
			// This instance setter writes the static flag, so it affects every Task.
			set { f_systemInit = value; }
		}


		///	初期化済みかどうかの判定を設定
		public static void SetSystemInit(bool val)
		{
			f_systemInit = val;
		}


		///	未使用アセットの開放
		protected static void UnloadUnunsedAssets()
		{
			Resources.UnloadUnusedAssets();
		}


		///	子供以下の深度にあるゲームオブジェクトを検索
		protected GameObject GetGameObjectInChild(string name, GameObject igameObject)
		{
			GameObject gameObject = null;
			// Searches depth-first below igameObject, without testing igameObject itself, and
			// returns the first match. A name deep inside an earlier child therefore wins over a
			// direct later child; the result is null when nothing matches.
			foreach (Transform t in igameObject.transform)
			{
				GameObject gameObjectTar = t.gameObject;
				if (gameObjectTar.name == name)
				{
					gameObject = gameObjectTar;
					break;
				}

				if (gameObject == null)
				{
					gameObject = GetGameObjectInChild(name, gameObjectTar);
					if (gameObject != null)
					{
						break;
					}
				}
			}
			return gameObject;
		}
	}
}
