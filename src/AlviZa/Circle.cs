using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// A circle given by its centre (x, y) and radius r, used by the HitTest overloads.
	/// </summary>
	public class Circle
	{
		/// <summary>
		/// 中心位置.
		/// </summary>
		public float x;
		/// <summary>
		/// 中心位置.
		/// </summary>
		public float y;
		/// <summary>
		/// 半径.
		/// </summary>
		public float r;
		
		/// <summary>
		/// コンストラクタ.
		/// @param x 中心位置.
		/// @param y 中心位置.
		/// @param r 半径.
		/// </summary>
		public Circle( float x, float y, float r )
		{
			this.x = x;
			this.y = y;
			this.r = r;
		}
	}
}
