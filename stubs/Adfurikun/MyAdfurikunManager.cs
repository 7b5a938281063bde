// Stand-in for the ad service's Unity wrapper (not the service): no ad is ever ready, so no banner,
// interstitial or reward movie is shown, and an interstitial request answers "not shown". Only a
// test's own call readies a reward movie (RewardUtility.prepared) and plays it to its end (Finish).
using UnityEngine;

namespace Evmevio.AdfurikunLib
{
	public class MyAdfurikunBannerManager
	{
		public delegate void callback_interstitial(int index, bool showed);
	}

	public class MyAdfurikunManager : MonoBehaviour
	{
		/// <summary>
		/// Interstitial ids. Each id but back_button indexes one of the four counters of
		/// AdfurikunManagerCountTimer; the screen ids share the counter of their kind.
		/// </summary>
		public enum AdInterstitialID
		{
			AD_1_SPLASH = 0,
			AD_2_PAUSE = 1,
			AD_3_CLICK = 2,
			INTER = 3,
			back_button = 4,
			BackPage = AD_3_CLICK,
			collection = AD_3_CLICK,
			ID_GameStart = INTER,
			ID_GameEnd = INTER,
		}

		public class RewardUtility
		{
			internal bool prepared;
			public bool isPreparedMovieReward() { return prepared; }
		}

		public class MovieManager
		{
			public bool PlayPrepared;
			public bool PlayPrepareMiss;
			public RewardUtility adfurikunRewardUtility = new RewardUtility();
			/// <summary>Called when a reward movie has been watched to its end.</summary>
			public System.Action onMovieFinished;

			internal void Finish()
			{
				PlayPrepared = false;
				if (onMovieFinished != null) onMovieFinished();
			}
		}

		public MovieManager myAdfurikunMovieManager = new MovieManager();
		MyAdfurikunBannerManager.callback_interstitial mCallbackInter;

		public void ShowAdfurikunBannerAd(int index) { }
		public void HideAdfurikunBannerAd(int index) { }
		public void ShowAdfurikunCustomSizeAd(int index, bool show) { }

		public void setCallback_Inter(MyAdfurikunBannerManager.callback_interstitial callback) { mCallbackInter = callback; }

		public void ShowAdfurikunIntersAd(AdInterstitialID id)
		{
			Debug.Log("Ad: no interstitial ready (id " + (int)id + ")");
			if (mCallbackInter != null) mCallbackInter((int)id, false);
		}

		public bool PlayMovieReward()
		{
			var prepared = myAdfurikunMovieManager.adfurikunRewardUtility.isPreparedMovieReward();
			myAdfurikunMovieManager.PlayPrepared = prepared;
			myAdfurikunMovieManager.PlayPrepareMiss = !prepared;
			myAdfurikunMovieManager.adfurikunRewardUtility.prepared = false;
			return prepared;
		}

		public void reloadMovieReward() { }
		public void reloadMovieRewardCheckOk() { }
	}
}
