/*
 * Turns Unity touch input into a status and a camera-space position for each of up to
 * SystemWork.TOUCH_MAX touch slots, once per frame. OnUpdate resets every status to None, then
 * refills the slots from Input in touch order, so statuses reflect only the current frame.
 * OnResume marks unfinished touches Canceled, and GetTouchCount and GetTouchPosition read the
 * stored state.
 */
using UnityEngine;


namespace AlviZa
{
	public class TouchPointer : Sprite
	{
	
		//	フィールド
		private Vector3[] f_touchPositions = new Vector3[SystemWork.TOUCH_MAX];			//	タッチする場所の格納
		private Vector2[] f_localTouchPositions = new Vector2[SystemWork.TOUCH_MAX];	//	ローカルタッチ場所の格納


		//	Unity関数
	
	
		///	初回関数
		public override void OnAwake()
		{
			base.OnAwake();
			SetPauseGroup(Base.PauseGroup.System);

			//	タッチポインタの初期化
			for (int i = 0; i < SystemWork.TOUCH_MAX; i++)
			{
				f_touchPositions[i] = new Vector3(0.0f, 0.0f, 0.0f);
				f_localTouchPositions[i] = new Vector2(0.0f, 0.0f);
			}
		}
	
	
		///	呼び出し関数
		public override void OnStart()
		{
			base.OnStart();
		}
	
	
		/// 毎フレーム呼び出される関数
		public override void OnUpdate()
		{
			base.OnUpdate();

			//	内部タッチ情報処理
			Camera cam = Utility.Get2DUICamera();
			if (cam != null)
			{
				// The two factors multiply to 2 * orthographicSize / Screen.height, so the camera
				// rect height cancels out. Example: orthographicSize 1 on a 640-pixel-high screen
				// gives 1/320 per pixel, and a touch at y = 640 maps to (640 - 320) / 320 = 1.
				float cameraPitch = cam.orthographicSize / (cam.rect.height / 2);
				float sizeRate = cam.rect.height / Screen.height;
	
				//	タッチ情報を一旦なしの状態に戻す
				for (int i = 0; i < SystemWork.TOUCH_MAX; i++)
				{
					f_touchStatus[i] = TouchStatus.None;
				}
	
				//	取得できるタイミングが来たら情報を取得する
				if (Input.touchCount > 0)
				{
					// Touches beyond TOUCH_MAX are ignored, so slot i holds the i-th touch Unity
					// reports this frame.
					int max = Utility.Clamp(Input.touchCount, 0, SystemWork.TOUCH_MAX);
					for (int i = 0; i < max; i++)
					{
						Touch touch = Input.GetTouch(i);
	
						//	状態フラグの格納
						switch (touch.phase)
						{
						case TouchPhase.Began:			//	指を置いた
							f_touchStatus[i] = TouchStatus.Began;
							break;
	
						case TouchPhase.Moved:			//	指が移動した
							f_touchStatus[i] = TouchStatus.Moved;
							break;
	
						case TouchPhase.Stationary:		//	指が移動していない
							f_touchStatus[i] = TouchStatus.Stationary;
							break;
	
						case TouchPhase.Ended:			//	指を離した
							f_touchStatus[i] = TouchStatus.Ended;
							break;
	
						case TouchPhase.Canceled:		//	システムによりタッチがキャンセルされた
							f_touchStatus[i] = TouchStatus.Canceled;
							break;
						}
	
						//	生の情報を取得（スクリーン座標）
						Vector2 point = touch.position;
	
						//	スクリーン座標からカメラの番地に変換
						point.x = (point.x - Screen.width / 2) * cameraPitch * sizeRate;
						point.y = (point.y - Screen.height / 2) * cameraPitch * sizeRate;
	
						//	タッチポインタで判定できる座標に格納
						f_touchPositions[i].Set(point.x, point.y, 0.0f);
	
						//	デバイスのタッチ座標をローカルタッチに渡す
						f_localTouchPositions[i] = touch.position;
						UpdateTouchingObject(f_localTouchPositions[i]);
					}
				}
			}
		}


		///	呼び出し停止関数
		public override void OnSuspend()
		{
			base.OnSuspend();
		}
	
	
		///	監視再開関数
		public override void OnResume()
		{
			base.OnResume();
	
			//	監視再開直後のタッチ情報誤反応防止処理
			for (int i = 0; i < SystemWork.TOUCH_MAX; i++)
			{
				//	取っている情報が中途半端だったら、キャンセルフラグを立てる
				if (
					f_touchStatus[i] != TouchStatus.None &&
					f_touchStatus[i] != TouchStatus.Ended)
				{
					f_touchStatus[i] = TouchStatus.Canceled;
				}
			}
		}


		///	タッチ位置を返す関数
		public Vector3 GetTouchPosition(int no = 0)
		{
			// no must be from 0 to TOUCH_MAX - 1. The stored position is returned even for slots
			// with no active touch.
			return f_touchPositions[no];
		}


		///	タッチ点の数を返す関数
		public int GetTouchCount()
		{
			int count = 0;
			for (int i = 0; i < SystemWork.TOUCH_MAX; i++)
			{
				// Canceled slots count as touching; only None and Ended are left out.
				if (
					f_touchStatus[i] != TouchStatus.None &&
					f_touchStatus[i] != TouchStatus.Ended)
				{
					count++;
				}
			}
			return count;
		}


		///	タッチしているオブジェクトの更新
		public void UpdateTouchingObject(Vector2 touchPoint)
		{
	
		}


		///	ログ用
		void _DLog(string msg)
		{
		}
	}
}
