/*
 * Tests the Task system through a probe subclass that counts its OnUpdate calls and exposes the
 * protected aliveTime. NewTask clears the system-init flag and the shared gameScreen and
 * touchPointer before adding a task, so each test sees first-task initialisation anew.
 */
using AlviZa;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TaskTests
	{
		public class ProbeTask : Task
		{
			public int Updates;
			public int Alive { get { return aliveTime; } }

			public override void OnUpdate()
			{
				base.OnUpdate();
				Updates++;
			}
		}

		static ProbeTask NewTask(string name)
		{
			Player.Start("EmptyScene");
			// Resetting the flag and both fields is what lets the first test prove SAddTask
			// recreates a GameScreen and a TouchPointer.
			Task.SetSystemInit(false);
			SystemWork.gameScreen = null;
			SystemWork.touchPointer = null;
			return (ProbeTask)Task.SAddTask(typeof(ProbeTask), name);
		}

		[Fact]
		public void FirstTaskInitsTheSystemAndExitTakesItsOwnedTasksWithIt()
		{
			var parent = NewTask("parent");
			Assert.IsType<GameScreen>(SystemWork.gameScreen);
			Assert.IsType<TouchPointer>(SystemWork.touchPointer);
			var child = parent.PAddTask(typeof(ProbeTask), "child");
			Player.Step();

			// Exit marks the owned child exited at once and records code 1, but the parent's
			// object survives one more step and both are gone after the second.
			parent.Exit(1);
			Assert.True(child.IsExited());
			Assert.Equal(1, parent.GetExitCode());
			Player.Step();
			Assert.NotNull(GameObject.Find("parent"));
			Player.Step();
			Assert.Null(GameObject.Find("parent"));
			Assert.Null(GameObject.Find("child"));
		}

		[Fact]
		public void PausedTaskStopsUpdatingAndCountingUntilResumed()
		{
			var task = NewTask("task");
			Player.Wait(0.05f);
			// Here 0.05 seconds gives three updates, so the alive count and the update count are
			// both 3.
			Assert.Equal(3, task.Alive);

			// While paused, neither count moves; after resuming, a single step raises the alive
			// count to 4.
			Runtime.SendAll("OnApplicationPause", true, 1);
			Player.Wait(0.05f);
			Assert.Equal(3, task.Alive);
			Assert.Equal(3, task.Updates);

			Runtime.SendAll("OnApplicationPause", false, 1);
			Player.Step();
			Assert.Equal(4, task.Alive);
		}
	}
}
