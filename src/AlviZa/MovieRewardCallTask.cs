using Evmevio.AdfurikunLib;

namespace AlviZa
{
	/// <summary>
	/// 動画リワード広告とリザルト画面の橋渡し。Adfurikunシーンに置かれ、
	/// 広告マネージャと、リワード獲得時に呼ぶコールバック(ラケット種別)を持つ。
	/// </summary>
	public class MovieRewardCallTask : Task
	{
		private static MovieRewardCallTask f_instance = null;

		public MyAdfurikunManager adfmgr;					//広告マネージャ
		public System.Action<int> fcallback;				//リワード獲得時のコールバック

		public static MovieRewardCallTask GetInstance()
		{
			return f_instance;
		}

		public override void OnAwake()
		{
			base.OnAwake();
			f_instance = this;
		}
	}
}
