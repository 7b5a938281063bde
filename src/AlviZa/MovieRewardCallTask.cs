/*
 * Registers itself as the reachable instance on awake. On start it hooks the ad manager's
 * finished-movie event, so a fully watched reward movie picks one reward item at random, weighted
 * by pawnrate, and passes its id to fcallback. adfmgr must be assigned before Start runs.
 */
using System.Linq;
using Evmevio.AdfurikunLib;

namespace AlviZa
{
	/// <summary>
	/// 動画リワード広告とリザルト画面の橋渡し。Adfurikunシーンに置かれ、
	/// 広告マネージャと、リワード獲得時に呼ぶコールバック(ラケット種別)を持つ。
	/// </summary>
	public class MovieRewardCallTask : Task
	{
		/// <summary>動画リワードで貰えるラケット(getrewardtype)</summary>
		private const int MASTER_ID_MOVIE = 1;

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

		public override void OnStart()
		{
			base.OnStart();
			adfmgr.myAdfurikunMovieManager.onMovieFinished = OnMovieFinished;
		}

		///	動画を見終わった：リワードのラケットをpawnrateの重みで選んで渡す
		private void OnMovieFinished()
		{
			var list = ExcelMasterData.MstItemDataList.FindAll(e => e.getrewardtype == MASTER_ID_MOVIE);
			// The integer Range excludes the total. For example, weights 3 and 1 give 0–3, where
			// 0–2 picks the first item and 3 picks the second. With no matching item the loop
			// never runs and no callback is made.
			int random = UnityEngine.Random.Range(0, list.ConvertAll(e => e.pawnrate).Sum());
			foreach (var item in list)
			{
				random -= item.pawnrate;
				if (random < 0)
				{
					if (fcallback != null)
					{
						fcallback(item.id);
					}
					return;
				}
			}
		}
	}
}
