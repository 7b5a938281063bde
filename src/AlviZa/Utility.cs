#region using

/** system **/
using System;
using System.Collections.Generic;
using System.Text;

/** UnityEngine **/
using UnityEngine;



#endregion
namespace AlviZa
{
    //======================================================================
    /// <summary>
    /// ユーティリティ.
    /// </summary>
    public class Utility : UnityEngine.Object
    {
        #region enum

        /// <summary>
        /// OS.
        /// </summary>
        public enum OperationSystem
        {
            /// <summary>
            /// 不明.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Windows.
            /// </summary>
            Windows = 1,
            /// <summary>
            /// Mac.
            /// </summary>
            Mac = 2,
            /// <summary>
            /// Android.
            /// </summary>
            Android = 3,
            /// <summary>
            /// iOS.
            /// </summary>
            iOS = 4
        }
        #endregion enum

        #region property

        /// <summary>
        /// 2D UI カメラのオブジェクト名.
        /// </summary>
        public static string FindGameObjectCamera
        {
            // Both camera names come from ConstParams. GetCamera passes them to GameObject.Find,
            // so they must match the scene objects' names exactly.
            get
            {
                return ConstParams.FindGameObjectCamera;
            }
        }

        /// <summary>
        /// メインカメラのオブジェクト名.
        /// </summary>
        public static string FindGameObjectMainCamera
        {
            get
            {
                return ConstParams.FindGameObjectCamera_main;
            }
        }

        #endregion property

        #region method
        
        /// <summary>
        /// 座標間の角度を求める.
        /// @param ax 座標A x.
        /// @param ay 座標A y.
        /// @param bx 座標B x.
        /// @param by 座標B y.
        /// @retval float 角度.
        /// </summary>
        public static float CalcAngle( float ax, float ay, float bx, float by )
        {
            // Atan2 of the offset from A to B gives radians in -π..π, which are turned into
            // degrees and then shifted into 0..360. With A at (0,0): B at (1,0) gives 0, B at
            // (0,1) gives 90, and B at (0,-1) gives -90, which becomes 270. Angles grow
            // counterclockwise with y pointing up, and identical points give 0.
            float rad = Mathf.Atan2( by - ay, bx - ax );
            float angle = rad * 180 / Mathf.PI;
            if (angle < 0)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>
        /// 座標間の角度を求める.
        /// @param ap 座標A.
        /// @param bp 座標B.
        /// @retval float 角度.
        /// </summary>
        public static float CalcAngle( Vector2 ap, Vector2 bp )
        {
            return CalcAngle( ap.x, ap.y, bp.x, bp.y );
        }

        /// <summary>
        /// 座標間の距離を求める.
        /// @param ax 座標A x.
        /// @param ay 座標A y.
        /// @param bx 座標B x.
        /// @param by 座標B y.
        /// @retval float 距離.
        /// </summary>
        public static float CalcDistance( float ax, float ay, float bx, float by )
        {
            // Plain Euclidean distance; e.g. (0,0) to (3,4) gives sqrt(9 + 16) = 5. The Abs calls
            // do not change the result, because the differences are squared.
            float w = Mathf.Abs( bx - ax );
            float h = Mathf.Abs( by - ay );
            return Mathf.Sqrt( w * w + h * h );
        }
        
        /// <summary>
        /// 座標間の距離を求める.
        /// </summary>
        /// <param name='a'>
        /// 座標A.
        /// </param>
        /// <param name='b'>
        /// 座標B.
        /// </param>
        /// <returns>距離.</returns>
        public static float CalcDistance( Vector2 a, Vector2 b )
        {
        
            return CalcDistance( a.x, a.y, b.x, b.y );
        }
        
        /// <summary>
        /// 時間のスケールを設定する.
        /// @param time 時間.
        /// </summary>
        public static void SetTimeScale( float time )
        {
            // Time.timeScale is global to the player. It scales Time.deltaTime and scaled waits
            // such as the WaitForSeconds in TimerCorutine, and 0 halts both until it is set again.
            Time.timeScale = time;
        }

        /// <summary>
        /// 時間のスケールを取得する.
        /// @param none
        /// @retval 
        /// </summary>
        public static float GetTimeScale()
        {
            return Time.timeScale;
        }
        
        /// <summary>
        /// 矩形と矩形の当たり判定.
        /// @param ra 矩形A.
        /// @param rb 矩形B.
        /// @retval bool.
        /// </summary>
        public static bool HitTest( Rect ra, Rect rb )
        {
            // Overlap test for axis-aligned rectangles with strict comparisons, so rectangles that
            // only share an edge do not hit: A at x 0 with width 10 and B at x 10 fails 0 + 10 >
            // 10. Both Rects are taken to have non-negative width and height.
            if( ra.x                < rb.x + rb.width
            &&  ra.x + ra.width     > rb.x
            &&  ra.y                < rb.y + rb.height
            &&  ra.y + ra.height    > rb.y )
            {
                return true;}
            return false;
        }

        /// <summary>
        /// 円と円の当たり判定.
        /// @param ca 円A.
        /// @param cb 円B.
        /// @retval bool.
        /// </summary>
        public static bool HitTest( Circle ca, Circle cb )
        {
            // Compares the squared center distance with the squared sum of the radii, so no square
            // root is needed, and touching circles count as a hit. E.g. centers (0,0) and (3,4)
            // with radii 2 and 3 give 25 <= 25, so true.
            if( ( ca.x - cb.x ) * ( ca.x - cb.x ) +
                ( ca.y - cb.y ) * ( ca.y - cb.y ) <= ( ca.r + cb.r ) * ( ca.r + cb.r ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 矩形と円の当たり判定.
        /// @param r 矩形.
        /// @param c 円.
        /// @retval bool.
        /// </summary>
        public static bool HitTest( Rect r, Circle c )
        {
            //========== 左
            if( c.x < r.x )
            {
                //========== 左上
                if(c.y < r.y)
                {
                    // The circle center falls in one of nine regions around the rectangle, found
                    // by comparing it with the x and y extents. In the four corner regions the
                    // nearest rectangle point is that corner, so the test is the center-to-corner
                    // distance against the radius. In the four side regions only the gap along one
                    // axis matters. A center equal to an edge value falls in the middle column or
                    // row.
                    if ( Utility.CalcDistance( c.x, c.y, r.x, r.y ) <= c.r )
                    {
                        return true;
                    }
                }
                //========== 左下
                else if (c.y > r.y + r.height)
                {
                    if ( Utility.CalcDistance( c.x, c.y, r.x, r.y + r.height ) <= c.r )
                    {
                        return true;
                    }
                }
                else
                {
                    // Side region: the center's y lies within the rectangle, so reaching the near
                    // edge is enough. E.g. rectangle (0,0,10,10) and a circle at (-3,5) with
                    // radius 4: -3 + 4 = 1 >= 0, a hit.
                    if ( c.x + c.r >= r.x )
                    {
                        return true;
                    }
                }
            }
            //========== 右
            else if( c.x > r.x + r.width )
            {
                //========== 右上
                if(c.y < r.y)
                {
                    if ( Utility.CalcDistance( c.x, c.y, r.x + r.width, r.y ) <= c.r )
                    {
                        return true;
                    }
                }
                //========== 右下
                else if (c.y > r.y + r.height)
                {
                    if ( Utility.CalcDistance( c.x, c.y, r.x+r.width, r.y+r.height ) <= c.r )
                    {
                        return true;
                    }
                }
                else
                {
                    // Mirror of the near-side case: the circle's lowest x must reach the far edge
                    // r.x + r.width.
                    if ( c.x - c.r <= r.x + r.width )
                    {
                        return true;
                    }
                }
            }
            else
            {
                //========== 上
                if( c.y < r.y )
                {
                    // The center is between the rectangle's x edges but before r.y, so only the
                    // vertical gap to that edge is compared with the radius.
                    if ( c.y + c.r >= r.y )
                    {
                        return true;
                    }
                }
                //========== 下
                else if( c.y > r.y + r.height )
                {
                    if ( c.y - c.r <= r.y + r.height )
                    {
                        return true;
                    }
                }
                //========== 矩形の中
                else
                {
                    // The center lies inside or on the rectangle, so the shapes overlap whatever
                    // the radius, even at radius 0.
                    return true;
                }
            }
            // Reached when the center is outside and the radius does not reach the rectangle from
            // its region.
            return false;
        }
        
        /// <summary>
        /// OBB同士の当たり判定.
        /// 分離軸定理を用いたOBBの当たり判定処理.
        /// 分離軸は、
        /// ・矩形BのX軸
        /// ・矩形AのX軸
        /// ・矩形AのY軸
        /// ・矩形BのY軸
        /// @param boxA 矩形A.
        /// @param boxB 矩形B.
        /// @retval bool.
        /// </summary>
        public bool HitTest(BoundingBox boxA, BoundingBox boxB)
        {
            //---------- boxBのX軸
            if (!this.CheckObbLine (boxA, boxB, boxB.GetVX ()))
            {
                // Separating axis test over each box's local X and Y axes; for two rectangles
                // these four axes are enough. The first axis on which the projections do not
                // overlap proves the boxes are apart, so later axes are skipped. Unlike the other
                // tests this is an instance method, so it needs a Utility instance.
                return false;
            }
            //---------- boxAのX軸
            if (!this.CheckObbLine (boxA, boxB, boxA.GetVX ()))
            {
                return false;
            }
            //---------- boxAのY軸
            if (!this.CheckObbLine (boxA, boxB, boxA.GetVY ()))
            {
                return false;
            }
            //---------- boxBのY軸
            if (!this.CheckObbLine (boxA, boxB, boxB.GetVY ()))
            {
                return false;
            }
            // No separating axis was found among the four, so the boxes overlap.
            return true;
        }

        /// <summary>
        /// OBBの単位ベクトルを一つチェックする.
        /// 分離軸と単位ベクトルの内積を求め、分離軸の長さと比べて分離軸の垂直方向への射影を求める.
        /// 分離軸は||AB||n=(Bx−Ax, By−Ay)左辺となる。
        /// </summary>
        /// <param name='boxA'>
        /// ボックスA.
        /// </param>
        /// <param name='boxB'>
        /// ボックスB.
        /// </param>
        /// <param name='v'>
        /// 単位ベクトル.
        /// </param>
        /// <returns>bool.</returns>
        private bool CheckObbLine( BoundingBox boxA, BoundingBox boxB, Vector v )
        {
            //========== 単位ベクトル
            v.Normalize ();
            //========== X位置
            float w = Mathf.Abs( boxB.position.x - boxA.position.x );
            //========== Y位置
            float h = Mathf.Abs( boxB.position.y - boxA.position.y );
            //========== 距離
            float d = Mathf.Sqrt (w * w + h * h);
            //========== 角度
            float angle = Mathf.Atan2( boxB.position.x - boxA.position.x, boxB.position.y - boxA.position.y );
            // The A-to-B center offset is rebuilt from its length d and an angle measured from the
            // y axis (Atan2 takes x first here): sin of that angle times d gives dx and cos gives
            // dy, so ap is (Bx - Ax, By - Ay). Coinciding centers give d 0 and ap (0,0). The
            // degree round trip changes the angle only by rounding. v was normalized in place, and
            // since GetVX and GetVY build a new Vector on each call, the boxes themselves are not
            // touched.
            angle = angle * 180 / Mathf.PI;
            //========== X位置
            float ax = Mathf.Sin( angle * Mathf.PI / 180 ) * d;
            //========== Y位置
            float ay = Mathf.Cos( angle * Mathf.PI / 180 ) * d;
            //========== A位置
            Vector ap = new Vector (ax, ay, 0);
            //========== 計算
            float L = Mathf.Abs( Vector.DotProduct(ap, v) );
            //========== X軸の半分の長さ＋Y軸の半分の長さ
            float LA = Mathf.Abs (Vector.DotProduct (boxA.GetVX (), v)) + Mathf.Abs (Vector.DotProduct (boxA.GetVY (), v));
            //========== X軸の半分の長さ＋Y軸の半分の長さ
            float LB = Mathf.Abs (Vector.DotProduct (boxB.GetVX (), v)) + Mathf.Abs (Vector.DotProduct (boxB.GetVY (), v));
            // L is the center offset projected on the axis, and LA and LB are each box's
            // projection radius, the sum of its projected half-width and half-height vectors. The
            // boxes overlap on this axis only if L is strictly less than LA + LB. E.g. two
            // unrotated 2 by 2 boxes with centers 3 apart in x: on axis (1,0) L = 3 and LA = LB =
            // 1, and 3 < 2 fails, so they are separated; 1.5 apart gives 1.5 < 2 and they overlap.
            // Boxes that only touch count as apart.
            if (L < LA + LB)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// RGBAからColorに変換.
        /// @param r.
        /// @param g.
        /// @param b.
        /// @param a.
        /// @retval Color.
        /// </summary>
        public static Color ToColor( int r, int g, int b, int a = 255 )
        {
            // Each channel is masked to its low 8 bits and scaled by 1/255 into 0..1; e.g. 255
            // gives 1.0, 128 about 0.502, and 256 masks to 0. Alpha defaults to 255, fully opaque.
            return new Color( (float)( (r & 0xFF) * 0.00392156862745 ),    //--- 1.0 / 255
                            (float)( (g & 0xFF) * 0.00392156862745 ),
                            (float)( (b & 0xFF) * 0.00392156862745 ),
                            (float)( (a & 0xFF ) * 0.00392156862745 ) );
        }
        
        /// <summary>
        /// 指定した行のテキストを取得する.
        /// @param textName テキスト名.
        /// @return 行のテキスト.
        /// </summary>
        public static string GetText( string textName, int lineNo, int resourceid = -1 )
        {
            // Looks the text up in the PrefabDatabase instance, passing resourceid through to both
            // ExistsText and GetTextInfo. lineNo is used as a direct index into textLines with no
            // range check here, so it must lie in 0..count - 1, where count is what GetTextLength
            // reports for the default resourceid.
            PrefabDatabase pdb = PrefabDatabase.GetInstance();
            PrefabDatabase.TextInfo textInfo = null;

            if( pdb.ExistsText( textName, resourceid ) )
            {
                textInfo = pdb.GetTextInfo( textName, resourceid );
                return textInfo.textLines[lineNo];
            }
            // A missing text gives null here, while GetTextLength gives 0 and GetTextToEnd gives
            // an empty string.
            return null;
        }

        /// <summary>
        /// テキストの行数を取得する.
        /// @param textName テキスト名.
        /// @return テキストの行数.
        /// </summary>
        public static int GetTextLength( string textName )
        {
            // Always queries resourceid -1, so its count matches GetText only when GetText uses
            // its default resourceid.
            PrefabDatabase pdb = PrefabDatabase.GetInstance();
            PrefabDatabase.TextInfo textInfo = null;

            if( pdb.ExistsText( textName, -1 ) )
            {
                textInfo = pdb.GetTextInfo( textName, -1 );
                return textInfo.textLines.Count;
            }
            return 0;
        }

        /// <summary>
        /// すべてのテキストを連結した文字列を取得する
        /// </summary>
        /// <param name='textName'>
        /// テキスト名
        /// </param>
        public static string GetTextToEnd( string textName )
        {
            string allTextString = string.Empty;

            PrefabDatabase pdb = PrefabDatabase.GetInstance();
            PrefabDatabase.TextInfo textInfo = null;

            if( pdb.ExistsText( textName, -1 ) )
            {
                textInfo = pdb.GetTextInfo( textName, -1 );
                foreach( string lineString in textInfo.textLines )
                {
                    // Lines are joined with no separator; e.g. lines "ab" and "cd" give "abcd". A
                    // missing text returns the empty starting value.
                    allTextString += lineString;
                }
                return allTextString;
            }

            return allTextString;
        }

        /// <summary>
        /// 文字列中の特定のchar型の文字をstring型に置き換える
        /// 用途：アポストロフィ（'）を空白文字に置換する
        /// </summary>
        /// <returns>
        /// 置換後の文字列
        /// </returns>
        /// <param name='text'>
        /// 置換対象の文字列
        /// </param>
        /// <param name='oldChar'>
        /// 置換される文字
        /// </param>
        /// <param name='newString'>
        /// 置換する文字列
        /// </param>
        public static string ReplaceString( string text, char oldChar, string newString )
        {
            // Each occurrence of oldChar is replaced by the whole newString, which may be longer,
            // shorter or empty. E.g. "it's" with the apostrophe and " " gives "it s", and with ""
            // it gives "its". Other characters are copied unchanged.
            StringBuilder sb = new StringBuilder();
            for( int i = 0; i < text.Length; i++ )
            {
                if( text[i] == oldChar )
                {
                    sb.Append( newString );
                }
                else
                {
                    sb.Append( text[i] );
                }
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// OSを取得する.
        /// @return OS.
        /// </summary>
        public static OperationSystem GetOperationSystem()
        {
            // The detected OS is cached in the static f_operationSystem. If no pattern matches, it
            // stays Unknown and SystemInfo.operatingSystem is checked again on every call.
            if( f_operationSystem == OperationSystem.Unknown )
            {
                // Substring checks run in this order and the first match wins. An iOS device is
                // recognised only by the word iPhone in the OS string.
                if( SystemInfo.operatingSystem.Contains( "Windows" ) )
                {
                    f_operationSystem = OperationSystem.Windows;
                }
                else if( SystemInfo.operatingSystem.Contains( "Mac" ) )
                {
                    f_operationSystem = OperationSystem.Mac;
                }
                else if( SystemInfo.operatingSystem.Contains( "Android" ) )
                {
                    f_operationSystem = OperationSystem.Android;
                }
                else if( SystemInfo.operatingSystem.Contains( "iPhone" ) )
                {
                    f_operationSystem = OperationSystem.iOS;
                }
            }
            return f_operationSystem;
        }
        
        /// <summary>
        /// デバイスの言語を取得する.
        /// @return デバイスの言語.
        /// </summary>
        public static SystemLanguage GetSystemLanguage()
        {
            return Application.systemLanguage;
        }
        
        /// <summary>
        /// デバイスの言語が日本語か.
        /// @param bool.
        /// </summary>
        public static bool IsSystemLanguageJapanese()
        {
            // Only an exact Japanese setting gives true; any other language, Unknown included,
            // gives false.
            return ( GetSystemLanguage() == SystemLanguage.Japanese );
        }
        
        /// <summary>
        /// インターネット接続があるか確認.
        /// @param bool.
        /// </summary>
        public static bool IsInternetConnecting()
        {
            // Reads only Application.internetReachability, which reports whether a network route
            // such as Wi-Fi or carrier data is available. It does not confirm that any server can
            // be reached.
            return ( Application.internetReachability != NetworkReachability.NotReachable );
        }
        
        /// <summary>
        /// カメラを取得する.
        /// @param name カメラ名.
        /// @return カメラ.
        /// </summary>
        public static Camera GetMainCamera()
        {
            // Looks up the main camera object by the name from ConstParams, so the result is null
            // when that object is absent.
            return GetCamera(FindGameObjectMainCamera);
        }

        /// <summary>
        /// 2D UI 用のカメラを取得する.
        /// @param name カメラ名.
        /// @return 2D UIカメラ.
        /// </summary>
        public static Camera Get2DUICamera()
        {
            return GetCamera(FindGameObjectCamera);
        }

        /// <summary>
        /// カメラを取得する.
        /// @param name カメラ名.
        /// @return カメラ.
        /// </summary>
        public static Camera GetCamera( string name )
        {
            // GameObject.Find searches only active objects by name, and uses one of them if
            // several share the name. Null is returned when no object is found, and GetComponent
            // also gives null when the object has no Camera.
            GameObject camera = GameObject.Find( name );
            if( camera != null )
            {
                return camera.GetComponent<Camera>();
            }
            return null;
        }

        /// <summary>
        /// カメラを追加する.
        /// @param カメラ名
        /// </summary>
        public static GameCamera AddCamera( string name )
        {
            // A null name is rejected before any GameObject is created.
            if( name == null )
            {
                return null;
            }

            GameObject gameObject = new GameObject( name );
            if( gameObject != null )
            {
                // The component is requested by type name and cast with as, so if it is not a
                // GameCamera, ci is null and the method returns null.
                GameCamera ci = gameObject.AddComponent( "GameCamera" ) as GameCamera;
                if( ci != null )
                {
                    /** nullになったカメラ情報を全て消す **/
                    f_cameras.RemoveAll(e => e == null);
                    // Entries whose components have been destroyed compare equal to null under
                    // Unity's overloaded ==, so they are purged before the new camera is recorded
                    // in f_cameras.
                    f_cameras.Add( ci );
                    return ci;
                }
            }
            return null;
        }

        /// <summary>
        /// カメラを消す
        /// </summary>
        public static void RemoveCameraByName( string name )
        {
            /** nullになったカメラ情報を全て消す **/
            f_cameras.RemoveAll(e => e == null);
            /** カメラ情報をネームで削除 **/
            foreach( var ci in f_cameras )
            {
                // Every registered camera whose GetName matches gets Exit, so duplicate names are
                // all handled. The entries stay in f_cameras until they compare equal to null and
                // a later purge removes them.
                if( ci.GetName() == name )
                {
                    ci.Exit();
                }
            }
        }

        /// <summary>
        /// 全てのカメラを消す
        /// </summary>
        public static void RemoveAllCamera()
        {
            /** nullになったカメラ情報を全て消す **/
            f_cameras.RemoveAll(e => e == null);
            /** カメラ情報を全て削除 **/
            foreach( var ci in f_cameras )
            {
                // Exit is called on each remaining camera before the list is emptied, so
                // afterwards the registry refers to none of them.
                ci.Exit();
            }
            f_cameras.Clear();
        }
        
        /// <summary>
        /// byte配列（ビックエンディアン）からint値に返還する.
        /// @param byte配列.
        /// @param index 取得開始位置.
        /// @param max 取得サイズ.
        /// @return int値.
        /// </summary>
        public static int GetByteToInt( byte[] data, int index, int max )
        {
            // The big-endian bytes are reversed on a little-endian host before BitConverter reads
            // them in host byte order; it needs max of at least 4.
            byte[] bytes = new byte[max];
            for( int i = 0; i < bytes.Length; i++ )
            {
                // Reads data[index] through data[index + max - 1]; a range running past the end of
                // the array throws IndexOutOfRangeException.
                bytes[i] = data[index+i];
            }
            if( BitConverter.IsLittleEndian ) Array.Reverse( bytes );
            // E.g. bytes 00 00 01 02 are reversed to 02 01 00 00 on a little-endian host and read
            // as 258. When max is larger than 4 on such a host, only the first four bytes after
            // reversal, that is the last four input bytes, are read.
            return BitConverter.ToInt32( bytes, 0 );
        }
        
        /// <summary>
        /// byte配列（ビックエンディアン）からstring値に返還する.
        /// @param byte配列.
        /// @param index 取得開始位置.
        /// @param max 取得サイズ.
        /// @return string値.
        /// </summary>
        public static string GetByteToString( byte[] data, int index, int max )
        {
            byte[] bytes = new byte[max];
            for( int i = 0; i < bytes.Length; i++ )
            {
                bytes[i] = data[index+i];
            }
            // The copied bytes are decoded as UTF-8, where byte order does not apply, and invalid
            // sequences become replacement characters.
            return System.Text.Encoding.UTF8.GetString( bytes );
        }
        
        /// <summary>
        /// byte配列（ビックエンディアン）からbyte値に返還する.
        /// @param byte配列.
        /// @param index 取得開始位置.
        /// @param max 取得サイズ.
        /// @return byte値.
        /// </summary>
        public static byte[] GetByteToByte( byte[] data, int index, int max )
        {
            byte[] bytes = new byte[max];
            for( int i = 0; i < bytes.Length; i++ )
            {
                bytes[i] = data[index+i];
            }
            // Returns a new array with a copy of the max bytes from index on, with no change of
            // byte order.
            return bytes;
        }
        
        #region UnixTime
        /// <summary>
        /// 指定した時刻からUnixTime 1970年1月1日から経過秒を取得する.
        /// </summary>
        /// <param name="ticks">指定時刻 指定しない場合は現在の時刻.</param>
        /// <returns>UnixTime</returns>
        public static int GetUnixTime( long ticks = -1 )
        {
            // The default -1 selects the current local time. Any ticks passed in must be
            // local-time ticks, because they are measured against the epoch expressed in local
            // time.
            if( ticks == -1 ) ticks = DateTime.Now.Ticks;
            // new DateTime(1970,1,1) has unspecified kind, which ToLocalTime treats as UTC, so
            // baseTime is the epoch instant in local clock time. The tick difference divided by
            // ticks per second is then seconds since the epoch, truncated and cast to int. E.g. in
            // a zone nine hours ahead baseTime reads 09:00 on the epoch day, and local 09:01:30
            // that day yields 90.
            DateTime baseTime = new DateTime(1970,1,1).ToLocalTime();
            return (int)( ( ticks - baseTime.Ticks ) / TimeSpan.TicksPerSecond );
        }
        
        /// <summary>
        /// UnixTimeから指定した時刻を取得する.
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns>指定時刻</returns>
        public static System.DateTime UnixTimeToDateTime( int unixTime )
        {
            // Inverse of GetUnixTime: the seconds are added to the epoch in local clock time, so
            // the result is a local DateTime.
            DateTime baseTime = new DateTime(1970,1,1).ToLocalTime();
            return baseTime.AddSeconds( unixTime );
        }
        
        /// <summary>
        /// ローカル時刻UnixTimeに変換する.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>変換後UnixTime</returns>
        public static long ToUnixTime( System.DateTime dateTime )
        {
            // Local and unspecified kinds are converted to UTC first and a Utc value is left as
            // is, so subtracting the UTC UnixEpoch gives epoch seconds; the long cast drops any
            // fraction.
            dateTime = dateTime.ToUniversalTime();
            return (long)dateTime.Subtract( UnixEpoch ).TotalSeconds;
        }
        
        /// <summary>
        /// 変換日時を取得する.
        /// UnixTime = 使用区間は、1970年以降
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns>変換日時</returns>
        public static System.DateTime FromUnixTime( long unixTime )
        {
            // The result has Utc kind, unlike UnixTimeToDateTime, which returns local time;
            // ToLocalTime converts it before comparing with local values.
            return UnixEpoch.AddSeconds( unixTime );
        }
        
        /// <summary>
        /// 現在時刻を文字列へ変換する.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string NowTimeToString( string format = "yyyy/MM/dd HH:mm:ss" )
        {
            // Uses local time and the current culture. In the default format "/" and ":" stand for
            // the culture's date and time separators, so the output can differ by device locale.
            return DateTime.Now.ToString( format );
        }

        /// <summary>
        /// 入力文字列を日時に変換する。
        /// 指定文字列は、 2010/10/10 12:00:00 等
        /// </summary>
        /// <param name="timeString"></param>
        /// <returns></returns>
        public static DateTime StringToTime( string timeString )
        {
            // DateTime.Parse follows the current culture and throws FormatException on text it
            // cannot read, so how "2010/10/10 12:00:00" is read depends on the device locale.
            return System.DateTime.Parse( timeString );
        }
        
        /// <summary>
        /// 日時二つを指定して、その差を取得する。
        /// </summary>
        /// <param name="dayTimeA"></param>
        /// <param name="dayTimeB"></param>
        /// <returns></returns>
        public static System.TimeSpan GetDiffDateTime( DateTime dayTimeA, DateTime dayTimeB )
        {
            // Positive when dayTimeA is later; e.g. 12:00 minus 11:30 gives 30 minutes. The
            // DateTime kinds are ignored, so both values need to be in the same time zone.
            return (dayTimeA - dayTimeB);
        }

        #endregion UnixTime

        #region calc

        //---------- calc

        /// <summary>
        /// sin算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float Sin( float value )
        {
            // Takes degrees; e.g. Sin(90) gives 1 and Cos(180) gives -1, within float rounding.
            return Mathf.Sin( value * Mathf.PI / 180 );
        }

        /// <summary>
        /// cos算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float Cos( float value )
        {
            return Mathf.Cos( value * Mathf.PI / 180 );
        }

        /// <summary>
        /// sqrt算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float Sqrt( float value )
        {
            return Mathf.Sqrt( value );
        }

        /// <summary>
        /// abs算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float Abs( float value )
        {
            return Mathf.Abs( value );
        }

        /// <summary>
        /// clamp算出
        /// </summary>
        /// <returns>int</returns>
        /// <param name="value">値</param>
        public static int Clamp( int value, int min, int max )
        {
            // max is applied first and min second, so when min is greater than max the result is
            // always min. Bounds are inclusive; e.g. Clamp(12, 0, 10) gives 10.
            if( value >= max ) value = max;
            if( value <= min ) value = min;
            return value;
        }
        /// <summary>
        /// clamp算出
        /// </summary>
        /// <returns>long</returns>
        /// <param name="value">値</param>
        public static long Clamp( long value, long min, long max )
        {
            if( value >= max ) value = max;
            if( value <= min ) value = min;
            return value;
        }
        /// <summary>
        /// clamp算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float Clamp( float value, float min, float max )
        {
            if( value >= max ) value = max;
            if( value <= min ) value = min;
            return value;
        }

        /// <summary>
        /// clampLoop算出
        /// </summary>
        /// <returns>int</returns>
        /// <param name="value">値</param>
        public static int ClampAndLoop( int param, int min, int max )
        {
            // Out-of-range values jump to the opposite bound instead of wrapping by the overshoot:
            // with range 0..9, -1 gives 9 and 12 gives 0, not 2. This suits stepping an index by
            // one.
            if( param < min )
            {
                param = max;
            }
            else if( param > max )
            {
                param = min;
            }
            return param;
        }
        /// <summary>
        /// clampLoop算出
        /// </summary>
        /// <returns>long</returns>
        /// <param name="value">値</param>
        public static long ClampAndLoop( long param, long min, long max )
        {
            if( param < min )
            {
                param = max;
            }
            else if( param > max )
            {
                param = min;
            }
            return param;
        }
        /// <summary>
        /// clampLoop算出
        /// </summary>
        /// <returns>float</returns>
        /// <param name="value">値</param>
        public static float ClampAndLoop( float param, float min, float max )
        {
            if( param < min )
            {
                param = max;
            }
            else if( param > max )
            {
                param = min;
            }
            return param;
        }

        /// <summary>
        /// 数値が何桁かを算出
        /// </summary>
        /// <returns>桁数</returns>
        /// <param name="value">値</param>
        public static int GetDigitNumber( int value )
        {
            // Counts decimal digits by dividing by 10 until the value reaches 0. The first pass
            // always divides, so 0 gives 1. E.g. 12345 becomes 1234, 123, 12, 1 and 0, and 5 is
            // returned; -42 is made positive and gives 2.
            if( value < 0 ) value *= -1;
            for( int i = 0; i < 999999999 ; i++ )
            {
                if ( i != 0 && value <= 0 )
                {
                    return i;
                }
                value /= 10;
            }
            return 0;
        }

        /// <summary>
        /// 数値が何桁かを算出
        /// </summary>
        /// <returns>桁数</returns>
        /// <param name="value">値</param>
        public static int GetDigitNumber( long value )
        {
            // The same count for long; e.g. 10000000000 gives 11.
            if( value < 0 ) value *= -1;
            for( int i = 0; i < 999999999 ; i++ )
            {
                if ( i != 0 && value <= 0 )
                {
                    return i;
                }
                value /= 10;
            }
            return 0;
        }
        
        #endregion calc

        /// <summary>
        /// フォグのレンダリング状態を取得する.
        /// </summary>
        /// <returns></returns>
        public static bool IsRenderFog()
        {
            // RenderSettings.fog is one per-scene switch shared by every camera; the three fog
            // methods read and set that same value.
            return RenderSettings.fog;
        }
        
        /// <summary>
        /// フォグレンダリングを有効にする.
        /// </summary>
        /// <returns></returns>
        public static void EnableRenderFog()
        {
            RenderSettings.fog = true;
        }
        
        /// <summary>
        /// フォグレンダリングを無効にする.
        /// </summary>
        /// <returns></returns>
        public static void DisableRenderFog()
        {
            RenderSettings.fog = false;
        }

        #region accelerometer

        /// <summary>
        /// ジャイロセンサーをサポートしているか.
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportsGyroSensor()
        {
            // Reports hardware support only; Input.gyro still has to be enabled, which
            // EnableGyroSensor does.
            return SystemInfo.supportsGyroscope;
        }
        
        /// <summary>
        /// ジャイロセンサーを有効にする.
        /// </summary>
        public static void EnableGyroSensor()
        {
            // Enabling or disabling resets the filtered acceleration to zero, so GetAcceleration
            // restarts its smoothing from rest.
            Input.gyro.enabled = true;
            f_acceleration 		= Vector3.zero;
        }

        /// <summary>
        /// ジャイロセンサーを無効にする.
        /// </summary>
        public static void DisableGyroSensor()
        {
            Input.gyro.enabled = false;
            f_acceleration 		= Vector3.zero;
        }
        
        /// <summary>
        /// 現在の傾きを取得する加速度.
        /// </summary>
        /// <param name="kFilteringFactor"></param>
        /// <returns></returns>
        public static Vector3 GetAcceleration( float kFilteringFactor = 0.1f )
        {
            Vector3 acceleration 		= Vector3.zero;
            // The raw axes are turned a quarter turn: device y becomes -x and device x becomes y,
            // the same mapping as the 90-degree rotation in GetUserAccelerationOnGyro.
            acceleration.x				= -Input.acceleration.y;
            acceleration.y				= Input.acceleration.x;
            acceleration.z				= Input.acceleration.z;
            // Low-pass filter: each call moves the stored value kFilteringFactor of the way toward
            // the new sample. With factor 0.1, a stored 0 and a steady sample of 1, it gives 0.1,
            // then 0.19, then 0.271. f_acceleration is static and shared by all callers, so each
            // extra call per frame advances the smoothing. A factor of 1 gives the raw value, and
            // 0 freezes it.
            f_acceleration.x			= acceleration.x * kFilteringFactor + f_acceleration.x * ( 1.0f - kFilteringFactor );
            f_acceleration.y			= acceleration.y * kFilteringFactor + f_acceleration.y * ( 1.0f - kFilteringFactor );
            f_acceleration.z			= acceleration.z * kFilteringFactor + f_acceleration.z * ( 1.0f - kFilteringFactor );
            return f_acceleration;
        }
        
        /// <summary>
        /// 3軸 加速度取得.
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetUserAccelerationOnGyro()
        {
            Vector3 accel				= Vector3.zero;
            // Rotates x and y by 90 degrees: cos 90 is almost 0 and sin 90 is 1, so x becomes
            // about -y and y about x, with a tiny cosine term left by float rounding. z is passed
            // through.
            accel.x						= Input.gyro.userAcceleration.x * Mathf.Cos( 90 * Mathf.Deg2Rad ) - Input.gyro.userAcceleration.y * Mathf.Sin( 90 * Mathf.Deg2Rad );
            accel.y						= Input.gyro.userAcceleration.x * Mathf.Sin( 90 * Mathf.Deg2Rad ) + Input.gyro.userAcceleration.y * Mathf.Cos( 90 * Mathf.Deg2Rad );
            accel.z						= Input.gyro.userAcceleration.z;
            return accel;
        }
        
        /// <summary>
        /// 各軸の周りの回転速度を表すベクトル.
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetRotationRateOnGyro()
        {
            Vector3 RotationRate		= Vector3.zero;
            // Uses the same 90-degree rotation as the acceleration, so rotation rates share the
            // turned axes.
            RotationRate.x				= Input.gyro.rotationRate.x * Mathf.Cos( 90 * Mathf.Deg2Rad ) - Input.gyro.rotationRate.y * Mathf.Sin( 90 * Mathf.Deg2Rad );
            RotationRate.y				= Input.gyro.rotationRate.x * Mathf.Sin( 90 * Mathf.Deg2Rad ) + Input.gyro.rotationRate.y * Mathf.Cos( 90 * Mathf.Deg2Rad );
            RotationRate.z				= Input.gyro.rotationRate.z;
            return RotationRate;
        }
        
        /// <summary>
        /// 重力.
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetGravityOnGyro()
        {
            Vector3 gravity				= Vector3.zero;
            // Unlike the other gyro readings, gravity is copied without the axis rotation.
            gravity.x					= Input.gyro.gravity.x;
            gravity.y					= Input.gyro.gravity.y;
            gravity.z					= Input.gyro.gravity.z;
            return gravity;
        }
        
        /// <summary>
        /// Quaternion デバイスの姿勢.
        /// </summary>
        /// <returns></returns>
        public static Quaternion GetAttitudeOnGyro()
        {
            // Raw attitude in the gyro's own frame, also without the rotation.
            return Input.gyro.attitude;
        }
        #endregion accelerometer
        
        /// <summary>
        /// 桁数サブメソッド
        /// </summary>
        /// <returns>桁数調整したもの</returns>
        /// <param name="str">元文字列</param>
        /// <param name="len">移動処理に進める桁数</param>
        /// <param name="addChar">入れ替え文字文字</param>
        public static string GetByteSubstring( string str, int len, string addChar )
        {
            // Reserves one width unit for the suffix, which fits a single-width addChar;
            // GetByteSubstringCharByteSub reserves the suffix's real width instead.
            return GetByteSubstringLength( str, len, addChar, 1 );
        }
        /// <summary>
        /// 桁数サブメソッド 特殊文字で字数が取られるのでかけないようにしたもの
        /// </summary>
        /// <returns>桁数調整したもの</returns>
        /// <param name="str">元文字列</param>
        /// <param name="len">移動処理に進める桁数</param>
        /// <param name="addChar">入れ替え文字文字</param>
        public static string GetByteSubstringCharByteSub( string str, int len, string addChar )
        {
            // E.g. a double-width suffix gets 2 from GetByteCount, so two units are kept free for
            // it.
            return GetByteSubstringLength( str, len, addChar, GetByteCount( addChar ) );
        }
        /// <summary>
        /// 桁数サブメソッド
        /// </summary>
        /// <returns>桁数調整したもの</returns>
        /// <param name="str">元文字列</param>
        /// <param name="len">移動処理に進める桁数</param>
        /// <param name="addChar">入れ替え文字文字</param>
        public static string GetByteSubstringLength( string str, int len, string addChar, int subCount = 1 )
        {
            // Cuts str so that, with addChar appended, it fits len width units as measured by
            // GetByteCount. A string that already fits is returned unchanged, without the suffix.
            // Otherwise calcLen drops by subCount, characters are taken from the front while the
            // running width stays within calcLen, and addChar is appended. E.g. "abcdef", len 4,
            // subCount 1: the width 6 is over 4, calcLen becomes 3, and the result is "abc" plus
            // addChar.
            string resultString = string.Empty;
            string tempString = string.Empty;

            int count = 0;
            int calcLen = len;
            if( calcLen < 0 ) calcLen = 0;
            // Only strings wider than the limit are cut, and calcLen differing from len afterwards
            // is what triggers the suffix below.
            if( GetByteCount( str ) > calcLen )
            {
                calcLen -= subCount;
            }
            for( int i = 0; i < str.Length; i++ )
            {
                if( i >= count )
                {
                    string nextString = str.Substring( i, 1 );
                    // A limit of 0 with nothing reserved for the suffix means no limit, and the whole
                    // string is kept.
                    if( GetByteCount( tempString + resultString + nextString ) <= calcLen || ( calcLen == 0 && subCount == 0 ) )
                    {
                        resultString += nextString;
                    }
                    else
                    {
                        // Stops at the first character that would pass the limit, so a
                        // double-width character at the edge is left out whole and later narrower
                        // characters are not used to fill the gap.
                        break;
                    }
                }
            }
            /** “に変更させる場合 **/
            if( calcLen != len )
            {
                // Appended only when calcLen differs from len, which for a non-negative len means
                // the text was cut with a subCount other than 0.
                resultString += addChar;
            }
            return resultString;
        }

        /// <summary>
        /// 特殊文字以外の文字制限桁数文字列取得
        /// </summary>
        /// <returns>特殊文字以外の文字制限桁数文字列</returns>
        /// <param name="str">元文字列</param>
        /// <param name="len">移動処理に進める桁数</param>
        /// <param name="addChar">入れ替え文字文字</param>
        public static string GetStringByteEnter( string str, int len = 22, string addChar = "\n" )
        {
            // Breaks str once: characters are kept while the running width stays within the limit,
            // and the first one over it is written after addChar, whose own width also counts.
            // E.g. "abcdefghij" with len 4: the width 10 is over 4, so calcLen becomes 5, "abcde"
            // is kept and 'f' is written as "\nf"; "ghij" then fits because the measured width
            // minus 20 stays under 5, giving "abcde\nfghij".
            string resultString = string.Empty;
            string tempString = string.Empty;
            int calcLen = len;
            if( calcLen < 0 ) calcLen = 0;
            if( GetByteCount( str ) > calcLen )
            {
                // A string wider than the limit gets one extra unit, so the first line holds len +
                // 1 units; a string that already fits passes through unchanged.
                calcLen++;
            }
            int enterCount = 0;
            for( int i = 0; i < str.Length; i++ )
            {
                string nextString = str.Substring( i, 1 );
                int calcByte = GetByteCount(tempString + resultString + nextString);
                if( enterCount > 0 )
                {
                    // After the break 20 units are subtracted, so the whole result, first line and
                    // addChar included, may reach calcLen + 20.
                    calcByte -= 20 * enterCount;
                }
                if( calcByte <= calcLen )
                {
                    resultString += nextString;
                }
                else if( enterCount == 0 )
                {
                    // Only the first overflow inserts addChar; later characters that do not fit
                    // match neither branch and are skipped, so no second break is made.
                    resultString += addChar + nextString;
                    enterCount += 1;
                }
            }
            return resultString;
        }
        /// <summary>
        /// 文字のバイト数を取得
        /// </summary>
        /// <returns>文字のバイト数</returns>
        /// <param name="str">元文字列</param>
        public static int GetByteCount( string str )
        {
            // Counts display width per UTF-16 code unit, not encoded bytes: codes up to 0x7E and
            // half-width katakana 0xFF61..0xFF9F count 1, and everything else, DEL (0x7F)
            // included, counts 2. E.g. "abあ" gives 1 + 1 + 2 = 4. A character outside the Basic
            // Multilingual Plane is two surrogate code units and so counts 4.
            int count = 0;
            for( int i = 0; i < str.Length; i++ )
            {
                string nextString = str.Substring( i, 1 );
                int charCode = nextString[0];
                if( charCode <= 0x7E )
                {
                    count++;
                    continue;
                }
                else if( charCode >= 0xFF61 && charCode <= 0xFF9F )
                {
                    count++;
                    continue;
                }
                else if( charCode >= 0x10000 )
                {
                    count += 2;
                    continue;
                }
                count += 2;
            }
            return count;
        }
        /// <summary>
        /// 右から書く文字（アラビア文字・ヘブライ文字・シリア文字）かを判定する
        /// </summary>
        /// <returns>右から書く文字なら<c>true</c>、それ以外は<c>false</c>.</returns>
        /// <param name="ch">文字.</param>
        private static bool IsRightWrite( char ch )
        {
            // Checks one UTF-16 code unit against the Unicode blocks for Arabic and its
            // presentation forms, then Hebrew and its presentation forms, then Syriac; a surrogate
            // code unit matches none of them.
            int code = ch;
            if( 0x0600 <= code && code <= 0x06FF ||
                0x0750 <= code && code <= 0x077F ||
                0xFB50 <= code && code <= 0xFDFF ||
                0xFE70 <= code && code <= 0xFEFF )
            {
                return true;
            }
            else if( 0x0590 <= code && code <= 0x05FF ||
                0xFB1D <= code && code <= 0xFB40 )
            {
                return true;
            }
            else if( 0x0700 <= code && code <= 0x074F )
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// URLを開く.
        /// </summary>
        /// <returns>URLを開く.</returns>
        public static void BrowseURL( string url )
        {
            // Application.OpenURL hands the string to the platform to open.
            Application.OpenURL( url );
        }
        
        /// <summary>
        /// Baseの親を設定しつつパラメータを保持する.
        /// </summary>
        public static void SetBaseParent( Base child, GameObject parent )
        {
            // Local position and scale are saved before Base.SetParent and written back after it,
            // so the child keeps the same local values under the new parent whatever SetParent
            // changed; local rotation is not saved or restored.
            Vector3 pos	= child.transform.localPosition;
            Vector3 scl = child.transform.localScale;
            child.SetParent( parent );
            child.transform.localPosition	= pos;
            child.transform.localScale		= scl;
        }
        
        /// <summary>
        /// リストをシャッフルする.
        /// </summary>
        /// <returns></returns>
        /// <param name="list">リスト.</param>
        public static List<string> Shuffle( List<string> list )
        {
            // Fisher–Yates shuffle in place: from the last index down, each slot swaps with a
            // random index from 0 up to itself, so every order is equally likely. The same list
            // object is returned, so anyone holding it sees the new order. E.g. with 3 items, slot
            // 2 swaps with one of 0..2, then slot 1 with one of 0..1.
            System.Random rng = new System.Random();
            int n = list.Count;
            while( n > 1 )
            {
                n--;
                int k = rng.Next( n + 1 );
                string value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
            return list;
        }
        /// <summary>
        /// リストをシャッフルする.
        /// </summary>
        /// <returns></returns>
        /// <param name="list">リスト.</param>
        public static List<int> Shuffle( List<int> list )
        {
            // The same in-place algorithm for int lists, with a new System.Random created on each
            // call.
            System.Random rng = new System.Random();
            int n = list.Count;
            while( n > 1 )
            {
                n--;
                int k = rng.Next( n + 1 );
                int value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
            return list;
        }

        #endregion method
        
        #region member
        /// <summary>
        /// フィルタ済みの加速度.
        /// </summary>
        private static Vector3 f_acceleration = Vector3.zero;

        /// <summary>
        /// 追加したカメラ.
        /// </summary>
        private static List<GameCamera> f_cameras = new List<GameCamera>();

        /// <summary>
        /// OS.
        /// </summary>
        private static OperationSystem f_operationSystem = OperationSystem.Unknown;

        /// <summary>
        /// UnixTimeの起点 (UTC 1970年1月1日).
        /// </summary>
        public static readonly DateTime UnixEpoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

        /// <summary>
        /// カメラ情報.
        /// </summary>
        protected class CameraInfo
        {
            /// <summary>
            /// カメラ.
            /// </summary>
            public Camera camera;
            
            /// <summary>
            /// カメラ名.
            /// </summary>
            public string name = string.Empty;
        }
        #endregion member
    }
}
