/*
 * Forwards Unity's Awake, Start, Update, LateUpdate and OnApplicationPause messages to virtual
 * hooks that subclasses override. The per-frame hooks are skipped while f_paused is set, and
 * OnUpdate is also skipped while f_updated is false. Here f_paused changes only on an application
 * pause, which runs OnSuspend or OnResume.
 */
using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// タスク・スプライトの基底コンポーネント。
	/// Unityのメッセージから OnAwake / OnStart / OnUpdate / OnLateUpdate / OnSuspend / OnResume / OnDestroy を呼ぶ。
	/// </summary>
	public class Base : MonoBehaviour
	{
		///	ポーズグループ
		public enum PauseGroup
		{
			System,
			User01,
			User02,
			User03,
		}

		//	フィールド
		private PauseGroup		f_pauseGroup = ConstParams.PAUSE_GROUP_DEFAULT;	//ポーズグループ
		protected bool			f_paused;					//停止中か
		protected bool			f_updated = true;			//OnUpdateを呼ぶか


		//	プロパティ
		public PrefabDatabase pdb
		{
			get { return PrefabDatabase.GetInstance(); }
		}

		public GameScreen gameScreen
		{
			get { return SystemWork.gameScreen; }
		}


		//	Unity関数
		void Awake()
		{
			OnAwake();
		}

		void Start()
		{
			OnStart();
		}

		void Update()
		{
			if (f_updated && !f_paused)
			{
				OnUpdate();
			}
		}

		void LateUpdate()
		{
			if (!f_paused)
			{
				OnLateUpdate();
			}
		}

		void OnApplicationPause(bool pause)
		{
			// Returning on an unchanged state keeps OnSuspend or OnResume from running twice in a
			// row.
			if (f_paused == pause) return;
			f_paused = pause;
			if (pause)
			{
				OnSuspend();
			}
			else
			{
				OnResume();
			}
		}


		//	派生クラスで動作するメソッド
		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual void OnUpdate() { }
		public virtual void OnLateUpdate() { }
		public virtual void OnSuspend() { }
		public virtual void OnResume() { }
		/// <summary>
		/// OnDestroy needs no forwarder because Unity calls a method of this name itself, so
		/// overrides run when the object is destroyed.
		/// </summary>
		public virtual void OnDestroy() { }


		///	親の設定：nullでルートへ
		public void SetParent(GameObject parent)
		{
			transform.parent = (parent == null) ? null : parent.transform;
		}

		///	ポーズグループの設定
		public void SetPauseGroup(PauseGroup pauseGroup)
		{
			f_pauseGroup = pauseGroup;
		}

		///	名前の取得
		public string GetName()
		{
			return gameObject.name;
		}
	}
}
