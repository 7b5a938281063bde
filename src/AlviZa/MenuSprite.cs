using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// メニュープレハブを表示するスプライト
	/// </summary>
	public class MenuSprite : Base
	{
		///	終了処理
		public void Exit()
		{
			Destroy(gameObject);
		}
	}
}
