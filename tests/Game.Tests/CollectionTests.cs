/*
 * Tests the collection screen, which is reached from the title with a save where entries one and
 * two are open and the goal index is 2. Open items show their own character sprite, and locked
 * items show a dark sprite with a background. Only the item at the goal index carries the Norma
 * marker. Tapping a locked item plays only the tap sound, while tapping an open one opens a dialog
 * drawn from that entry. The back button returns to the title.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CollectionTests
	{
		/// <summary>
		/// This is the hierarchy path of the entry dialog under the shared overlay panel; it is
		/// used to find the dialog and to find its children.
		/// </summary>
		const string Dialog = "CommonUI/OverlayController/OverlayChildPanel/CollectionDialog";

		/// <summary>A save with the first two entries open, then the title's collection button.</summary>
		public CollectionTests()
		{
			Play.Title();
			// Indexes into CollectionSaveData are zero-based, so entries 0 and 1 are Items 1 and
			// 2, and goal index 2 is Item 3.
			PlayerData.CollectionSaveData[0].opened = true;
			PlayerData.CollectionSaveData[1].opened = true;
			PlayerData.GoalCollectionIndex = 2;
			// Saving before the button is pressed lets the collection scene build from the stored
			// state.
			PlayerData.Save();
			Player.Command("send TitleScene OnClickCollectionButton");
			Player.Wait(1f);
		}

		/// <summary>
		/// Item names are one-based, from Item 1 to Item 10.
		/// </summary>
		static GameObject Item(int id)
		{
			return GameObject.Find("CollectionScene/Item " + id);
		}

		[Fact]
		public void OpenEntriesShowTheirCharactersTheRestAreLockedAndTheGoalMarkerStandsOnTheNext()
		{
			Assert.Contains("Analytics screenview: Collection", Harness.Logged);
			Assert.Equal("collect_windowchar01", Item(1).GetComponent<UISprite>().spriteName);
			Assert.Equal("collect_windowchar02", Item(2).GetComponent<UISprite>().spriteName);
			// An open item has no Background child; a locked one, like Item 3, has one.
			Assert.Null(GameObject.Find("CollectionScene/Item 2/Background"));
			Assert.Equal("collect_windowblackchar1", Item(3).GetComponent<UISprite>().spriteName);
			Assert.Equal("collect_windowblackchar2", Item(10).GetComponent<UISprite>().spriteName);
			Assert.NotNull(GameObject.Find("CollectionScene/Item 3/Norma"));
			Assert.NotNull(GameObject.Find("CollectionScene/Item 3/Background"));
			// With the goal index at 2, the marker is on Item 3 and on no other item.
			for (var id = 1; id <= 10; id++)
				Assert.Equal(id == 3, GameObject.Find("CollectionScene/Item " + id + "/Norma") != null);
		}

		[Fact]
		public void LockedItemOnlySoundsOpenItemOpensItsDialogAndBackChangesToTheTitle()
		{
			Player.Command("send \"CollectionScene/Item 3\" OnClick");
			Player.Wait(0.5f);
			// The last thing logged is the tap sound, so a locked item logs nothing after it and
			// opens no dialog.
			Assert.Equal("Sound.Play(se_tap)", Harness.Logged[Harness.Logged.Count - 1]);
			Assert.Null(GameObject.Find(Dialog));

			Player.Command("send \"CollectionScene/Item 2\" OnClick");
			Player.Wait(0.5f);
			Assert.Contains("Sound.Play(se_window)", Harness.Logged);
			Assert.Contains("Analytics event: Collection/Collection2Button/MainScreen/0", Harness.Logged);
			Assert.Equal("collect_dialogchar2", GameObject.Find(Dialog + "/CharacterSprite").GetComponent<UISprite>().spriteName);
			Assert.Equal("collect_title02", GameObject.Find(Dialog + "/Title").GetComponent<UISprite>().spriteName);
			Assert.Equal("collect_dialogComment02", GameObject.Find(Dialog + "/Comment").GetComponent<UISprite>().spriteName);

			Player.Command("send " + Dialog + "/CloseButtonPrefab OnClick");
			Player.Wait(0.5f);
			Assert.Null(GameObject.Find(Dialog));
			Assert.Contains("Analytics event: Collection/CloseButton/CollectionDialog/0", Harness.Logged);

			// Clearing the log lets the next assert check the exact first three lines that the
			// back button produces, in order.
			Harness.Logged.Clear();
			Player.Command("send CollectionScene/BackButton OnClick");
			Player.Wait(1f);
			Assert.Equal(new[] { "Sound.Play(se_cancel)", "Analytics event: Collection/TitleButton/MainScreen/0", "Ad: no interstitial ready (id 2)" },
				Harness.Logged.GetRange(0, 3));
			Assert.NotNull(GameObject.Find("TitleScene"));
			Assert.Null(GameObject.Find("CollectionScene"));
			// After returning to the title, the panel lookup path is back to the UI Root camera.
			Assert.Equal("UI Root/Camera", AlviZa.ConstParams.FindGameObjectPanel);
		}
	}
}
