/*
 * Tracks whether position, rotation, scale, color and alpha tweens are still running, using one
 * flag per channel. A Start method clears a flag, the matching OnFinish callback or Cancel method
 * sets it, and IsFinished reads it. No timing is kept here, so a flag stays false until one of
 * those calls arrives.
 */
using UnityEngine;

namespace AlviZa{
	public class UITweenListener : Task  {

		//tween
		bool f_finishedTweenPosition 	= true;
		bool f_finishedTweenRotation 	= true;
		bool f_finishedTweenScale 		= true;
		bool f_finishedTweenColor 		= true;
		bool f_finishedTweenAlpha 		= true;

		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}

		/// <summary>
		/// Sets the same value as CancelTweenPosition, so callers cannot tell completion from
		/// cancellation.
		/// </summary>
		public void OnFinishTweenPosition()
		{
			f_finishedTweenPosition = true;
		}

		public void OnFinishTweenRotation()
		{
			f_finishedTweenRotation = true;
		}

		public void OnFinishTweenScale()
		{
			f_finishedTweenScale = true;
		}

		public void OnFinishTweenColor()
		{
			f_finishedTweenColor = true;
		}

		public void OnFinishTweenAlpha()
		{
			f_finishedTweenAlpha = true;
		}
										//position------------
		public void StartTweenPosition()
		{
			// Until OnFinishTweenPosition or CancelTweenPosition runs, IsFinishedTweenPosition
			// returns false.
			f_finishedTweenPosition = false;
		}
		public void CancelTweenPosition()
		{
			f_finishedTweenPosition = true;
		}
		public bool IsFinishedTweenPosition()
		{
			return f_finishedTweenPosition;
		}

		//rotation------------
		public void StartTweenRotation()
		{
			f_finishedTweenRotation = false;
		}
		public void CancelTweenRotation()
		{
			f_finishedTweenRotation = true;
		}
		public bool IsFinishedTweenRotation()
		{
			return f_finishedTweenRotation;
		}

		//scale------------
		public void StartTweenScale()
		{
			f_finishedTweenScale = false;
		}
		public void CancelTweenScale()
		{
			f_finishedTweenScale = true;
		}
		public bool IsFinishedTweenScale()
		{
			return f_finishedTweenScale;
		}

		//color------------
		public void StartTweenColor()
		{
			f_finishedTweenColor = false;
		}
		public void CancelTweenColor()
		{
			f_finishedTweenColor = true;
		}
		public bool IsFinishedTweenColor()
		{
			return f_finishedTweenColor;
		}

		//alpha------------
		public void StartTweenAlpha()
		{
			f_finishedTweenAlpha = false;
		}
		public void CancelTweenAlpha()
		{
			f_finishedTweenAlpha = true;
		}
		/// <summary>
		/// Returns true before any StartTweenAlpha call, since every flag starts true.
		/// </summary>
		public bool IsFinishedTweenAlpha()
		{
			return f_finishedTweenAlpha;
		}

	};
}
