/*
 * Checks at start whether the player's current goal collection entry has just been unlocked and,
 * if so, shows its unlock message in a dialog before exiting. OnStart tests the entry at
 * GoalCollectionIndex against its clear conditions from master data. On success it marks the entry
 * opened and queues it, then advances the goal index and resets the progress counters in
 * PlayerData. OnUpdate goes from init to select when the queue is non-empty, otherwise straight to
 * exit. Select shows one dialog per queued entry through the result scene and waits for each close
 * callback. OnDestroy writes the list back and saves.
 */
using AlviZa;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Reverie.SceneGame.NResult
{
	
	public class ResultDialogOpenCollection:Task
	{
		const int PHASE_INIT = 0;
		const int PHASE_SELECT = 1;
		const int PHASE_EXIT = 2;

		/// <summary>
		/// Must be set before the select phase runs, since _Select calls it to open each dialog.
		/// </summary>
		protected ResultBootScene fResultBootScene;

		public ResultBootScene resultBootScene
		{
			set{ fResultBootScene = value; }
		}
		
		private List<CollectionSaveData> ftmpListCollectionSaveData;

		// もし、ダイアログを開くならここにリストがはいる
		private List<CollectionSaveData> fOpenDialogListCollectionSaveData = new List<CollectionSaveData>();



		public override void OnAwake() {
			base.OnAwake();
		}

		public override void OnStart() {
			base.OnStart();

			// The queue starts empty on every start, so only entries unlocked by this start are
			// shown.
			fOpenDialogListCollectionSaveData.Clear();
			// 開けるコレクションがあったら開ける

			ftmpListCollectionSaveData = PlayerData.CollectionSaveData;

			// Skips everything when there is no list or the goal index is past its end, e.g. index
			// 10 with 10 entries.
			if (ftmpListCollectionSaveData != null && 
				PlayerData.GoalCollectionIndex < ftmpListCollectionSaveData.Count) {

				CollectionSaveData csdView = ftmpListCollectionSaveData[PlayerData.GoalCollectionIndex];
				if (!csdView.opened) {

					ExcelMaster.MstCollectionInfoEntity entity = ExcelMasterData.GetMstCollectionInfoEntity (csdView.id);
					ExcelMaster.MstCollectionClearEntity entityCollectionClear = null;
					bool bopened = false;
					// Without a clear entity bopened stays false and the entry remains closed.
					if (ExcelMasterData.TryGetMstCollectionClearEntity (entity, out entityCollectionClear)) {

						// The conditions are ORed, so any single one unlocks the entry; a
						// threshold of 0 or less disables the score, combo or play-count test.
						if (entityCollectionClear.score > 0 && PlayerData.CollectionScore >= entityCollectionClear.score) {
							bopened = true;
						}
						if (entityCollectionClear.combo > 0 && entityCollectionClear.charachangeflag == -1 &&
							PlayerData.ComboCount >= entityCollectionClear.combo) {
							bopened = true;
						}
						if (entityCollectionClear.gameplayCount > 0 && 
						    PlayerData.PlayCount >= entityCollectionClear.gameplayCount) {
							bopened = true;
						}
						// The character-change tests need charachangeflag > 0 and a non-zero
						// PlayCharacterType; with charachangescore -1 the combo threshold is used,
						// so combo 0 passes for any non-negative ComboCount.
						if (entityCollectionClear.charachangeflag > 0 && PlayerData.PlayCharacterType > 0 && 
						    entityCollectionClear.charachangescore == -1 && 
						    PlayerData.ComboCount >= entityCollectionClear.combo) {
							bopened = true;
						}
						if (entityCollectionClear.charachangeflag > 0 && PlayerData.PlayCharacterType > 0 && 
						    entityCollectionClear.charachangescore > 0 && 
						    PlayerData.CollectionScore >= entityCollectionClear.charachangescore) {
							bopened = true;
						}
					}

					if (bopened) {
						csdView.opened = true;
						// The modified entry is stored back at the goal index; OnDestroy later
						// hands this list to PlayerData.
						ftmpListCollectionSaveData [PlayerData.GoalCollectionIndex] = csdView;
						dlog("goalIndex = "+PlayerData.GoalCollectionIndex+" csd.opened "+csdView.opened);
						fOpenDialogListCollectionSaveData.Add (csdView);

						// Only the goal entry is ever checked, so at most one entry unlocks per
						// start; the counters reset so progress toward the next goal begins at
						// zero.
						PlayerData.GoalCollectionIndex ++;
						PlayerData.CollectionScore = 0;
						PlayerData.ComboCount = 0;
						PlayerData.PlayCount = 0;
						PlayerData.PlayCharacterType = 0;
					}
				}
			}
		}
		public override void OnDestroy() {
			base.OnDestroy();
			// Runs whether or not anything opened, writing back whatever list OnStart read,
			// including null.
			PlayerData.CollectionSaveData = ftmpListCollectionSaveData;
			PlayerData.Save ();
		}
		public override void OnUpdate() {
			base.OnUpdate ();

			// フェイズごとに処理するロジック
			switch (GetPhase()) {
				// 初期処理
			case PHASE_INIT:
				_Init();
				break;
			case PHASE_SELECT:
				_Select();
				break;
				// 終了待ちフェイズ
			case PHASE_EXIT:
				_Exit();
				break;
			}
		}

		void _Init()
		{
			// An empty queue skips the dialog phase entirely.
			if (fOpenDialogListCollectionSaveData.Count > 0) {
				SetPhase (PHASE_SELECT);
				_DLog ("_Init to select");
			} else {
				SetPhase(PHASE_EXIT);
				_DLog ("_Init exit");
			}

		}

		void _Select()
		{
			// Resets the dialog sub-state on every entry into the select phase.
			if (phaseTime == 0) {
				fopenphase = OpenPhase.init;
			}


			if (fopenphase == OpenPhase.init) {

				// tmpid walks the queue and maxid is its length; with OnStart adding at most one
				// entry, maxid is 0 or 1 here.
				tmpid = 0;
				maxid = fOpenDialogListCollectionSaveData.Count;

				fopenphase = OpenPhase.countup;
			}else if(fopenphase == OpenPhase.countup){

				string msg = string.Empty;
				// If the clear entity is missing, msg stays empty and an empty dialog is shown.
				ExcelMaster.MstCollectionInfoEntity entity = ExcelMasterData.GetMstCollectionInfoEntity (fOpenDialogListCollectionSaveData[tmpid].id);
				ExcelMaster.MstCollectionClearEntity entityCollectionClear = null;
				if (ExcelMasterData.TryGetMstCollectionClearEntity (entity, out entityCollectionClear)) {
					msg = entityCollectionClear.openmessage;
				}
				
				// The master-data message marks line breaks with '▽', which become newlines here.
				string newmsg = Utility.ReplaceString(msg, '▽', "\n");
				// The close callback advances to the next queued entry or, after the last one, to
				// end; e.g. with maxid 1, tmpid becomes 1 and the state is end.
				fResultBootScene.OnOpenDialogOpenCollection(newmsg, () => {
					// Notification
					tmpid++;
					if(tmpid >= maxid){
						fopenphase = OpenPhase.end;
					}else{
						fopenphase = OpenPhase.countup;						
					}
					dlog("close dialog");							
				});

				// The sub-state waits in opening, doing nothing each frame, until the close
				// callback changes it.
				fopenphase = OpenPhase.opening;
			}else if(fopenphase == OpenPhase.opening){
				// open中
			}else{
				// Reached in the end state, after every queued dialog has closed.
				SetPhase(PHASE_EXIT);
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
		
		static void dlog(string msg)
		{
		}
		static void _DLog(string msg)
		{
		}
		
		#region 開くタイミングに使う
		/// <summary>
		/// Sub-states of the select phase: init sets up counters, countup opens the next dialog,
		/// opening waits for its close, and end leads to exit.
		/// </summary>
		enum OpenPhase{
			init,
			countup,
			opening,
			end
		}
		#endregion

		private int tmpid;
		private int maxid;
		private OpenPhase fopenphase;
		
	}
}
