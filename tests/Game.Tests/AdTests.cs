using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SceneGame;
using SceneGame.Common;
using UnityEngine;
using Xunit;
using AD = Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID;

namespace Game.Tests
{
	public class AdTests : IDisposable
	{
		/// <summary>Sends the ad master's fixed host to the server this test runs on 127.0.0.1.</summary>
		class LocalHost : IWebRequestCreate
		{
			public static string Base;
			public WebRequest Create(Uri uri) { return WebRequest.Create(Base + uri.PathAndQuery); }
		}

		static AdTests()
		{
			WebRequest.RegisterPrefix("https://assets.example/", new LocalHost());
		}

		HttpListener server;

		public void Dispose()
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			if (server != null) server.Abort();
		}

		/// <summary>Serves every request with the body, or never answers when it is null.</summary>
		void Serve(int status, string body)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new HttpListener();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			LocalHost.Base = "http://127.0.0.1:" + port;
			var listener = server;
			new Thread(() => {
				try
				{
					while (true)
					{
						var ctx = listener.GetContext();
						if (body == null) continue;
						var bytes = Encoding.UTF8.GetBytes(body);
						ctx.Response.StatusCode = status;
						ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
						ctx.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		/// <summary>
		/// Loads the shared UI and the ad scenes as the boot does, opens the title's interstitial
		/// scene and runs until the boot gate exits.
		/// </summary>
		static void RunTheBootGate(Action whileFetching = null)
		{
			PlayerData.InterAdForAppLaunchTimes = 5;
			PlayerData.InterAdForPreviousDisplayUnixTime = 0;
			Harness.FreshStart("CommonUI");
			Application.LoadLevelAdditive("Adfurikun");
			Player.Wait(0.1f);
			if (whileFetching != null) whileFetching();
			Application.LoadLevelAdditive("AdIntersitialScene");
			var clock = Stopwatch.StartNew();
			while (!BootAdfurikunTask.GetInstance().isExitPhase() && clock.Elapsed.TotalSeconds < 10)
			{
				Player.Step();
				Thread.Sleep(1);
			}
			Assert.True(BootAdfurikunTask.GetInstance().isExitPhase());
			Player.Wait(0.1f);
			Assert.Null(GameObject.Find("AdIntersitialScene"));
		}

		[Fact]
		public void MasterFromTheServerSetsTheCountersAndTheBootGateExits()
		{
			Serve(200, "{\"result_code\":0,\"getpost\":\"post\",\"originalt\":0,\"adinter_time1\":60,\"adinter_time2\":3600,\"adinter_step1\":2,\"adinter_step2\":200}");
			RunTheBootGate();

			// step2 200: the 6th launch does not reach the count, so no ad is asked for and the
			// launch is counted.
			Assert.DoesNotContain("Ad: no interstitial ready (id 1)", Harness.Logged);
			Assert.Equal(6, PlayerData.InterAdForAppLaunchTimes);

			// step1 2 and time1 60 s for the splash counter.
			var ads = AdfurikunManagerCountTimer.GetInstance();
			ads.CallBackResultFlagReset((int)AD.AD_1_SPLASH);
			Assert.False(ads.ShowAdfurikunIntersAd(AD.AD_1_SPLASH));
			Assert.False(ads.ShowAdfurikunIntersAd(AD.AD_1_SPLASH));
			Player.Wait(61f);
			Assert.True(ads.ShowAdfurikunIntersAd(AD.AD_1_SPLASH));
		}

		[Theory]
		[InlineData(500, "error")]
		[InlineData(200, null)]
		public void FailedOrTimedOutFetchKeepsTheDefaultsAndTheBootGateStillExits(int status, string body)
		{
			Serve(status, body);
			RunTheBootGate(() => GameObject.Find("Adfurikun/LoadAdfurikunWWWTask/MasterConnectionWWWClientWrapperTask")
				.GetComponent<AlviZa.LibWWW.MasterConnectionWWWClientWrapperTask>().fWWWClient.Timeout = 0.5f);

			// Default step 5 and interval 1 s: the 6th launch asks for the boot interstitial.
			Assert.Contains("Ad: no interstitial ready (id 1)", Harness.Logged);
			Assert.Equal(6, PlayerData.InterAdForAppLaunchTimes);
		}

		[Fact]
		public void OfflineTheBootGateExitsAtOnce()
		{
			Harness.FreshStart("BootScene");
			PlayerData.InterAdForAppLaunchTimes = 7;
			Player.Wait(0.2f);
			Assert.True(BootAdfurikunTask.GetInstance().isExitPhase());
			Assert.Equal(7, PlayerData.InterAdForAppLaunchTimes);
			// The master fetch is told of the offline error and ends.
			Assert.Null(GameObject.Find("Adfurikun/LoadAdfurikunWWWTask"));
		}

		[Fact]
		public void InterstitialNeedsItsCountAndItsTimerButBackButtonAlwaysAsks()
		{
			Player.Start("Adfurikun");
			Player.Step();
			var ads = AdfurikunManagerCountTimer.GetInstance();
			ads.SetTimeCountMax((int)AD.INTER, 3);
			ads.SetTimerMax((int)AD.INTER, 10f);
			Assert.True(ads.ShowAdfurikunIntersAd(AD.INTER));

			ads.CallBackResultFlagReset((int)AD.INTER);
			Assert.False(ads.ShowAdfurikunIntersAd(AD.INTER));
			Assert.False(ads.ShowAdfurikunIntersAd(AD.INTER));
			Assert.False(ads.ShowAdfurikunIntersAd(AD.INTER));
			Player.Wait(10.1f);
			Assert.True(ads.ShowAdfurikunIntersAd(AD.INTER));

			bool? shown = null;
			ads.setCallback_Inter(AD.back_button, (index, showed) => shown = showed);
			Assert.True(ads.ShowAdfurikunIntersAd(AD.back_button));
			Assert.False(shown.Value);
		}
	}
}
