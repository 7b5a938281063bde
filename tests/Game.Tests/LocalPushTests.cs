/*
 * Tests the local notifications: a boot from a new device logs three notifications, numbered 1 to
 * 3, set 3, 7 and 10 days ahead. Each one repeats at its own interval and carries its message from
 * the localpush text file. Once scheduling is done, the LocalPush object is gone and its text is
 * unloaded from the database.
 */
using System.IO;
using System.Text.RegularExpressions;
using AlviZa;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LocalPushTests
	{
		[Fact]
		public void EachLaunchSchedulesThreeNotificationsAndTheTaskEndsWithItsTextUnloaded()
		{
			var now = Utility.GetUnixTime(-1);
			Harness.FreshStart("BootScene");
			Player.Wait(0.7f);
			var lines = File.ReadAllLines(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources/TextPrefabs/japanese/localpush.txt"));
			var sent = Harness.Logged.FindAll(line => line.StartsWith("LocalPush:"));
			Assert.Equal(3, sent.Count);
			var days = new[] { 3, 7, 10 };
			for (var i = 0; i < 3; i++)
			{
				// The groups capture the notification id, its Unix time, its repeat interval in
				// seconds, and its message.
				var m = Regex.Match(sent[i], @"^LocalPush: notification (\d+) at .* \((\d+)\), every (\d+) s: (.*)$");
				Assert.Equal(i + 1, int.Parse(m.Groups[1].Value));
				Assert.Equal(days[i] * 86400, int.Parse(m.Groups[3].Value));
				// Each fire time falls between now plus its days and 60 seconds after that.
				Assert.InRange(int.Parse(m.Groups[2].Value) - now, days[i] * 86400, days[i] * 86400 + 60);
				Assert.Equal(lines[2 * i + 1], m.Groups[4].Value);
			}

			Player.Wait(1f);
			// A second later, the LocalPush object has been destroyed and its text is no longer
			// held.
			Assert.Null(GameObject.Find("LocalPush"));
			Assert.False(PrefabDatabase.GetInstance().ExistsText("localpush"));
		}
	}
}
