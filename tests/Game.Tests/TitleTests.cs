/*
 * Tests title-screen flows after booting a fresh process and tapping past the splash. The first
 * start opens the help dialog, and starting again after closing it changes to the game scene; the
 * dialog's own start button does the same. The back key asks for an interstitial only while the
 * back page's slot accepts one. Separate classes check the saved hi score digits and that the
 * sound manager ignores an unknown id.
 */
using SceneGame.Common;
using UnityEngine;
using Xunit;
using AD = Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID;

namespace Game.Tests
{
	public class TitleTests
	{
		/// <summary>
		/// Full hierarchy path, used both to find the dialog and as the target of send commands.
		/// </summary>
		const string Dialog = "CommonUI/OverlayController/OverlayChildPanel/GameOperationDialog";

		/// <summary>Boots into a new process's title and taps through the splash.</summary>
		public TitleTests()
		{
			Harness.FreshStart("BootScene");
			Player.Wait(0.2f);
			Player.Command("send SplashScene OnTapScreen");
			Player.Wait(1f);
		}

		[Fact]
		public void FirstStartOpensTheTutorialAndTheStartAfterItClosedChangesToTheGame()
		{
			// On arrival the menu BGM is playing and a Title screen view has been logged.
			Assert.True(GameObject.Find("SoundManager/bgm_menu").GetComponent<AudioSource>().isPlaying);
			Assert.Contains("Analytics screenview: Title", Harness.Logged);

			// The first tap on start opens the tutorial dialog instead of changing scene, with the
			// lock cover up.
			Player.Command("send TitleScene OnClickGameStartButton");
			Player.Wait(0.2f);
			Assert.NotNull(GameObject.Find(Dialog));
			Assert.True(CommonUI.Instance.LockCover.gameObject.activeSelf);
			Assert.Contains("Analytics screenview: Help", Harness.Logged);

			Player.Command("send " + Dialog + " OnClickClose");
			Player.Wait(0.1f);
			Assert.Null(GameObject.Find(Dialog));
			Assert.False(CommonUI.Instance.LockCover.gameObject.activeSelf);
			Assert.Contains("Sound.Play(se_cancel)", Harness.Logged);

			// The second tap changes scene: the menu BGM object is gone after one step and the
			// game scene loads within a second.
			Player.Command("send TitleScene OnClickGameStartButton");
			Player.Step();
			Assert.Null(GameObject.Find("SoundManager/bgm_menu"));
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("GameScene"));
			Assert.Null(GameObject.Find(Dialog));
		}

		[Fact]
		public void TutorialsStartButtonChangesToTheGame()
		{
			Player.Command("send TitleScene OnClickGameStartButton");
			Player.Wait(0.2f);
			Player.Command("send " + Dialog + " OnClickStart");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("GameScene"));
			Assert.False(CommonUI.Instance.LockCover.gameObject.activeSelf);
		}

		[Fact]
		public void BackWithNoAdReadyLeavesTheTitleUsable()
		{
			Player.Command("key Escape");
			Assert.Contains(Harness.Logged, line => line.StartsWith("Ad: no interstitial ready"));

			// As a shown ad leaves it, the back page's slot now declines: no ad is asked for.
			AdfurikunManagerCountTimer.GetInstance().CallBackResultFlagReset((int)AD.BackPage);
			// Cleared so the next check sees only lines logged by the second Escape.
			Harness.Logged.Clear();
			Player.Command("key Escape");
			Assert.DoesNotContain(Harness.Logged, line => line.StartsWith("Ad: no interstitial ready"));

			// The title still navigates normally after both back presses.
			Player.Command("send TitleScene OnClickCollectionButton");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("CollectionScene"));
		}
	}

	public class NumberTests
	{
		[Fact]
		public void TitleShowsTheSavedHiScoreInItsDigits()
		{
			// The hi score is saved from an empty scene, then a second boot must read it back.
			Harness.FreshStart("EmptyScene");
			PlayerData.HiScore = 305;
			PlayerData.Save();
			Player.Start("BootScene");
			Player.Wait(0.2f);
			Player.Command("send SplashScene OnTapScreen");
			Player.Wait(1f);
			// Passing true also collects inactive digit sprites, so unused places are present and
			// can be checked.
			var sprites = GameObject.Find("TitleScene/hiscoreNumberUISprite/number_00_l_blue0").GetComponentsInChildren<UISprite>(true);
			// Digits run from least significant: 305 shows as 5, 0, 3, and the fourth place is
			// hidden.
			Assert.Equal(new[] { "5", "0", "3" }, new[] { sprites[0].spriteName, sprites[1].spriteName, sprites[2].spriteName });
			Assert.False(sprites[3].gameObject.activeSelf);
		}
	}

	public class SoundTests
	{
		[Fact]
		public void UnknownSoundIdIsIgnoredAndKnownOnesStillPlay()
		{
			Harness.FreshStart("CommonUI");
			SoundManager.Play("no_such_sound", false, 2);
			SoundManager.Play("se_tap", false, 2);
			Player.Step();
			Assert.DoesNotContain(Harness.Logged, line => line.StartsWith("Exception"));
			// Only one Sound.Play line is logged, so the unknown id is dropped and does not stop
			// se_tap.
			Assert.Equal(new[] { "Sound.Play(se_tap)" }, Harness.Logged.FindAll(line => line.StartsWith("Sound.Play")));
			Assert.True(GameObject.Find("SoundManager/se_tap").GetComponent<AudioSource>().isPlaying);
		}
	}
}
