/*
 * A short pass-through task that moves from init to opening to closed on the first frame of each
 * phase and then exits. A parent polling IsExited therefore resumes after a few updates.
 * callback_interstitial also jumps straight to the closed phase.
 */
using AlviZa;
using UnityEngine;

namespace Reverie.SceneGame.NResult
{
	public class ResultInterstitialTask : Task
	{
		
		const int PHASE_INIT = 0;
		const int PHASE_OPENING = 1;
		const int PHASE_CLOSED = 2;
		
		public override void OnAwake() {
			base.OnAwake();
		}

		public override void OnStart() {
			base.OnStart();
		}
		public override void OnDestroy() {
			base.OnDestroy();
		}
		public override void OnUpdate() {
			base.OnUpdate ();
			
			// フェイズごとに処理するロジック
			switch (GetPhase()) {
				// 初期処理
			case PHASE_INIT:
				_Init();
				break;
			case PHASE_OPENING:
				_Opening();
				break;
			case PHASE_CLOSED:
				_Closed();
				break;
			}
		}
		
		void _Init()
		{
			dlog("_Init start");

			// Each step relies on phaseTime being 0 on the first update after SetPhase.
			if (phaseTime == 0) {
				SetPhase(PHASE_OPENING);
				dlog("_Init to PHASE_FADE_IN ");
			}
		}

		void _Opening()
		{
			if(phaseTime == 0){
				SetPhase(PHASE_CLOSED);
			}
		}

		void _Closed()
		{
			dlog("_Closed s");
			// Exit is called on every update spent in PHASE_CLOSED.
			Exit (GetExitCode());
			dlog("_Closed e");
		}

		public override void OnSuspend()
		{
			base.OnSuspend ();
		}
		public override void OnResume()
		{
			base.OnResume ();
		}

		void callback_interstitial(int index, bool showed){
			if(showed){
			}
			dlog("callback_interstitial "+index+" "+showed);
			// Moves to closed whether or not showed is true.
			SetPhase(PHASE_CLOSED);
		}

		void OnGUI()
		{
		}
		
		static void dlog(string msg)
		{
		}

	}
	
}
