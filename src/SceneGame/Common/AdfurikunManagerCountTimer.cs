/*
 * Gates time-based interstitial ads behind per-slot counters and timers, and forwards banner show
 * and hide requests to the manager set in adfmgr. Awake registers the instance that GetInstance
 * returns and builds four CountTimer slots, each pairing a TimerCounter with its own TimerCorutine
 * component on this GameObject. A non-back-button request counts its slot up and shows the ad only
 * when the count check passes and the timer flag is set, while the back button skips this gate.
 * setCallback_Inter routes the manager's completion callback through callback_inter, which resets
 * a slot after a shown ad before forwarding the result.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmevio.AdfurikunLib;
using AlviZa;

namespace SceneGame.Common
{
    public class AdfurikunManagerCountTimer : MonoBehaviour
    {
        	
		/// <summary>
		/// One gating slot: the ad is allowed once its counter check passes and its coroutine's
		/// flag is true.
		/// </summary>
		private class CountTimer
		{
			public TimerCorutine fTimerCorutineResult;
			public TimerCounter fTimerCounter;
			public int index;
			private MyAdfurikunBannerManager.callback_interstitial fcbinter;

			public CountTimer(int index, GameObject _gameobject)
			{
				fTimerCounter = new TimerCounter(5);
				if(fTimerCorutineResult == null){
					// Each slot adds a separate TimerCorutine, so the shared GameObject ends up
					// carrying one component per slot.
					fTimerCorutineResult = _gameobject.AddComponent<TimerCorutine>();
				}
				this.index = index;
			}

			public void SetTimeCountMax(int count){
				fTimerCounter.SetTimeCountMax(count);
			}
			
			/// <summary>
			/// WAITSECONDS is assigned before the coroutine starts; nothing happens when no
			/// component is attached.
			/// </summary>
			public void SetTimerMax(float timemax){
				if(fTimerCorutineResult != null)	{
					fTimerCorutineResult.WAITSECONDS = timemax;
					fTimerCorutineResult.StartTimerCoroutine();
				}
			}
			
			/// <summary>
			/// Clears the flag and resets the counter, so both conditions must be met again before
			/// the next ad.
			/// </summary>
			public void CallBackResultFlagReset()
			{
				dlog("CallBackResultFlagReset s");
				fTimerCorutineResult.flag = false;
				fTimerCounter.reset();
			}

			/// <summary>
			/// Counts up before checking, so every call counts, even one that ends up refused;
			/// returns true only if the count check and the flag both pass.
			/// </summary>
			public bool isOpenInterstitialFlag()
			{
				bool ret = false;

				dlog("fTimerCounter.CountUp call "+fTimerCounter.count+"/"+fTimerCounter.targetcount);
				fTimerCounter.CountUp();
				dlog("fTimerCounter.CountUp ret "+fTimerCounter.count+"/"+fTimerCounter.targetcount);
				if(CheckCount()){
					if(CheckResultFlag()){
						dlog("CheckResultFlag ok");
						ret = true;
					}
					else{
						dlog("CheckResultFlag no");
					}
				}
				else{
					dlog("CheckCount no "+ fTimerCounter.count + " / "+ fTimerCounter.targetcount);
				}
				
				return ret;
			}

			public bool CheckResultFlag()
			{
				return fTimerCorutineResult != null && fTimerCorutineResult.flag;
			}

			public bool CheckCount()
			{
				return fTimerCounter.CheckCount();
			}

			public void setCallback_Inter(MyAdfurikunBannerManager.callback_interstitial cbinter){
				fcbinter = cbinter;
			}

			public void onCallback_Inter(int index, bool showed){
				if (fcbinter != null) {
					fcbinter(index, showed);
				}
			}

			public void SetTimeCount(int count)
			{
				if(fTimerCounter != null){
					fTimerCounter.SetCount(count);
				}
			}
			
			public void SetTimerFlag(bool timeflag)
			{
				if(fTimerCorutineResult != null){
					fTimerCorutineResult.flag = timeflag;
				}
			}
			
			private void dlog(string str){
			}

		}

        /// <summary>
        /// Number of slots: interstitial IDs other than back_button are cast straight to list
        /// indices, so they must fall within 0 to 3.
        /// </summary>
        private const int maxcounter = 4;
		
		/// <summary>
		/// Overwritten by each Awake, so the most recently awakened instance is the one returned.
		/// </summary>
		static private AdfurikunManagerCountTimer f_instance = null;
		public MyAdfurikunManager adfmgr;
		private MyAdfurikunBannerManager.callback_interstitial fcbinter;
		private List<CountTimer> fCountTimerList;

		public enum BannerID
		{
			reward_footer = 0,
			reward_header,
			result_footer,
			result_header,
			play_header,
			title_footer,
			title_header,
			collection_footer,
			collection_header,
			Max,
		}
		
		static public AdfurikunManagerCountTimer GetInstance()
		{
			return f_instance;
		}
	
		protected void Awake(){
			
			f_instance = this;

			fCountTimerList = new List<CountTimer>();

			for (int i = 0; i < maxcounter; i++) {
				CountTimer fct = new CountTimer(i, this.gameObject);
			
				fCountTimerList.Add(fct);
			}
			
		}
		
		protected void Start(){
		}

		public void SetTimeCountMax(int index, int count){
			fCountTimerList[index].SetTimeCountMax(count);
		}
		
		public void SetTimerMax(int index, float timemax){
			fCountTimerList[index].SetTimerMax(timemax);
		}

		public void SetTimeCount(int index, int count){
			fCountTimerList[index].SetTimeCount(count);
		}
		
		public void SetTimerFlag(int index, bool timeflag)
		{
			fCountTimerList[index].SetTimerFlag(timeflag);
		}
		
		public void ShowAdfurikunBannerAd(BannerID index)
		{
			if(adfmgr != null){
				adfmgr.ShowAdfurikunBannerAd((int)index);
			}
		}

		public void HideAdfurikunBannerAll(){
			if(adfmgr != null){
				// Max only marks the count of IDs, so the loop hides IDs 0 to 8.
				for(int i = 0; i < (int)BannerID.Max;i++){
					adfmgr.HideAdfurikunBannerAd(i);
				}
			}
		}

		public void HideAdfurikunBannerAd(BannerID index)
		{
			if(adfmgr != null){
				adfmgr.HideAdfurikunBannerAd((int)index);
			}
		}

		public void ShowAdfurikunCustomSizeAd(int index, bool show)
		{
			if(adfmgr != null){
				adfmgr.ShowAdfurikunCustomSizeAd(index, show);
			}
		}

		/// <summary>
		/// True means the manager's show call was made, not that an ad actually appeared.
		/// </summary>
		public bool ShowAdfurikunIntersAd(MyAdfurikunManager.AdInterstitialID adid)
		{
			// if don't call for showing interstitial ad , will return false
			dlog("ShowAdfurikunIntersAd s");
			bool ret = false;
			// back button case
			if(adid == MyAdfurikunManager.AdInterstitialID.back_button){
				if(adfmgr != null){
					dlog("ShowAdfurikunIntersAd back call");
					adfmgr.ShowAdfurikunIntersAd(adid);
					dlog("ShowAdfurikunIntersAd back ret");
					ret = true;
				}
			}
			else{
				// timeinterstitial
				int index = (int)adid;
				// flagcheck ok?
				if(isOpenInterstitialFlag(index) && adfmgr != null){
					dlog("ShowAdfurikunIntersAd call");
					adfmgr.ShowAdfurikunIntersAd(adid);
					dlog("ShowAdfurikunIntersAd ret");
					ret = true;
				}
			}

			dlog("ShowAdfurikunIntersAd e");

			return ret;
		}

		public void CallBackResultFlagReset(int index)
		{
			dlog("CallBackResultFlagReset s");
			fCountTimerList[index].CallBackResultFlagReset();
		}

		public void setCallback_Inter(
			MyAdfurikunManager.AdInterstitialID adid, 
			MyAdfurikunBannerManager.callback_interstitial cbinter)
		{
			// Every registration reinstalls callback_inter on the manager; unlike the other
			// methods, this one uses adfmgr without a null check.
			adfmgr.setCallback_Inter(callback_inter);
			if(adid == MyAdfurikunManager.AdInterstitialID.back_button){
				// Only one back-button handler is kept, so a later registration replaces the
				// earlier one.
				this.fcbinter = cbinter;
			}
			else{
				int index = (int)adid;
				fCountTimerList[index].setCallback_Inter(cbinter);
			}
		}

		private bool isOpenInterstitialFlag(int index)
		{
			return fCountTimerList[index].isOpenInterstitialFlag();
		}

		private bool CheckResultFlag(int index)
		{
			return fCountTimerList[index].CheckResultFlag();
		}
		
		private bool CheckCount(int index)
		{
			return fCountTimerList[index].CheckCount();
		}

		/// <summary>
		/// Back-button results go to the stored handler; other indices pick a slot, whose reset
		/// runs before its handler is called.
		/// </summary>
		private void callback_inter(int index, bool showed){
			if(index == (int)MyAdfurikunManager.AdInterstitialID.back_button){
				if (fcbinter != null) {
					fcbinter(index, showed);
				}
			}
			else{
				if(showed){
					dlog("reset count timer !!");
					// A shown ad restarts the slot's counter and flag, so the next ad has to wait
					// for both again.
					fCountTimerList[index].CallBackResultFlagReset();
				}
				fCountTimerList[index].onCallback_Inter(index, showed);
			}
		}

		static private void dlog(string str){
		}
    }
}
