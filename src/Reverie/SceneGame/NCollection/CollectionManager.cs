/*
 * Paints the collection screen once from the player's save data during the init phase. Each window
 * sprite shows its character art if that entry is opened, or a dark placeholder if not; the marker
 * for the current goal entry is switched on. The sprite, marker and background lists must be
 * assigned through the setters before the first update. The save data list must be at least as
 * long as the sprite list, because all of them share the same index. On the second init frame the
 * task moves to the select phase, which OnUpdate has no case for.
 */
using AlviZa;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Reverie.SceneGame.NCollection
{

	public class CollectionManager : Task
	{

		const int PHASE_INIT = 0;
		const int PHASE_SELECT = 1;
		const int PHASE_EXIT = 2;

		bool f_mainMenuCreated = false;
		public int RarryCount
		{
			set{ f_rarryCount = value; }
		}
		protected int f_rarryCount;

		protected List<UISprite> fuispritelist;
		public List<UISprite> uispritelist
		{
			set{ fuispritelist = value; }
		}

		private List<UISprite> fnormaList;
		public List<UISprite> normaList
		{
			set{ fnormaList = value; }
		}

		private List<GameObject> fBackgroundList;
		public List<GameObject> backgroundList
		{
			set{ fBackgroundList = value; }
		}

		#region テーブル
		/// <summary>
		/// Per-slot suffix for the dark placeholder sprite name; slot i reads entry i, so a sprite
		/// list longer than ten throws IndexOutOfRangeException here.
		/// </summary>
		private int[] tableImageData = new int[10]{
			1,2, 1, 2, 1, 2, 1, 2, 1, 2	
		};
		#endregion

		/** カメラを名前で取得する. 
		 */
		private static Camera GetCamera(String name)
		{
			GameObject cmr = GameObject.Find (name);
			if (cmr != null) {
				Camera cam = cmr.GetComponent<Camera>();
				if(cam != null)
				{
					return cam;
				}
			}
            return null;
		}

		/// <summary>
		/// True only after the task has left PHASE_INIT and phaseTime in the new phase exceeds 1,
		/// so it stays false for the first two frames of the select phase.
		/// </summary>
		public bool isLoadEnd{
			get{
				if (phase != PHASE_INIT && phaseTime > 1) {
					return true;
				}
				return false;
			}
		}

		public override void OnAwake() {
			base.OnAwake();
		}
		public override void OnStart() {
			base.OnStart();
		}
		public override void OnDestroy() {
			base.OnDestroy();
		}
		public override void OnUpdate() {
			base.OnUpdate ();

			// フェイズごとに処理するロジック
			switch (GetPhase()) {
			// 初期処理
			case PHASE_INIT:
				_Init();
					break;
			// 終了待ちフェイズ
			case PHASE_EXIT:
				_Exit();
				break;
			}
		}

		void _Init()
		{
			_DLog("_Init start");
			if (f_mainMenuCreated) {
			}
			else {
				// OpenMainMenu only sets f_mainMenuCreated, so this branch runs once per task.
				OpenMainMenu();
			}

			// オープンデータがあれば、抜き取って、ゲームを再開したか、
			// 初めて起動したか
			if (phaseTime == 0) {
				// Runs only on the first frame of PHASE_INIT; copies the opened flags so that
				// listopend[i] lines up with sprite i.
				List<bool> listopend = new List<bool>();
				for (int i = 0; i < PlayerData.CollectionSaveData.Count; i++) {
					bool opend = PlayerData.CollectionSaveData[i].opened;
					listopend.Add(opend);
				}

				for (int i = 0; i < fuispritelist.Count; i++) {
					UISprite sprite = fuispritelist[i];
					int bkid = tableImageData[i];
					if(listopend[i]){
						string msgsprite = "collect_windowchar";
						// The D2 format pads the one-based slot number, e.g. i = 0 gives
						// "collect_windowchar01".
						sprite.spriteName = msgsprite+(i+1).ToString("D2");
						// An opened entry hides both its goal marker and its background.
						fnormaList[i].gameObject.SetActive(false);
						fBackgroundList[i].gameObject.SetActive(false);
					}else{
						string msgsprite = "collect_windowblackchar";
						// Both branches append bkid the same way, e.g. bkid 1 gives
						// "collect_windowblackchar1".
						if(bkid == 2){
							sprite.spriteName = msgsprite + bkid.ToString();
						}else{
							sprite.spriteName = msgsprite + bkid.ToString();
						}
						// Only the unopened entry at GoalCollectionIndex shows its marker; the
						// background of an unopened entry is left as it was.
						if(i == PlayerData.GoalCollectionIndex){
							fnormaList[i].gameObject.SetActive(true);
						}else{
							fnormaList[i].gameObject.SetActive(false);
						}
					}
				}
			}
			// The frame after the sprites are set, the task hands over to the select phase.
			if (phaseTime == 1) {
				SetPhase(PHASE_SELECT);
			}

		}

		void _Exit()
		{
			Exit (GetExitCode());
		}


		public override void OnSuspend()
		{
			base.OnSuspend ();
		}
		public override void OnResume()
		{
			base.OnResume ();
		}

		void OpenMainMenu()
		{
			if (!f_mainMenuCreated) {
				f_mainMenuCreated = true;
			}
		}

		void UpdateTitleAnimation()
		{
			if (f_mainMenuCreated) {
			}
		}


		void OnGUI()
		{
		}
		
		
		static void _DLog(string msg)
		{
		}
		
		static void dlog(string msg)
		{
		}
	}
	
}
