using UnityEngine;

namespace AlviZa
{
	/// <summary>
	/// BoundingBox.
	/// 座標は中心に
	/// </summary>
	public class BoundingBox
	{
		/// <summary>
		/// 座標
		/// </summary>
		public Vector2	position;
		/// <summary>
		/// サイズ(直径）.
		/// </summary>
		public Vector2	size;
		/// <summary>
		/// 角度.
		/// </summary>
		public float	angle;
		/// <summary>
		/// コンストラクタ.
		/// @param px 中心位置.
		/// @param py 中心位置.
		/// @param sw 幅.
		/// @param sh 高さ.
		/// @param a 回転角度.
        /// </summary>
        public BoundingBox(float px, float py, float sw, float sh, float a)
        {
            position = new Vector2(px, py);
            size = new Vector2(sw, sh);

            this.angle = a;
        }
        /// <summary>
        /// 長さから内積を求める
        /// </summary>
        /// <returns></returns>
        public Vector GetVX()
		{
			// Sqrt(r*r) is the absolute value, so a negative size still gives a positive
			// half-length.
			float radius = size.x / 2;
			float r 	= Mathf.Sqrt( radius*radius );

			// The half-width vector rotated by angle degrees.
			float ax	= Mathf.Cos( angle * Mathf.PI / 180 ) * r;
			float ay	= Mathf.Sin( angle * Mathf.PI / 180 ) * r;
			return new Vector( ax, ay, 0 );
		}
		/// <summary>
		/// 長さから内積を求める
		/// </summary>
		/// <returns></returns>
		public Vector GetVY()
		{
			float radius	= size.y / 2;
			float r 	= Mathf.Sqrt( radius*radius );

			// The half-height vector is GetVX's direction turned a quarter turn, so it is
			// perpendicular to GetVX.
			float ax	= -Mathf.Sin( angle * Mathf.PI / 180 ) * r;
			float ay	= Mathf.Cos( angle * Mathf.PI / 180 ) * r;
			return new Vector( ax, ay, 0 );
		}
	}
}
