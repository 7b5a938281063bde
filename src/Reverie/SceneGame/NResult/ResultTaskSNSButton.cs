/*
 * Runs the result screen's share-and-review button bar as a task driven by a phase switch. A
 * nested menu factory opens the bottom menu sprite, parents it under the object given to
 * SetPositionParent and reports button presses, which the task polls each frame during selection.
 * A Twitter or LINE press opens an SNS panel carrying the score and rally count, and a review
 * press opens REVIEW_URL. The first rewarded press per channel, or any press in a debug build,
 * draws a weighted racket, waits FRAMETIME phase frames, shows a reward dialog and saves the
 * racket, then the task rests in the closed phase.
 */
using System.Collections.Generic;
using AlviZa;
using AlviZa.Scene;
using UnityEngine;
using System;
using LitJson;


namespace Reverie.SceneGame.NResult
{
	public class ResultTaskSNSButton : AlviZa.Task
	{
		static private class Define
		{
			public enum MenuID : int
			{
				bottom = 0,
				max
			}
			public static string[] MenuImagePaths = new string[] {
				"scenegame/result/",
			};
			
			public static string[] MenuImages = new string[] {
				"menu_resultscoresnsbutton",
			};
			
			public static int ResourceID
			{
				get
				{
					return (int)AssetBundleManager.AssetBundleType.Resource1;
				}
			}
			
			/// <summary>
			/// Prefixes only the first entry of MenuImagePaths with the fixed menu prefab folder.
			/// </summary>
			public static string getImagePathsAssets()
			{
				return "MenuPrefabs/@@@@@/" + MenuImagePaths[0];
			}
			
			/// <summary>
			/// Returns a new array copied from MenuImages, so callers cannot change the shared
			/// array through the result.
			/// </summary>
			public static string[] getImageNameAssets()
			{
				int size = MenuImages.Length;
				
				string[] resultMenuImages = new string[size];
				for (int i=0;i<size;i++)
				{
					resultMenuImages[i] = MenuImages[i];
				}
				return resultMenuImages;
			}
			public static int MAX_RANK = 10;
		};

		protected int f_GetedRacketType;
		protected int f_rarryCount;
		protected int f_score;

		public enum ExitCode : int
		{
			Title = 0,
			Game
		};

		public enum RacketRandomType : int
		{
			cupper = 0,
			silver,
			gold
		};

		private const int MASTER_ID_SNS = 2;

		private const int PHASE_INIT = 0;
		private const int PHASE_SELECT = 1;
		private const int PHASE_DIALOGOPEN = 2;
		private const int PHASE_DIALOGCLOSED = 3;

		private const int RackettypeMax = 3;

		private const int FRAMETIME = 180;

		private static readonly string REVIEW_URL = "https://play.google.com/store/apps/details?id=com.example.rallygame";

		private __ResultSNS_MenuSpriteFactory fMenuSpriteFactory;
		public static AlviZa.WipeMenuSprite wipe {
			get {
				return ResultManager.wipe;
			}
		}
		/// <summary>
		/// Set when the reward dialog is created and never cleared, so one task instance opens at
		/// most one reward dialog.
		/// </summary>
		private bool OpenedDialog;
		/// <summary>
		/// Racket type drawn by getRandomRacketType, held until the delayed dialog opens and saves
		/// it.
		/// </summary>
		private int racketGetType_temp;
		private GameObject f_parent;
		AlviZa.Dialog fdialog;
		public int GetedRacketType {
			get{ return f_GetedRacketType;}
		}
		public int RarryCount{ set{ f_rarryCount = value;}}
		public int Score { set{ f_score = value;}}
		public override void OnAwake()
		{
			base.OnAwake();
			
			//パスのリストを作る
			pdb.LoadMenuSyncOnly(Define.getImageNameAssets(), Define.getImagePathsAssets(), Define.ResourceID);
			
			// Built after the menu assets are loaded; its constructor only sets up the Inner
			// back-reference, and the menu itself opens on the factory's first OnUpdate.
			fMenuSpriteFactory = new __ResultSNS_MenuSpriteFactory(this);
		}
		
		public override void OnStart()
		{
			base.OnStart();
			SetPhase( PHASE_INIT );
		}
		
		/// <summary>
		/// Unloads the same image names and resource ID that OnAwake loaded, keeping the load and
		/// unload paired.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			
			//テクスチャ解放など
			pdb.UnloadMenu(Define.getImageNameAssets(), Define.ResourceID);
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			// The factory is updated before the phase switch, so it opens the menu on the first
			// frame, ahead of any button polling that needs its sprites.
			fMenuSpriteFactory.OnUpdate();
			switch (GetPhase()) {

			case PHASE_INIT:
				_Init();
				break;
			case PHASE_SELECT:
				_select ();
				break;
			case PHASE_DIALOGCLOSED:
				//なにもしない
				break;
			case PHASE_DIALOGOPEN:
				_dialog_open ();
				break;
			default:
				break;
			}
		}
		
		private void _Init()
		{
			// Moves to selection only on the frame phaseTime equals 1; by then the factory has
			// opened the menu that the button checks read.
			if( phaseTime == 1 ){
				SetPhase( PHASE_SELECT );
			}
		}
		
		public override void OnSuspend()
		{
			base.OnSuspend();
		}
		/// <summary>
		/// Becomes true only after a reward dialog is dismissed; a press that gives no reward never
		/// reaches this phase.
		/// </summary>
		public bool isDialogClosed(){
			return phase == PHASE_DIALOGCLOSED;
		}
		private void _select(){
			//ResultSceneがさがってるとき、消えているときは飛ばす
			if( GameObject.Find("ResultScene") == null ){
				return;
			}
			// The three buttons are checked independently; a rewarded press switches to
			// PHASE_DIALOGOPEN, so polling stops from the next frame.
			if( fMenuSpriteFactory.IsButtonDecideSNSTwitter() )
			{
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "TwitterButton", "MainScreen", 0);
				AlviZa.SNSPanelManager task =  AddTask("SNSPanelManager", null, true) as AlviZa.SNSPanelManager;
				task.type = AlviZa.SNSPanelManager.TYPE.TWITTER;
				task.Score = f_score;
				task.RarryCount = f_rarryCount;
				// The flag is set and saved before the draw, so each channel rewards once per save
				// data, while debug builds ignore the flag and reward every press.
				if(!PlayerData.TwitterRewarded||Debug.isDebugBuild){
					PlayerData.TwitterRewarded = true;
					PlayerData.Save();
					_select_dialograndom();
				}
			}
			if( fMenuSpriteFactory.IsButtonDecideSNSLine() )
			{
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "LineButton", "MainScreen", 0);
				AlviZa.SNSPanelManager task =  AddTask("SNSPanelManager", null, true) as AlviZa.SNSPanelManager;
				task.type = AlviZa.SNSPanelManager.TYPE.LINE;
				task.Score = f_score;
				task.RarryCount = f_rarryCount;
				if(!PlayerData.LineRewarded||Debug.isDebugBuild){
					PlayerData.LineRewarded = true;
					PlayerData.Save();
					_select_dialograndom();
				}
			}
			if( fMenuSpriteFactory.IsButtonDecideSNSReview() )
			{
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "ReviewButton", "MainScreen", 0);
				Application.OpenURL(REVIEW_URL);
				if(!PlayerData.ReviewRewarded||Debug.isDebugBuild){
					PlayerData.ReviewRewarded = true;
					PlayerData.Save();
					_select_dialograndom();
				}
			}	
		}
		private void _dialog_open(){
			// The dialog opens only on the frame phaseTime equals FRAMETIME, delaying the reward
			// behind the SNS panel or review page.
			if(phaseTime==FRAMETIME){
				GetItemDialogOpen(racketGetType_temp);
			//ダイアログ表示
			}
			// fdialog stays null until the delayed open, so this waits for the dialog both to be
			// created and to exit before closing the phase.
			if( fdialog!=null&&fdialog.IsExited()){
				SoundManager.Play("se_cancel", false, 2);
				GoogleAnalyticsWrapper.OnTrackEvent("Result2", "TitleButton", "RewardDialog", 0);
				SetPhase( PHASE_DIALOGCLOSED );
			}
		}
		private void _select_dialograndom(){
			//ダイアログ出すフェイズに遷移
			racketGetType_temp = getRandomRacketType ();
			SetPhase( PHASE_DIALOGOPEN );
		}
		private void GetItemDialogOpen(int racket_type){
			if(!OpenedDialog){
				fdialog = AddTask(typeof(AlviZa.Dialog), "dialog", true) as AlviZa.Dialog;
				AlviZa.Dialog.RacketDialog.InfoData _infoData = new AlviZa.Dialog.RacketDialog.InfoData();
				_infoData.rackettype = racket_type;
				fdialog.InitializedRacket( AlviZa.Dialog.DialogType.Ok, string.Empty, _infoData, -10000f, AlviZa.Dialog.AnimationType.Scaling);
				// getRacket returns its argument, so the saved racket type is the same drawn type
				// the dialog was initialized with.
				f_GetedRacketType = getRacket(racketGetType_temp);
				PlayerData.RacketType = f_GetedRacketType;
				PlayerData.Save();
				OpenedDialog =true;
			}
		}
		public void SetPositionParent(GameObject parent){
			f_parent = parent;
		}
		private void InitPositionParent(){
			GameObject obj = fMenuSpriteFactory.GetGameObjectMenuSprite ();
			obj.transform.parent = f_parent.transform;
			obj.transform.localPosition = Vector3.zero;
		}
		private int getRandomRacketType(){
			// Uniform fallback of 0, 1 or 2, kept when no master row has reward type MASTER_ID_SNS
			// or when the weighted pass selects no row.
			int result_randam = UnityEngine.Random.Range(0,RackettypeMax);
			List<ExcelMaster.ItemMstData> list = ExcelMasterData.MstItemDataList;
			List<ExcelMaster.ItemMstData> result_list_data = list.FindAll(
				delegate(ExcelMaster.ItemMstData item){
					return item.getrewardtype == MASTER_ID_SNS
					;}
				);
			if (result_list_data.Count > 0){
				ExcelMaster.ItemMstData result_data = null;
				int weight = 0;
				for(int i=0;i<result_list_data.Count;i++)
				{
					weight+=result_list_data[i].pawnrate;
				}
				// Example: pawnrate values 5, 3 and 2 give weight 10; a draw of 6 is not below 5
				// but is below 8, so the second row's id is returned. With a total weight of 0 no
				// row is selected.
				int random = UnityEngine.Random.Range(0,weight);
				float weight_sum = 0f;
				for(int i=0;i<result_list_data.Count;i++){
					weight_sum += result_list_data[i].pawnrate;
					if(random < weight_sum){
						result_data = result_list_data[i];
						break;
					}

				}
				if(result_data!=null){
					result_randam = result_data.id;
				}
			}
			return result_randam;
		}
		private int getRacket(int random){
			return random;
		}
		/// <summary>
		/// Resuming in the dialog phase opens the dialog at once without waiting for FRAMETIME; the
		/// OpenedDialog guard keeps this from creating a second one.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if( phase == PHASE_DIALOGOPEN){
				GetItemDialogOpen(racketGetType_temp);
			}
		}

		private static void _DLog(string msg){
		}

		private static void dlog(string msg){
		}

		/// <summary>
		/// Drives the bottom menu sprite through its own phases: the first update opens the menu
		/// and moves to selection, where nothing further happens, and Reinit sends it back to
		/// reopen.
		/// </summary>
		private class __ResultSNS_MenuSpriteFactory : AlviZa.Scene.NTMenuSpriteFactory
		{
			private const int PHASE_INIT = 0;
			private const int PHASE_SELECT = 1;
			private const int PHASE_EXIT = 2;

			private Inner finner;
			
			public __ResultSNS_MenuSpriteFactory(ResultTaskSNSButton task)
				:base( task )
			{
				InitInner(task);
			}
			
			public override void OnUpdate()
			{
				switch( GetPhase() )
				{
				case PHASE_INIT:
					_Init();
					break;
				case PHASE_SELECT:
					_select();
					break;
				case PHASE_EXIT:
					_Exit();
					break;
				}
			}
			
			public bool isExitPhase()
			{
				return phase == PHASE_EXIT;
			}
			
			public void SetVisibleMenuSprite(bool val)
			{
				// Does nothing until the base class has created the menu sprites.
				if(!f_createdMenu)
					return;
				
				for(int i=0; i<f_menuSprites.Length; i++)
					f_menuSprites[i].SetVisible(val);
			}
			
			public void Reinit()
			{
				SetPhase( PHASE_INIT );
			}
			/// <summary>
			/// Every button lookup uses the bottom menu sprite, which is valid only after __OpenMenu.
			/// </summary>
			public bool IsButtonDecideSNSTwitter()
			{
				return f_menuSprites[(int)Define.MenuID.bottom].IsButtonDecided("button_snstwitter");				
			}
			public bool IsButtonDecideSNSReview()
			{
				return f_menuSprites[(int)Define.MenuID.bottom].IsButtonDecided("button_snsreview");				
			}
			public bool IsButtonDecideSNSLine()
			{
				return f_menuSprites[(int)Define.MenuID.bottom].IsButtonDecided("button_snsline");				
			}
			public void InitInner(ResultTaskSNSButton owner)
			{
				finner = new Inner(owner);
			}
			public void _setScore(){
				// Clears the score text on every menu open, including reopens after Reinit.
				f_menuSprites[(int)Define.MenuID.bottom].SetText( "text_score", string.Empty);
			}
			public GameObject GetGameObjectMenuSprite(){
				return f_menuSprites[(int)Define.MenuID.bottom].GetGameObject();
			}
			private void _Init()
			{
				__OpenMenu();
				SetPhase( PHASE_SELECT );
			}
			
			private void _select()
			{
			}
			
			private void _Exit()
			{
			}
			
			private void __OpenMenu()
			{
				// Captured before the base call so screen alignment and reparenting run only on
				// the first creation, not on later reopens.
				bool preValue = f_createdMenu;
				base.__OpenMenu( Define.MenuImages, Define.ResourceID, true );
				
				if(!preValue)
				{
					f_menuSprites[(int)Define.MenuID.bottom].SetScreenAlignment(AlviZa.Sprite.ScreenAlignment.Bottom);
					
					// Uses the owner's f_parent transform, so SetPositionParent must be called on
					// the task before the factory's first update.
					finner.owner.InitPositionParent();
				}
				_setScore( );
			}
		
			
			
			protected static void dlog(string msg){
			}
			/// <summary>
			/// Carries the owning task so the factory can reach its private InitPositionParent.
			/// </summary>
			private class Inner{
				public readonly ResultTaskSNSButton owner;
				public Inner(ResultTaskSNSButton owner){
					this.owner = owner;
				}
			}
		}
	}
}
