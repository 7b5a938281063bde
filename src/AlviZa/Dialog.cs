/*
 * Shows a menu dialog as a task that moves through open, select and close phases on each update.
 * Callers configure it with one of the Initialized methods before its first update, because _Open
 * reads the type, layer and animation at the first open tick. The open step plays an entry
 * animation and waits for it to stop. The select step watches the named buttons until one is
 * decided. The close step plays the exit animation and then calls Exit, after which
 * GetSelectButton reports the choice. The nested RacketDialog loads, fills and unloads the racket
 * menu for the RacketType variant.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlviZa
{
	public class Dialog : Task
	{
		/// <summary>
		/// Phase values matched in OnUpdate: _Open moves to select, _Select moves to close, and
		/// _Close ends the task.
		/// </summary>
		private const int PHASE_OPEN = 0;
		private const int PHASE_SELECT = 1;
		private const int PHASE_CLOSE = 2;
		private const int PHASE_WAIT = 3;

		/// <summary>
		/// Index of the single menu sprite; MENU_MAX sizes the array built in OnAwake, so only
		/// index 0 exists.
		/// </summary>
		private const int MENU_DIALOG = 0;
		private const int MENU_MAX = 1;

		public static readonly string REVIEW_URL = string.Empty;

		/// <summary>
		/// Object names of the buttons in the menu, indexed by ButtonType: position i must match
		/// enum value i (Yes is 0, Review is 10). _Select casts the index back to ButtonType, and
		/// ShowButton, HideButton and SetButtonAlignment index with the enum, so a new button must
		/// be added at the same place in both.
		/// </summary>
		private static string[] ButtonNames = new string[] {
			"button_yes",
			"button_buy",
			"button_no",
			"button_cancel",
			"button_return",
			"button_prev",
			"button_next",
			"button_resume",
			"button_back",
			"button_ok",
			"button_review",
		};

		private MenuSprite[] f_menuSprites;
		private Sprite[] f_sprites;
		private DialogType f_dialogType;
		private AnimationType f_animationType;
		/// <summary>
		/// Stays None until _Select records a decided button.
		/// </summary>
		private ButtonType f_select = ButtonType.None;
		private int f_exitCode;
		private int f_pageNo;
		private string f_dialogbase;
		private int f_pageMax;
		private int f_commonParam;
		private float f_layer = -50f;
		private string f_infoText = "";
		private string f_titleText = "";
		private List<int> f_pageList = new List<int>();
		private string f_commonString = "";
		/// <summary>
		/// Sorting order given to the dialog panel by ResetPanelLayer, which runs only at the first
		/// open tick, so SetPanelLayer must be called before then.
		/// </summary>
		private int panelLayer = 5;
		private RacketDialog fRacketDialog;

		public enum DialogType
		{
			YesNo,
			YesNoTitle,
			Yes,
			YesClose,
			BuyCancel,
			Ok,
			OkTitle,
			RacketType,
		}

		public enum ButtonType
		{
			None = -1,
			Yes = 0,
			Buy,
			No,
			Cancel,
			Return,
			Prev,
			Next,
			Resume,
			Back,
			Ok,
			Review,
		}

		public enum AnimationType
		{
			Scaling,
			MovingTop,
			MovingBottom,
			MovingLeft,
			MovingRight,
			MovingTips,
		}

		public enum AlignmentType
		{
			Center,
			Left,
			Right,
		}

		public enum LoadingInfoType
		{
			Loading,
			Connecting,
		}

		/// <summary>
		/// Creates the menu sprite and puts both the task and the sprite in the system pause group;
		/// the sprite must exist before SetMenuParent or any button call.
		/// </summary>
		public override void OnAwake ()
		{
			base.OnAwake ();
			SetPauseGroup (ConstParams.PAUSE_GROUP_SYSTEM);
			f_menuSprites = new MenuSprite[MENU_MAX];
			for (int i = 0; i < f_menuSprites.Length; i++) {
				f_menuSprites [i] = AddMenuSprite ("MenuSprite", "menuSprite", true);
				f_menuSprites [i].SetPauseGroup (ConstParams.PAUSE_GROUP_SYSTEM);
			}
		}

		public override void OnStart ()
		{
			base.OnStart ();
		}

		/// <summary>
		/// Unloads the racket menu that RacketDialog's constructor loaded; plain dialogs have no
		/// RacketDialog and skip this.
		/// </summary>
		public override void OnDestroy ()
		{
			base.OnDestroy ();
			if (fRacketDialog != null) {
				fRacketDialog.Destroy ();
				fRacketDialog = null;
			}
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			switch (GetPhase ()) {
			case PHASE_OPEN:
				_Open ();
				break;
			case PHASE_SELECT:
				_Select ();
				break;
			case PHASE_WAIT:
				_Wait ();
				break;
			case PHASE_CLOSE:
				_Close ();
				break;
			}
		}

		/// <summary>
		/// -10000 is a sentinel meaning ConstParams.LAYER_DIALOG_UI: passing -50 gives -50 and
		/// omitting layer gives the default, so exactly -10000 cannot be requested.
		/// </summary>
		public void Initialized (DialogType dialogType, string infoText, float layer = -10000f, AnimationType animationType = AnimationType.Scaling)
		{
			f_dialogType = dialogType;
			f_infoText = infoText;
			f_animationType = animationType;
			f_layer = layer != -10000f ? layer : ConstParams.LAYER_DIALOG_UI;
		}

		public void InitializedTitle (DialogType dialogType, string infoText, string titleText, float layer = -10000f, AnimationType animationType = AnimationType.Scaling)
		{
			f_dialogType = dialogType;
			f_infoText = infoText;
			f_titleText = titleText;
			f_animationType = animationType;
			f_layer = layer != -10000f ? layer : ConstParams.LAYER_DIALOG_UI;
		}

		/// <summary>
		/// Always switches to the RacketType variant and loads the racket menu here in the
		/// constructor, so the menu is ready when _Open calls OnCreate.
		/// </summary>
		public void InitializedRacket (DialogType dialogType, string infoText, RacketDialog.InfoData racketinfodata, float layer = -10000f, AnimationType animationType = AnimationType.Scaling)
		{
			f_dialogType = DialogType.RacketType;
			fRacketDialog = new RacketDialog (this, racketinfodata);
			f_animationType = animationType;
			f_layer = layer != -10000f ? layer : ConstParams.LAYER_DIALOG_UI;
		}

		/// <summary>
		/// Places the menu at the origin of go.
		/// </summary>
		public void SetMenuParent (GameObject go)
		{
			f_menuSprites [MENU_DIALOG].SetParent (go);
			f_menuSprites [MENU_DIALOG].transform.localPosition = Vector3.zero;
		}

		private void _Open ()
		{
			// At the first tick the racket menu is built before animating, because OnCreate sets
			// f_dialogbase and the menu that OpenAnimation and ResetPanelLayer act on. Later ticks
			// poll until no move, rotation or scale is running.
			if (GetPhaseTime () == 0) {
				if (f_dialogType == DialogType.RacketType) {
					fRacketDialog.OnCreate ();
				}
				OpenAnimation ();
				ResetPanelLayer ();
			} else if (!IsMenuSpriteAnimated ()) {
				SetPhase (PHASE_SELECT);
			}
		}

		private void _Select ()
		{
			// Checks buttons in ButtonNames order and stops at the first decided one, so if two
			// are decided in the same tick the lower enum value wins.
			for (int i = 0; i < ButtonNames.Length; i++) {
				if (f_menuSprites [MENU_DIALOG].IsButtonDecided (ButtonNames [i])) {
					f_select = (ButtonType)i;
					SetPhase (PHASE_CLOSE);
					break;
				}
			}
		}

		private void _Wait ()
		{
			if (phaseTime == 15) {
				f_menuSprites [MENU_DIALOG].SetVisible ("text_00", true);
			}
			if (phaseTime == 16) {
				f_menuSprites [MENU_DIALOG].SetVisible ("tips_cat_balloon_ssa", true);
			}
		}

		private void _Close ()
		{
			// Starts the exit animation once. It then exits only when the animation has stopped
			// and at least 10 phase ticks have passed, so even an animation type with no exit
			// motion keeps the dialog up for 10 ticks.
			if (GetPhaseTime () == 0) {
				CloseAnimation ();
			} else if (!IsMenuSpriteAnimated () && GetPhaseTime () >= 10) {
				Exit (f_exitCode);
			}
		}

		protected bool IsMenuSpriteAnimated ()
		{
			// True while any of the three motions is active; _Open and _Close hold their phase on
			// it.
			if (f_menuSprites [MENU_DIALOG].IsPositionMoving () || f_menuSprites [MENU_DIALOG].IsRotating () || f_menuSprites [MENU_DIALOG].IsScaling (null)) {
				return true;
			}
			return false;
		}

		protected void OpenAnimation ()
		{
			// Only Scaling, MovingTop and MovingTips animate. MovingBottom, MovingLeft and
			// MovingRight set nothing, so the dialog shows where it was placed and _Open advances
			// on its next tick.
			switch (f_animationType) {
			case AnimationType.Scaling:
				// Snaps the scale to (1, 0.5, 0) with duration 0, then grows to full size over 5.
				f_menuSprites [MENU_DIALOG].SetScale (f_dialogbase, 1f, 0.5f, 0f, 0, Sprite.InterpolationMode.Linear);
				f_menuSprites [MENU_DIALOG].SetScale (f_dialogbase, 1f, 1f, 1f, 5, Sprite.InterpolationMode.Sub);
				break;
			case AnimationType.MovingTop:
				f_menuSprites [MENU_DIALOG].SetPosition (f_dialogbase, 0f, 900f, f_layer);
				f_menuSprites [MENU_DIALOG].MovePosition (f_dialogbase, 0f, 0f, f_layer, 5, Sprite.InterpolationMode.Sub);
				if (f_sprites != null) {
					f_sprites [0].SetPosition (0f, 1018f, -700f);
					f_sprites [0].MovePosition (0f, 118f, -700f, 5, Sprite.InterpolationMode.Sub);
				}
				break;
			case AnimationType.MovingTips:
				// Starts off screen at (-640, 960) and slides to the origin over 15, linear.
				f_menuSprites [MENU_DIALOG].SetPosition (f_dialogbase, -640f, 960f, f_layer);
				f_menuSprites [MENU_DIALOG].MovePosition (f_dialogbase, 0f, 0f, f_layer, 15, Sprite.InterpolationMode.Linear);
				break;
			}
		}

		protected void CloseAnimation ()
		{
			switch (f_animationType) {
			case AnimationType.Scaling:
				f_menuSprites [MENU_DIALOG].SetScale (f_dialogbase, 1f, 1f, 1f, 0, Sprite.InterpolationMode.Linear);
				// Reverse of opening: shrinks from full size to (1, 0, 0) over 5.
				f_menuSprites [MENU_DIALOG].SetScale (f_dialogbase, 1f, 0f, 0f, 5, Sprite.InterpolationMode.Add);
				break;
			case AnimationType.MovingTop:
				f_menuSprites [MENU_DIALOG].MovePosition (f_dialogbase, 0f, 900f, f_layer, 5, Sprite.InterpolationMode.Add);
				if (f_sprites != null) {
					f_sprites [0].SetPosition (0f, 118f, -700f);
					f_sprites [0].MovePosition (0f, 1018f, -700f, 5, Sprite.InterpolationMode.Add);
				}
				break;
			case AnimationType.MovingTips:
				f_menuSprites [MENU_DIALOG].SetPosition (f_dialogbase, 0f, 0f, f_layer);
				// Continues the diagonal to (640, -960), leaving toward the corner opposite the
				// entry point.
				f_menuSprites [MENU_DIALOG].MovePosition (f_dialogbase, 640f, -960f, f_layer, 15, Sprite.InterpolationMode.Linear);
				break;
			}
		}

		public ButtonType GetSelectButton ()
		{
			return f_select;
		}

		public void ShowButton (ButtonType buttonType)
		{
			// buttonType must not be None, whose value -1 falls outside ButtonNames.
			f_menuSprites [MENU_DIALOG].SetVisible (ButtonNames [(int)buttonType], true);
		}

		public void HideButton (ButtonType buttonType)
		{
			f_menuSprites [MENU_DIALOG].SetVisible (ButtonNames [(int)buttonType], false);
		}

		public void HideButtonAll ()
		{
			for (int i = 0; i < ButtonNames.Length; i++) {
				f_menuSprites [MENU_DIALOG].SetVisible (ButtonNames [i], false);
			}
		}

		public void SetButtonAlignment (ButtonType buttonType, AlignmentType alignmentType, float offsetY = 0f)
		{
			// Keeps the button's y and z and replaces x with a fixed column. A button at y -100
			// with Right and offsetY 20 ends at (80, -80, z), and repeated calls keep adding
			// offsetY.
			Vector3 position = f_menuSprites [MENU_DIALOG].GetPosition (ButtonNames [(int)buttonType]);
			float x = 0f;
			if (alignmentType == AlignmentType.Center) {
				x = 0f;
			}
			if (alignmentType == AlignmentType.Left) {
				x = -80f;
			}
			if (alignmentType == AlignmentType.Right) {
				x = 80f;
			}
			f_menuSprites [MENU_DIALOG].SetPosition (ButtonNames [(int)buttonType], x, position.y + offsetY, position.z);
		}

		public void SetButtonSound (ButtonType buttonType, string soundName)
		{
		}

		private bool IsPositiveNumber (int value, bool zero = true)
		{
			if (value == 0) {
				return zero;
			}
			return value > 0;
		}

		private bool IsReviewedVersion ()
		{
			return false;
		}

		public void SetPanelLayer (int value)
		{
			panelLayer = value;
		}

		private void ResetPanelLayer ()
		{
			// Sets sortingOrder on the UIPanel of the child named menu_dialog_00; if that child is
			// not found, nothing changes.
			if (f_menuSprites [MENU_DIALOG] != null) {
				GameObject panelObject = f_menuSprites [MENU_DIALOG].GetGameObject ("menu_dialog_00");
				if (panelObject != null) {
					UIPanel panel = panelObject.GetComponent<UIPanel> ();
					panel.sortingOrder = panelLayer;
				}
			}
		}

		private void SetPageReviewButton ()
		{
			HideButton (ButtonType.Review);
		}

		private void ResponseComplete ()
		{
		}

		private static void _DLog (string msg)
		{
		}

		public class RacketDialog
		{
			private InfoData f_InfoData;
			private readonly Dialog owner;
			public class InfoData
			{
				/// <summary>
				/// Defaults to RacketType.silver, which is 1, and is used as an item master id.
				/// </summary>
				public int rackettype = (int)RacketType.silver;
				public string name
				{
					// Returns the name of the item master entry whose id equals rackettype; with
					// no match it returns the built-in fallback string.
					get
					{
						string returnvalue = "銅のラケット";
						ExcelMaster.ItemMstData ItemMst = GetMstItemData(rackettype);
						if (ItemMst != null)
						{
							returnvalue = ItemMst.name;
						}
						return returnvalue;
					}
				}

				public string filename
				{
					// Same lookup as name, but returns the entry's image name for ChangeSprite,
					// with its own fallback.
					get
					{
						string returnvalue = "ItemBronzeRacket";
						ExcelMaster.ItemMstData ItemMst = GetMstItemData(rackettype);
						if (ItemMst != null)
						{
							returnvalue = ItemMst.imgname;
						}
						return returnvalue;
					}
				}
			}

			private string[] menu_list = new string[] { "menu_dialog_racket" };

			public RacketDialog(Dialog owner, InfoData _InfoData)
			{
				this.owner = owner;
				// Loads the racket menu synchronously so OnCreate can use it on the first open
				// tick; Destroy unloads the same list from the same bundle type.
				this.owner.pdb.LoadMenuSyncOnly(menu_list, "MenuPrefabs/@@@@@/dialog/", (int)AssetBundleManager.AssetBundleType.Resource1);
				f_InfoData = _InfoData;
			}

			static ExcelMaster.ItemMstData GetMstItemData(int id)
			{
				// List.Find returns the first entry with a matching id, or null when none matches,
				// which the properties treat as the fallback case.
				return ExcelMasterData.MstItemDataList.Find(e => e.id == id);
			}

			public void Destroy()
			{
				owner.pdb.UnloadMenu(menu_list, (int)AssetBundleManager.AssetBundleType.Resource1);
			}

			public void OnCreate()
			{
				// Must run before OpenAnimation, which animates the object named by f_dialogbase.
				owner.f_dialogbase = "menu_dialog_racket";
				owner.f_menuSprites[MENU_DIALOG].SetMenu("menu_dialog_racket", true, (int)AssetBundleManager.AssetBundleType.Resource1);
				owner.f_menuSprites[MENU_DIALOG].SetPosition(0, 0, owner.f_layer);
				//テキスト
				string text = Utility.GetText("dialog", 2);
				string retext = Utility.ReplaceString(text, '▽', "\n");
				retext = Utility.ReplaceString(retext, 'Ａ', f_InfoData.name);
				owner.f_menuSprites[MENU_DIALOG].SetText("text_00", retext);
				// ボタンの配置
				owner.f_menuSprites[MENU_DIALOG].SetVisible("button_return", true);
				// Hiding all buttons and then showing Return leaves Return as the only visible
				// button, so _Select can only decide Return.
				owner.HideButtonAll();
				owner.SetButtonSound(ButtonType.Return, "se_cancel");
				owner.ShowButton(ButtonType.Return);

				//各ラケットを設定する
				owner.f_menuSprites[MENU_DIALOG].ChangeSprite("img_racket", f_InfoData.filename);

			}

			private static string _GetID(int id)
			{
				return id.ToString("D");
			}

			public enum RacketType
			{
				cupper,
				silver,
				gold,
			}
		}

	}
}
