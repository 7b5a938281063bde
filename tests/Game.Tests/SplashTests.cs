/*
 * Tests the splash from a fresh boot. Without input, the title appears between 4.5 and 6 seconds
 * and the splash is gone. A tap at 0.2 seconds reaches the title within a second, with the lock
 * cover released.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SplashTests
	{
		[Fact]
		public void SplashChangesToTheTitleAfterFiveSeconds()
		{
			Harness.FreshStart("BootScene");
			Player.Wait(4.5f);
			Assert.Null(GameObject.Find("TitleScene"));
			Player.Wait(1.5f);
			Assert.NotNull(GameObject.Find("TitleScene"));
			Assert.Null(GameObject.Find("SplashScene"));
		}

		[Fact]
		public void TapOnTheSplashChangesToTheTitleAtOnce()
		{
			Harness.FreshStart("BootScene");
			Player.Wait(0.2f);
			Player.Command("send SplashScene OnTapScreen");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("TitleScene"));
			Assert.False(CommonUI.Instance.LockCover.gameObject.activeSelf);
		}
	}
}
