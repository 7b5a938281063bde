using UnityEngine;

namespace AlviZa
{
	public class Vector
	{
		/// <summary>
		/// X位置.
		/// </summary>
		public float x;
		/// <summary>
		/// Y位置.
		/// </summary>
		public float y;
		/// <summary>
		/// Z位置.
		/// </summary>
		public float z;
		/// <summary>
		/// 正規化係数.
		/// </summary>
		public float n;

		public Vector( float vx, float vy, float vz = 0 )
		{
			x = vx;
			y = vy;
			z = vz;
		}

		/// <summary>
		/// 正規化する.
		/// </summary>
		public void Normalize()
		{	//--- 正規化
			// A zero vector gives 1/0 = infinity, so the components become NaN.
			n 	= 1 / Mathf.Sqrt( x * x + y * y + z * z );
			x 	*= n;
			y 	*= n;
			z 	*= n;
		}

		public float DotProduct( Vector v )
		{
			return x * v.x + y * v.y + z * v.z; 
		}
		/// <summary>
		/// The static form is the same sum as the instance method.
		/// </summary>
		public static float DotProduct( Vector va, Vector vb )
		{
			return va.x * vb.x + va.y * vb.y + va.z * vb.z;
		}
	}
}
