using System.Collections.Generic;
using System.IO;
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

		public static void FreshStart(string scene)
		{
			File.Delete(SaveFile);
			Logged.Clear();
			Player.Start(scene);
		}
	}
}
