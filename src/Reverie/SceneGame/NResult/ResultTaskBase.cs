/*
 * Shared base for result tasks holding score, rally count and racket type, and owning at most one
 * SNS button child task. A subclass calls InitCreateSpriteMenSNS with a parent object, then polls
 * isSNSDialogClosed. Once that reports closed, the racket type chosen there is copied into
 * GetedRacketType.
 */
using AlviZa;
using UnityEngine;
namespace Reverie.SceneGame.NResult
{
	public class ResultTaskBase:Task
	{
		public enum ExitCode {
			Title,
			Game,
		}

		protected ResultTaskSNSButton fsnsbutton;
		
		protected int f_GetedRacketType;
		public int GetedRacketType
		{
			get{ return f_GetedRacketType; }
		}


		public int RarryCount
		{
			set{ f_rarryCount = value; }
		}
		protected int f_rarryCount;

		protected long fscore;
		public long Score
		{
			set{ fscore = value; }
		}

		protected void InitCreateSpriteMenSNS(GameObject parent)
		{
			// Creates the button only once; Score and RarryCount must be set before this call,
			// since they are copied at creation.
			if (fsnsbutton == null) {
				fsnsbutton = AddTask(typeof(ResultTaskSNSButton), "resultSnsButton", true) as ResultTaskSNSButton;
				fsnsbutton.SetPositionParent(parent);
				fsnsbutton.RarryCount = f_rarryCount;
				// The long score is cast to int, so values above int.MaxValue wrap.
				fsnsbutton.Score = (int)fscore;
			}
		}

		protected bool isSNSDialogClosed()
		{
			if(fsnsbutton != null){
				bool isClose = fsnsbutton.isDialogClosed();
				if(isClose){
					f_GetedRacketType = fsnsbutton.GetedRacketType;
				}
				return isClose;
			}
			// Reports false until the SNS button exists.
			return false;
		}
	}
}
