/*
 * Tests the development-only tools. With a debug build, the boot opens a menu instead of the
 * splash. The menu's server and log choices are applied when the game starts, and then the title
 * loads. The log window keeps a rolling ten lines, colours warnings and errors, and can be hidden
 * and shown again.
 */
using UnityEngine;
using WebAPI;
using Xunit;

namespace Game.Tests
{
	public class DebugTests
	{
		[Fact]
		public void DevelopmentBootOpensTheMenuWhoseStartLoadsTheLogWindowSetsTheServerAndBoots()
		{
			// A debug build sends the boot to the debug menu; the finally block turns it off again
			// so that later tests boot through the splash.
			Debug.isDebugBuild = true;
			try
			{
				Harness.FreshStart("BootScene");
				Assert.Equal("version 0.0.1(1)", GameObject.Find("DebugBootMenuScene/Version").GetComponent<UILabel>().text);
				Assert.Null(Object.FindObjectOfType<SplashScene>());

				Player.Command("send DebugBootMenuScene/ServerSelector OnItemClick Product");
				Player.Command("send DebugBootMenuScene/LogViewerSelector OnItemClick ON");
				Player.Command("send DebugBootMenuScene/GameStartButton OnClick");
				// The seven seconds cover the change from the menu through the boot into the
				// title.
				Player.Wait(7f);
				// After choosing Product, both paths are expected to be the local address.
				Assert.Equal("http://localhost:8080", WebAPIConf.ServerPath);
				Assert.Equal("http://localhost:8080", WebAPIConf.StorageServerPath);
				Assert.Null(GameObject.Find("DebugBootMenuScene"));
				Assert.NotNull(GameObject.Find("TitleScene"));
				Assert.Contains("Analytics screenview: Title", GameObject.Find("DebugLogWindow/Window/Log").GetComponent<UILabel>().text);
			}
			finally
			{
				Debug.isDebugBuild = false;
			}
		}

		[Fact]
		public void LogWindowKeepsTheLastTenLinesColouringErrorsAndWarningsAndToggles()
		{
			Player.Start("DebugLogWindow");
			for (var i = 0; i < 10; i++) Debug.Log("line " + i);
			Debug.LogWarning("careful");
			Debug.LogError("broken");
			var lines = GameObject.Find("DebugLogWindow/Window/Log").GetComponent<UILabel>().text.Split('\n');
			Assert.Equal("line 2", lines[0]);
			Assert.Equal("line 9", lines[7]);
			Assert.Equal("[ffd600]careful[-]", lines[8]);
			Assert.StartsWith("[ff0000]broken", lines[9]);
			// The error line also carries the stack trace, which names this test method, so the
			// closing colour tag ends the text's last line instead.
			Assert.Contains("DebugTests:LogWindowKeepsTheLastTenLinesColouringErrorsAndWarningsAndToggles()", lines[9]);
			Assert.EndsWith("[-]", lines[lines.Length - 1]);

			// Sending the same toggle twice hides the window and then brings it back.
			Player.Command("send DebugLogWindow ToggleView DebugLogWindow/Window");
			Assert.Null(GameObject.Find("DebugLogWindow/Window"));
			Player.Command("send DebugLogWindow ToggleView DebugLogWindow/Window");
			Assert.NotNull(GameObject.Find("DebugLogWindow/Window/Log"));
		}
	}
}
