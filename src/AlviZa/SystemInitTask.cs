/*
 * Registers itself as the static Instance on awake, fits the game camera to the UIRoot's manual
 * width and height in 720x1280 mode, and keeps the prefab database.
 */
using UnityEngine;


namespace AlviZa
{
	/// <summary>
	/// ゲームのシステム初期化処理
	/// </summary>
	public class SystemInitTask : Task
	{
		private static SystemInitTask f_instance = null;
		private PrefabDatabase f_PrefabDatabase = null;//プレハブDB

		/// <summary>
		/// インスタンス
		/// </summary>
		public static SystemInitTask Instance { get { return f_instance; } }

		[SerializeField]
		protected UIRoot	uiroot;

		/// <summary>
		/// 投げられるメッセージ
		/// </summary>
		public override void OnAwake()
		{
			base.OnAwake();
			f_instance = this;
			SystemWork.gameScreen.GetAdjustCameraSetting(uiroot.manualWidth, uiroot.manualHeight, 1f, GameScreen.ResolutionMode.Mode720x1280);

			f_PrefabDatabase = pdb;
		}


	}
}
