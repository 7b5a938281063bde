/*
 * Holds one child image instantiated from PrefabDatabase and changes the position, scale or alpha
 * of any Transform over a count of frames. StartMove queues a Move, replacing any move with the
 * same target and kind. OnUpdate then advances every queued Move by one frame, writes the
 * interpolated value through Apply and drops the moves that have finished. Because this work runs
 * in OnUpdate, a paused Base or a cleared f_updated freezes all moves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlviZa
{
	/// <summary>
	/// 画像を表示するスプライト。画像はPrefabDatabaseから取り出して子に置く。
	/// 位置・拡大率・透明度はフレーム数で補間できる(MoveInfo)。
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

		///	画面上の配置基準
		public enum ScreenAlignment
		{
			MIDDLE_LEFT,
			Bottom,
		}

		///	画像の中心点
		public enum CenterPoint
		{
			Center,
		}

		///	補間する値
		protected enum MoveTarget
		{
			Position,
			Scale,
			Alpha,
		}

		///	補間中の変化
		protected class Move
		{
			public Transform target;
			public MoveTarget kind;
			public MoveInfo info;
		}

		//	フィールド
		protected TouchStatus[]	f_touchStatus = new TouchStatus[SystemWork.TOUCH_MAX];	//タッチの状態
		private GameObject		f_image;				//画像
		private Color			f_color = Color.white;	//色
		private bool			f_visible = true;		//表示するか
		private ScreenAlignment	f_screenAlignment;		//配置基準
		private List<Move>		f_moves = new List<Move>();	//補間中の変化


		///	補間を進める
		public override void OnUpdate()
		{
			base.OnUpdate();
			// The loop runs over a copy because finished moves are removed from f_moves inside it.
			foreach (Move move in f_moves.ToArray())
			{
				MoveInfo mi = move.info;
				float progress = 1f;
				float offset = 1f;
				int target = mi.targetTime;
				// elapsedTime is incremented before it is used, so the first frame already gets
				// progress 1/target and the last frame reaches exactly target.
				int elapsed = ++mi.elapsedTime;
				switch (mi.interpolationMode)
				{
					case InterpolationMode.Linear:
						progress = 1f / target * elapsed;
						break;
					case InterpolationMode.Add:
						// Add divides the sum of 1..elapsed by the sum of 1..target, so the steps
						// grow each frame. For target 4, progress runs 1/10, 3/10, 6/10, 1.
						progress = ((elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
						break;
					case InterpolationMode.Sub:
						// Sub mirrors Add as (2t−e+1)e/2 over (t+1)t/2, so the steps shrink each
						// frame. For target 4, progress runs 4/10, 7/10, 9/10, 1.
						progress = ((target * 2f - elapsed + offset) * elapsed * 0.5f) / ((target + offset) * target * 0.5f);
						break;
				}
				// A destroyed target also ends the move, since Unity's == null is true for
				// destroyed objects, and Apply then skips it. Progress is forced to 1 so the final
				// frame lands exactly on ev.
				if (elapsed >= target || move.target == null)
				{
					mi.processing = false;
					f_moves.Remove(move);
					progress = 1f;
				}
				Apply(move.target, move.kind, Vector3.Lerp(mi.sv, mi.ev, progress));
			}
		}


		///	値の変化を始める：0フレームなら即時
		protected void StartMove(Transform target, MoveTarget kind, Vector3 sv, Vector3 ev, int time, InterpolationMode mode)
		{
			// Starting a change cancels the queued change of the same target and kind, so the
			// newest request always wins. Changes of other kinds keep running.
			f_moves.RemoveAll(e => e.target == target && e.kind == kind);
			// A time of zero or less writes ev at once and queues nothing, so IsMoving reports
			// false right away.
			if (time <= 0)
			{
				Apply(target, kind, ev);
				return;
			}
			MoveInfo mi = new MoveInfo();
			mi.processing = true;
			mi.targetTime = time;
			mi.interpolationMode = mode;
			mi.sv = sv;
			mi.ev = ev;
			f_moves.Add(new Move { target = target, kind = kind, info = mi });
		}

		///	変化中か：targetがnullなら全体
		protected bool IsMoving(Transform target, MoveTarget kind)
		{
			return f_moves.Exists(e => e.kind == kind && (target == null || e.target == target));
		}

		///	値の反映：透明度は配下のウィジェットへ
		protected void Apply(Transform target, MoveTarget kind, Vector3 value)
		{
			if (target == null) return;
			switch (kind)
			{
				case MoveTarget.Position:
					target.localPosition = value;
					break;
				case MoveTarget.Scale:
					target.localScale = value;
					break;
				case MoveTarget.Alpha:
					// value.x holds alpha on a 0–255 scale and becomes 0–1 widget alpha, so 255
					// gives 1. Every widget under the target, inactive ones included, gets the
					// same alpha.
					foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
					{
						Color color = widget.color;
						color.a = value.x / 255f;
						widget.color = color;
					}
					break;
			}
		}


		///	画像の設定
		public void SetImage(string imageName)
		{
			SetImage(imageName, CenterPoint.Center, true, -1);
		}

		///	画像の設定：リソースID指定
		public void SetImage(string imageName, CenterPoint centerPoint, bool pooluse, int resourceid)
		{
			if (f_image != null)
			{
				Destroy(f_image);
			}
			// The prefab is loaded from SpritePrefabs/image/ only when the database lacks it, so
			// later calls with the same name and resource id reuse it.
			if (!pdb.ExistsImage(imageName, resourceid))
			{
				pdb.LoadImage(imageName, "SpritePrefabs/image/", resourceid);
			}
			f_image = Instantiate(pdb.GetImage(imageName, resourceid)) as GameObject;
			f_image.name = imageName;
			f_image.transform.parent = transform;
			// The new image takes the stored visibility, so a SetVisible call made before SetImage
			// still applies.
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

		///	画面上の配置基準の設定
		public void SetScreenAlignment(ScreenAlignment screenAlignment)
		{
			f_screenAlignment = screenAlignment;
		}

		///	位置の設定
		public void SetPosition(float x, float y, float z)
		{
			// Time 0 cancels any running position move of this sprite and sets the position
			// immediately.
			StartMove(transform, MoveTarget.Position, transform.localPosition, new Vector3(x, y, z), 0, InterpolationMode.Linear);
		}

		///	位置の移動：timeフレームで
		public void MovePosition(float x, float y, float z, int time, InterpolationMode interpolationMode)
		{
			StartMove(transform, MoveTarget.Position, transform.localPosition, new Vector3(x, y, z), time, interpolationMode);
		}

		///	拡大率の設定
		public void SetScale(float x, float y, float z)
		{
			StartMove(transform, MoveTarget.Scale, transform.localScale, new Vector3(x, y, z), 0, InterpolationMode.Linear);
		}

		///	終了処理
		public void Exit()
		{
			Destroy(gameObject);
		}
	}
}
