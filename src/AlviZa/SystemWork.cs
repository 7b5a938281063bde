/*
 * Holds framework-wide constants and the shared screen and touch objects, plus small types used by
 * the sprite code. MoveInfo carries one frame-counted change, which Sprite.StartMove fills and
 * Sprite.OnUpdate advances.
 */
namespace AlviZa
{
	/// <summary>
	/// フレームワーク共通のワーク
	/// </summary>
	public static class SystemWork
	{
		public static readonly int FPS = 60;								//フレームレート
		public static readonly int TOUCH_MAX = 5;							//タッチ点の最大数
		public static readonly int RENDER_TARGET_2D = (int)Work.RenderTarget.Render2D;	//2D描画レイヤー
		public static readonly int RENDER_TARGET_3D = (int)Work.RenderTarget.Render3D;	//3D描画レイヤー
		/// <summary>
		/// Frame counts convert to time through FPS, so 30 frames at 60 frames per second is half a
		/// second.
		/// </summary>
		public static readonly int BUTTON_REPEAT_FRAME = 30;				//ボタンリピートまでのフレーム数

		public static GameScreen gameScreen;								//ゲーム画面
		public static TouchPointer touchPointer;							//タッチポインタ
	}

	///	タッチの状態
	public enum TouchStatus
	{
		None,
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	///	フレーム数で補間する変化の情報
	public class MoveInfo
	{
		/// <summary>
		/// Set when a move is queued and cleared when OnUpdate finishes it.
		/// </summary>
		public bool processing;								//変化処理中か
		public int targetTime;								//変化にかけるフレーム数
		public int elapsedTime;								//経過フレーム数
		public Sprite.InterpolationMode interpolationMode;	//補間方法
		public UnityEngine.Vector3 sv;						//開始値
		public UnityEngine.Vector3 ev;						//終了値
	}

	///	アセットバンドルの管理
	public class AssetBundleManager
	{
		///	リソースID
		public enum AssetBundleType
		{
			Resource1 = 1,
		}
	}
}
