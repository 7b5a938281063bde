using SceneGame.Common;
using UnityEngine;
using Xunit;
using AD = Evmevio.AdfurikunLib.MyAdfurikunManager.AdInterstitialID;

namespace Game.Tests
{
	public class TitleTests
	{
		const string Dialog = "CommonUI/OverlayController/OverlayChildPanel/GameOperationDialog";

		/// <summary>
		/// Boots into a new process's title, taps through the splash, and gives the tutorial
		/// dialog prefab (a blank placeholder in the title scene) its GameOperationDialog.
		/// </summary>
		public TitleTests()
		{
			Harness.FreshStart("BootScene");
			Player.Wait(0.2f);
			Player.Command("send SplashScene OnTapScreen");
			Player.Wait(1f);
			GameObject.Find("TitleScene/GameOperationDialog").AddComponent<GameOperationDialog>();
		}

		[Fact]
		public void FirstStartOpensTheTutorialAndTheStartAfterItClosedChangesToTheGame()
		{
			Assert.True(GameObject.Find("SoundManager/bgm_menu").GetComponent<AudioSource>().isPlaying);
			Assert.Contains("Analytics screenview: Title", Harness.Logged);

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
			Harness.Logged.Clear();
			Player.Command("key Escape");
			Assert.DoesNotContain(Harness.Logged, line => line.StartsWith("Ad: no interstitial ready"));

			Player.Command("send TitleScene OnClickCollectionButton");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("CollectionScene"));
		}
	}

	public class NumberTests
	{
		[Fact]
		public void HiScoreWrittenBeforeTheDigitsFirstFrameShows()
		{
			Player.Start("EmptyScene");
			var root = new GameObject("hiscoreNumberUISprite");
			root.SetActive(false);
			var group = new GameObject("number_00_l_blue0");
			group.transform.parent = root.transform;
			for (var i = 0; i < 4; i++)
			{
				var digit = new GameObject(i.ToString());
				digit.transform.parent = group.transform;
				digit.AddComponent<UISprite>();
			}
			var numbers = root.AddComponent<AlviZa.NumberUISprite>();
			root.SetActive(true);

			// As TitleScene.Start does, whichever Start runs first.
			numbers.SetNumberValue("number_00_l_blue0", 305L, AlviZa.NumberUISprite.AlignmentType.Right, false);
			Player.Step();
			var sprites = group.GetComponentsInChildren<UISprite>(true);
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
			Assert.Equal(new[] { "Sound.Play(se_tap)" }, Harness.Logged.FindAll(line => line.StartsWith("Sound.Play")));
			Assert.True(GameObject.Find("SoundManager/se_tap").GetComponent<AudioSource>().isPlaying);
		}
	}
}
