/*
 * Tests the boot path: the first boot loads the master data, keeps its shared scenes across scene
 * changes, and writes a save that a second boot reads back. A corrupt save file is treated as
 * absent, so the in-memory defaults stand until the boot writes a save of its own.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootLoadsMasterDataAndSharedScenesAndTheNextBootReadsItsSave()
		{
			// Deleting the save file makes this first boot start as on a new device, with no
			// stored values.
			File.Delete(Harness.SaveFile);
			// Set before the boot, this value is written by the Save further down, so the second
			// boot can restore 1234.
			PlayerData.HiScore = 1234;
			Player.Start("BootScene");
			Player.Wait(0.5f);

			Assert.True(Object.FindObjectOfType<SplashScene>().BootInitialized);
			Assert.False(CommonUI.Instance.Background.activeSelf);
			foreach (var scene in new[] { "GoogleAnalytics", "Adfurikun", "LocalPush" })
				Assert.True(GameObject.Find(scene).keepOnLoad);
			Assert.Equal(2.0f, ExcelMasterData.MstSettingData.initialInterval);
			Assert.Equal(5, ExcelMasterData.MstGameLevelDataList.Count);
			// Checks that the combo threshold on the last combo row is above 999.
			Assert.True(ExcelMasterData.MstComboLevelDataList[ExcelMasterData.MstComboLevelDataList.Count - 1].combo > 999);
			Assert.Equal(3, ExcelMasterData.MstBallDataList.Count);
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, ExcelMasterData.MstItemDataList.ConvertAll(x => x.id));
			Assert.Equal(10, ExcelMasterData.MstCollectionInfoEntityList.Count);
			Assert.Equal("レベルアップ！", ExcelMasterData.MstTextDataList[0].level_up_text[0]);
			ExcelMaster.MstCollectionClearEntity clear;
			Assert.True(ExcelMasterData.TryGetMstCollectionClearEntity(ExcelMasterData.GetMstCollectionInfoEntity(10), out clear));
			// A row past the last sheet's end reads as no cell.
			var sheet = new AlviZa.Sheet();
			// A fresh Sheet reads the same GameParams asset; it has to be loaded before any row or
			// cell is read.
			sheet.SetLoadAsset((ExcelDataEntity)Resources.Load("ExcelPrefabs/GameParams"));
			Assert.Null(sheet.GetString(3, sheet.GetRowMax("ComboLevel") + 1, "ComboLevel"));

			// The player's volume, saved, is kept by the next boot.
			Assert.Equal(0.7f, PlayerData.BgmVolume);
			PlayerData.BgmVolume = 0.3f;
			PlayerData.Save();
			// Zeroing these in memory means the asserts after the second boot pass only if the
			// values come from the saved file.
			PlayerData.HiScore = 0;
			PlayerData.BgmVolume = 0;
			PlayerData.CollectionSaveData = null;
			Player.Start("BootScene");
			Assert.Equal(1234, PlayerData.HiScore);
			Assert.Equal(0.3f, PlayerData.BgmVolume);
			Assert.Equal(10, PlayerData.CollectionSaveData.Count);
		}

		[Fact]
		public void CorruptSaveLoadsAsNoneAndBootKeepsTheDefaults()
		{
			// These nine bytes are not a readable save, so Prefs.Load returns null for the key.
			File.WriteAllBytes(Harness.SaveFile, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
			Assert.Null(DataStorage.Prefs.Load(PlayerData.DATA_KEY));

			PlayerData.HiScore = 0;
			PlayerData.BgmVolume = 0;
			PlayerData.CollectionSaveData = null;
			// Load reports failure and leaves the zeroed fields alone, so HiScore stays 0 and the
			// collection stays null.
			Assert.False(PlayerData.Load());
			Assert.Equal(0, PlayerData.HiScore);
			Assert.Null(PlayerData.CollectionSaveData);

			// The boot fills the null collection with entries that are all still closed.
			Player.Start("BootScene");
			Assert.All(PlayerData.CollectionSaveData, x => Assert.False(x.opened));
			PlayerData.BgmVolume = 0;
			// Load gives back the default 0.7, so the boot wrote a readable save holding the
			// default volume.
			PlayerData.Load();
			Assert.Equal(0.7f, PlayerData.BgmVolume);
		}
	}
}
