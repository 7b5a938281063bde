/*
 * Shared settings: a build revision prefix, a resource id for a surface shared by scenes, the
 * pause groups given to system, main and debug tasks, a wipe sort order, a dialog UI layer depth,
 * and the object paths used to find the menu panel and cameras. The three path strings are mutable
 * statics that a scene may overwrite. The static constructor fills them through ResetParams, which
 * can be called again to restore the defaults.
 */
using UnityEngine;

namespace AlviZa {
	public class ConstParams {
		public static readonly string BUILD_REV = "Rev.";

		/// <summary>シーンで共用のゲームサーフェスリソースID</summary>
		public enum ResouceId {
			
			/// <summary>リザルトで共用している広告表示用</summary>
			result = 1
		};

		/// <summary>ポーズグループ割り当て：システム</summary>
		public static readonly Base.PauseGroup PAUSE_GROUP_SYSTEM = Base.PauseGroup.User01;
		/// <summary>ポーズグループ割り当て：メイン</summary>
		public static readonly Base.PauseGroup PAUSE_GROUP_MAIN = Base.PauseGroup.User02;
		/// <summary>ポーズグループ割り当て：デバッグ用メニュー</summary>
		public static readonly Base.PauseGroup PAUSE_GROUP_DEBUG = Base.PauseGroup.User03;
		/// <summary>ポーズグループ割り当て：規定値</summary>
		public static readonly Base.PauseGroup PAUSE_GROUP_DEFAULT;

		/// <summary>シーンウェイプスプライトソート値</summary>
		public static readonly int SORTORDER_WIPE = 20;
		/// <summary>レイヤー：ダイアログ用ＵＩ</summary>
		public static readonly float LAYER_DIALOG_UI = -150.0f;

		/// <summary>メニュースプライトの親パネルのオブジェクト名</summary>
		public static string FindGameObjectPanel;
		/// <summary>2D UI カメラのオブジェクト名</summary>
		public static string FindGameObjectCamera;
		/// <summary>メインカメラのオブジェクト名</summary>
		public static string FindGameObjectCamera_main;

		/// <summary>
		/// Runs once before the class is first used, so the path strings already hold their
		/// defaults when first read.
		/// </summary>
		static ConstParams()
		{
			ResetParams();
		}

		/// <summary>シーンが書き換えたオブジェクト名を規定値に戻す</summary>
		public static void ResetParams()
		{
			// By default the menu panel and the 2D UI camera are found under the same path.
			FindGameObjectPanel = "UI Root/Camera";
			FindGameObjectCamera = "UI Root/Camera";
			FindGameObjectCamera_main = "Main Camera";
		}
	}
}
