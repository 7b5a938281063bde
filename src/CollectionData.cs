/*
 * Sets up default collection progress and loads spreadsheet master data into static lists.
 * CollectionData.InitCollectionData builds a fresh progress list. ExcelMasterData.Load walks the
 * loaded sheet assets alongside a parallel array of names, and each recognized name fills one or
 * more static fields from fixed cell positions. The Get and TryGet lookups read those lists
 * afterwards, so Load must run before them. Each static field stays null until its sheet name has
 * been processed, and a later match for the same name replaces it.
 */
using System.Collections.Generic;

public class CollectionData
{
	public List<CollectionSaveData> saveData;

	/// <summary>
	/// Returns ten entries, all closed and not new; PlayerData falls back to this list when no
	/// collection data is stored.
	/// </summary>
	public static List<CollectionSaveData> InitCollectionData()
	{
		var saveData = new List<CollectionSaveData> ();
		for (var i = 0; i < 10; i++) {
			var data = new CollectionSaveData ();
			// Ids start at 1, so the entry at index 0 has id 1 and the last has id 10.
			data.id = i + 1;
			data.newFlag = false;
			data.opened = false;
			saveData.Add (data);
		}
		return saveData;
	}
}

public class CollectionSaveData
{
	public int id;
	public bool newFlag;
	public bool opened;
}

public class ExcelMasterData {
	/// <summary>
	/// Each field is filled by Load from the named block that builds it and holds null until then.
	/// </summary>
	public static ExcelMaster.SettingData MstSettingData;
	public static List<ExcelMaster.GameLevelData> MstGameLevelDataList;
	public static List<ExcelMaster.ComboLevelData> MstComboLevelDataList;
	public static List<ExcelMaster.BallData> MstBallDataList;
	public static List<ExcelMaster.ItemMstData> MstItemDataList;
	public static List<ExcelMaster.TextMstData> MstTextDataList;
	public static List<ExcelMaster.MstCollectionInfoEntity> MstCollectionInfoEntityList;
	public static List<ExcelMaster.MstCollectionClearEntity> MstCollectionClearEntityList;


	/******************/
	// 外部ローダーからのロード
	/******************/

	//	//文字列からデータを流し込む
	public static bool Load(string[] texts, List<ExcelDataEntity> exceldataentity){

		// One Sheet object is reused for every item; SetLoadAsset switches it to the current asset
		// before any cells are read.
		AlviZa.Sheet sheet = new AlviZa.Sheet();

		int iMax = 0;

		string address;

		// count indexes texts in step with the foreach, so texts must have at least as many
		// entries as exceldataentity or texts[count] throws.
		int count = 0;

		foreach (ExcelDataEntity item in exceldataentity) {
			// The name checks are separate ifs, but the names differ, so at most one block runs
			// per item; an unmatched name is skipped while count still advances.
			if (texts [count] == "GameParams") {
				sheet.SetLoadAsset (item);
				address = "Setting";
				iMax = sheet.GetRowMax (address) - 2;
				MstSettingData = new ExcelMaster.SettingData ();
				// Settings sit at fixed positions (3, 3) through (3, 26), one per field, in the
				// same order as SettingData declares them.
				MstSettingData.initialInterval = sheet.GetFloat (3, 3, address);
				MstSettingData.minimumInterval = sheet.GetFloat (3, 4, address);
				MstSettingData.subInterval = sheet.GetFloat (3, 5, address);
				MstSettingData.addScoreByDifficulty = sheet.GetInteger (3, 6, address);
				MstSettingData.goodMagnification = sheet.GetFloat (3, 7, address);
				MstSettingData.perfectMagnification = sheet.GetFloat (3, 8, address);
				MstSettingData.maxHideTime = sheet.GetFloat (3, 9, address);
				MstSettingData.rehideTime = sheet.GetFloat (3, 10, address);
				MstSettingData.missSleepUpNum = sheet.GetFloat (3, 11, address);
				MstSettingData.rollingBorder = sheet.GetFloat (3, 12, address);
				MstSettingData.harfAsleepBorder = sheet.GetFloat (3, 13, address);
				MstSettingData.rollingPenalty = sheet.GetFloat (3, 14, address);
				MstSettingData.harfAsleepPenalty = sheet.GetFloat (3, 15, address);
				MstSettingData.rollingProbability = sheet.GetFloat (3, 16, address);
				MstSettingData.subBallInterval = sheet.GetFloat (3, 17, address);
				MstSettingData.goldStrongRate = sheet.GetFloat (3, 18, address);
				MstSettingData.goldWeakRate = sheet.GetFloat (3, 19, address);
				MstSettingData.silverStrongRate = sheet.GetFloat (3, 20, address);
				MstSettingData.silverWeakRate = sheet.GetFloat (3, 21, address);
				MstSettingData.copperStrongRate = sheet.GetFloat (3, 22, address);
				MstSettingData.copperWeakRate = sheet.GetFloat (3, 23, address);
				MstSettingData.hideSleepRecover = sheet.GetFloat (3, 24, address);
				MstSettingData.speedUpBackstrokeNum = sheet.GetFloat (3, 25, address);
				MstSettingData.speedResetComboNum = sheet.GetFloat (3, 26, address);

				address = "GameLevel";
				// Table records start at position 3: iMax is GetRowMax minus 2 and record i2 is
				// read at i2 + 3, so a GetRowMax of 12 gives iMax 10 and reads 3 through 12; a
				// result of 2 or less yields an empty list.
				iMax = sheet.GetRowMax (address) - 2;
				MstGameLevelDataList = new List<ExcelMaster.GameLevelData>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.GameLevelData ();

					data.id = sheet.GetInteger (2, i2 + 3, address);
					data.backstroke = sheet.GetInteger (3, i2 + 3, address);
					data.ballSpeedCoefficient = sheet.GetFloat (4, i2 + 3, address);
					data.sleepUpParam = sheet.GetFloat (5, i2 + 3, address);
					data.waitMotionSpeed = sheet.GetFloat (6, i2 + 3, address);

					MstGameLevelDataList.Add(data);
				}

				address = "ComboLevel";
				iMax = sheet.GetRowMax (address) - 2;
				MstComboLevelDataList = new List<ExcelMaster.ComboLevelData>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.ComboLevelData ();

					data.id = sheet.GetInteger (2, i2 + 3, address);
					data.combo = sheet.GetInteger (3, i2 + 3, address);
					data.magnification = sheet.GetFloat (4, i2 + 3, address);

					MstComboLevelDataList.Add(data);
				}
			}
			if (texts [count] == "BallParams") {
				sheet.SetLoadAsset (item);
				address = "Params";
				iMax = sheet.GetRowMax (address) - 2;
				MstBallDataList = new List<ExcelMaster.BallData>();
				// Each ball record takes its seven fields from fixed first arguments 2 through 8.
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.BallData ();

					data.id = sheet.GetInteger (2, i2 + 3, address);
					data.name = sheet.GetString (3, i2 + 3, address);
					data.life = sheet.GetInteger (4, i2 + 3, address);
					data.score = sheet.GetInteger (5, i2 + 3, address);
					data.basespeed = sheet.GetFloat (6, i2 + 3, address);
					data.magnification = sheet.GetFloat (7, i2 + 3, address);
					data.percent = sheet.GetInteger (8, i2 + 3, address);
					MstBallDataList.Add(data);
				}
			}
			if (texts [count] == "RacketParams") {

				sheet.SetLoadAsset (item);

				address = "RacketParams";
				iMax = sheet.GetRowMax (address) - 2;
				MstItemDataList = new List<ExcelMaster.ItemMstData>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.ItemMstData ();
					data.id = sheet.GetInteger (2, i2 + 3, address);
					data.name = sheet.GetString (3, i2 + 3, address);
					data.scorecross = sheet.GetFloat (4, i2 + 3, address);
					data.getupdown = sheet.GetFloat (5, i2 + 3, address);
					data.perfecttimeadd = sheet.GetFloat (6, i2 + 3, address);
					data.pawnrate = sheet.GetInteger (7, i2 + 3, address);
					data.imgname = sheet.GetString (8, i2 + 3, address);
					data.getrewardtype = sheet.GetInteger (9, i2 + 3, address);
					MstItemDataList.Add(data);
				}
			}
			if (texts [count] == "TextParams") {
				sheet.SetLoadAsset (item);
				address = "TextParams";
				// This sheet is read the other way round: GetCellMax sets the count, the first
				// argument advances per record (3 + i2) and the second stays at 3 through 14 for
				// the twelve texts.
				iMax = sheet.GetCellMax (address) - 2;
				MstTextDataList = new List<ExcelMaster.TextMstData>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.TextMstData ();

					// Each <br> marker becomes the platform newline; the indexes used here must
					// stay within the array sizes 5, 5 and 2 that TextMstData allocates.
					data.level_up_text [0] = sheet.GetString (3 + i2, 3, address).Replace ("<br>", System.Environment.NewLine);
					data.level_up_text [1] = sheet.GetString (3 + i2, 4, address).Replace ("<br>", System.Environment.NewLine);
					data.level_up_text [2] = sheet.GetString (3 + i2, 5, address).Replace ("<br>", System.Environment.NewLine);
					data.level_up_text [3] = sheet.GetString (3 + i2, 6, address).Replace ("<br>", System.Environment.NewLine);
					data.level_up_text [4] = sheet.GetString (3 + i2, 7, address).Replace ("<br>", System.Environment.NewLine);
					data.score_up_text [0] = sheet.GetString (3 + i2, 8, address).Replace ("<br>", System.Environment.NewLine);
					data.score_up_text [1] = sheet.GetString (3 + i2, 9, address).Replace ("<br>", System.Environment.NewLine);
					data.score_up_text[2] = sheet.GetString (3 + i2, 10, address).Replace ("<br>", System.Environment.NewLine);
					data.score_up_text[3] = sheet.GetString (3 + i2, 11, address).Replace ("<br>", System.Environment.NewLine);
					data.score_up_text[4] = sheet.GetString (3 + i2, 12, address).Replace ("<br>", System.Environment.NewLine);
					data.miss_text[0] = sheet.GetString (3 + i2, 13, address).Replace ("<br>", System.Environment.NewLine);
					data.miss_text[1] = sheet.GetString (3 + i2, 14, address).Replace ("<br>", System.Environment.NewLine);
					MstTextDataList.Add(data);
				}
			}

			if (texts [count] == "CollectionParams") {
				// _DLog has an empty body, so these calls only build their strings and print
				// nothing.
				_DLog("LoadExcelData LoadAssetFromAssetLoader CollectionParams");
				sheet.SetLoadAsset (item);
				_DLog("LoadExcelData CollectionParams");

				address = "Info";
				iMax = sheet.GetRowMax (address) - 2;
				MstCollectionInfoEntityList = new List<ExcelMaster.MstCollectionInfoEntity>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.MstCollectionInfoEntity ();
					data.id = sheet.GetInteger (2, i2 + 3, address);
					data.releaseid = sheet.GetInteger (3, i2 + 3, address);
					data.imgfilename = sheet.GetString (4, i2 + 3, address);
					data.imgsentencename = sheet.GetString (5, i2 + 3, address);
					MstCollectionInfoEntityList.Add(data);

					_DLog("mstCollectionInfoEntity "+data.toString());
				}

				address = "Clear";
				iMax = sheet.GetRowMax (address) - 2;
				MstCollectionClearEntityList = new List<ExcelMaster.MstCollectionClearEntity>();
				for (int i2 = 0; i2 < iMax; i2++) {
					var data = new ExcelMaster.MstCollectionClearEntity ();
					data.id = sheet.GetInteger (2, i2 + 3, address);
					// Both scores use GetLong to fill the long fields of the entity.
					data.score = sheet.GetLong (3, i2 + 3, address);
					data.combo = sheet.GetInteger (4, i2 + 3, address);
					data.gameplayCount = sheet.GetInteger (5, i2 + 3, address);
					data.charachangeflag = sheet.GetInteger (6, i2 + 3, address);
					data.charachangescore = sheet.GetLong (7, i2 + 3, address);
					data.openmessage = sheet.GetString (8, i2 + 3, address);
					MstCollectionClearEntityList.Add(data);
					_DLog("MstCollectionClearEntity "+data.toString());
				}
			}

			count++;

		}

		// Returns true whatever names matched, including when none did.
		return true;
	}
		
	/// <summary>
	/// Returns the first entry whose id matches, or null when none does; throws
	/// NullReferenceException if Load never filled the list.
	/// </summary>
	public static ExcelMaster.MstCollectionInfoEntity GetMstCollectionInfoEntity(int id)
	{
		return MstCollectionInfoEntityList.Find( x => x.id == id );

	}

	/// <summary>
	/// Same lookup over the Clear list, matched against the Clear entry's own id.
	/// </summary>
	public static ExcelMaster.MstCollectionClearEntity GetMstCollectionClearEntity(int id)
	{
		return MstCollectionClearEntityList.Find( x => x.id == id );

	}
		
	/// <summary>
	/// Looks up the clear condition by the info entry's releaseid, not its id. Throws if
	/// masterInfoEntity is null.
	/// </summary>
	public static bool TryGetMstCollectionClearEntity(ExcelMaster.MstCollectionInfoEntity masterInfoEntity, out ExcelMaster.MstCollectionClearEntity outentity)
	{

		// Find returns the first match, so duplicate ids in the Clear list resolve to the earliest
		// row.
		outentity = MstCollectionClearEntityList.Find( x => x.id == masterInfoEntity.releaseid );

		if(outentity != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Messages passed here are discarded.
	/// </summary>
	static void _DLog(string msg)
	{
	}
}
