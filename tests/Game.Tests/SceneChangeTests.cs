/*
 * Tests scene changes made through SceneManager. They use a scene root that appends each lifecycle
 * call to a shared static log, and a context whose PreLoad logs and creates an object. The
 * constructor maps three scene names to that root, clears the log, starts CommonUI, loads SceneA
 * additively and steps once, so each test begins with SceneA loaded. One test checks the lifecycle
 * order, the lock cover and the overlay during a change. The other checks that a change asked for
 * while one is running still completes after it.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A scene root that records what the scene change does to it.</summary>
	public class RecordingScene : ManagedScene
	{
		/// <summary>
		/// Static, so it is shared by every scene instance; the test constructor clears it, and
		/// xUnit builds a new test instance for each test.
		/// </summary>
		public static List<string> Log = new List<string>();

		public override void SetContext(ManagedSceneContext context) { Log.Add(name + ".SetContext"); }
		public override IEnumerator Init() { Log.Add(name + ".Init"); yield return null; }
		public override IEnumerator Unload() { Log.Add(name + ".Unload"); yield return null; }
		public override IEnumerator Dispose() { Log.Add(name + ".Dispose"); yield break; }
	}

	public class RecordingContext : ManagedSceneContext
	{
		public override IEnumerator PreLoad()
		{
			RecordingScene.Log.Add("PreLoad");
			// The second test's first assertions expect this object to outlive the change, so
			// preload work stays in place after the next scene inits.
			new GameObject("Preloaded");
			yield return null;
		}
	}

	public class SceneChangeTests
	{
		public SceneChangeTests()
		{
			foreach (var name in new[] { "SceneA", "SceneB", "SceneC" })
				Runtime.Scenes[name] = new[] { "RecordingScene" };
			RecordingScene.Log.Clear();
			Player.Start("CommonUI");
			Application.LoadLevelAdditive("SceneA");
			Player.Step();
		}

		[Fact]
		public void ChangeUnloadsAndDisposesTheOldSceneThenPreloadsAndInitsTheNext()
		{
			// The using block disposes the subscription before the log is checked, so the changed
			// event must fire within the waits inside it.
			using (SceneManager.ChangeSceneEventDispatcher.Subscribe(scene => RecordingScene.Log.Add("changed to " + scene)))
			{
				SceneManager.ChangeScene("SceneB", new RecordingContext());
				// The lock cover is already up when ChangeScene returns, before any frame has run.
				Assert.True(CommonUI.Instance.LockCover.gameObject.activeSelf);
				Player.Wait(0.1f);
				Assert.Single(CommonUI.Instance.OverlayController.Children);
				Player.Wait(1f);
			}

			// The old scene is unloaded and disposed before preload, SetContext comes before Init,
			// and the changed event is last.
			Assert.Equal(new[] { "SceneA.Unload", "SceneA.Dispose", "PreLoad", "SceneB.SetContext", "SceneB.Init", "changed to SceneB" }, RecordingScene.Log);
			Assert.Empty(CommonUI.Instance.OverlayController.Children);
			Assert.Null(GameObject.Find("SceneA"));
			Assert.NotNull(GameObject.Find("Preloaded"));
			Assert.False(CommonUI.Instance.LockCover.gameObject.activeSelf);
		}

		[Fact]
		public void ChangeAskedDuringAnotherRunsAfterIt()
		{
			SceneManager.ChangeScene("SceneB");
			// Asked in the same frame as SceneB's change; two seconds covers both changes, and the
			// last log entry shows SceneC inited after SceneB.
			SceneManager.ChangeScene("SceneC");
			Player.Wait(2f);

			Assert.NotNull(GameObject.Find("SceneC"));
			Assert.Null(GameObject.Find("SceneB"));
			Assert.Equal("SceneC.Init", RecordingScene.Log[RecordingScene.Log.Count - 1]);
			Assert.False(CommonUI.Instance.LockCover.gameObject.activeSelf);
		}
	}
}
