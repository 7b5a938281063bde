using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// 画像を表示するスプライト。画像はPrefabDatabaseから取り出して子に置く。
	/// </summary>
	public class Sprite : Base
	{
		///	補間方法
		public enum InterpolationMode
		{
			Linear,		//	等速
			Add,		//	加速
			Sub,		//	減速
		}

		//	フィールド
		protected TouchStatus[]	f_touchStatus = new TouchStatus[SystemWork.TOUCH_MAX];	//タッチの状態
		private GameObject		f_image;				//画像
		private Color			f_color = Color.white;	//色
		private bool			f_visible = true;		//表示するか


		///	画像の設定
		public void SetImage(string imageName)
		{
			if (f_image != null)
			{
				Destroy(f_image);
			}
			if (!pdb.ExistsImage(imageName))
			{
				pdb.LoadImage(imageName);
			}
			f_image = Instantiate(pdb.GetImage(imageName)) as GameObject;
			f_image.name = imageName;
			f_image.transform.parent = transform;
			f_image.SetActive(f_visible);
		}

		///	色の設定
		public void SetColor(Color color)
		{
			f_color = color;
		}

		///	表示の設定
		public void SetVisible(bool visible)
		{
			f_visible = visible;
			if (f_image != null)
			{
				f_image.SetActive(visible);
			}
		}

		///	位置の設定
		public void SetPosition(float x, float y, float z)
		{
			transform.localPosition = new Vector3(x, y, z);
		}

		///	拡大率の設定
		public void SetScale(float x, float y, float z)
		{
			transform.localScale = new Vector3(x, y, z);
		}

		///	終了処理
		public void Exit()
		{
			Destroy(gameObject);
		}
	}
}
