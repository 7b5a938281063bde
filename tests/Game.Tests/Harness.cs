using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the player on a scene with no save, as on a new device.</summary>
	static class Harness
	{
		/// <summary>What was logged since the last FreshStart.</summary>
		public static readonly List<string> Logged = new List<string>();

		static Harness()
		{
			Application.logMessageReceived += (message, stack, type) => Logged.Add(message);
		}

		public static string SaveFile
		{
			get { return Path.Combine(Application.persistentDataPath, BinUtil.GetMD5Hash(PlayerData.DATA_KEY)); }
		}

		/// <summary>Also clears what a new process would not remember.</summary>
		public static void FreshStart(string scene)
		{
			File.Delete(SaveFile);
			Logged.Clear();
			Reset(typeof(SoundManager), "mCurrentBgmHandle", null);
			Reset(typeof(TitleScene), "mGameTutorialDisplayed", false);
			Reset(typeof(TitleScene), "mIsInit", true);
			Player.Start(scene);
		}

		public static void Reset(System.Type type, string field, object value)
		{
			type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
		}
	}
}
