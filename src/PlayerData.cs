/*
 * Keeps player progress in static fields and persists part of it through SaveDataUtil under one
 * prefs key. Save copies the persisted fields into a PlayerSaveData record, storing the collection
 * list as a JSON string, and Load copies a stored record back. Score, HiscoreClearFlag,
 * TutorialDisplayed, RarryCount, PlayCharacterType and ComboCount are not in the record, so their
 * values are not written by Save or restored by Load.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

public static class PlayerData
{
	/// <summary>
	/// Persisted shape: field defaults apply only when a new record is built, and CollectionData
	/// carries the collection list as JSON text.
	/// </summary>
	public class PlayerSaveData
	{
		public bool GameTutorialDisplayed = false;
		public bool TwitterRewarded = false;
		public bool LineRewarded = false;
		public bool ReviewRewarded = false;
		public int GoalCollectionIndex = 0;
		public long HiScore = 0;
		public long CollectionScore;
		public int RacketType = -1;
		public string CollectionData;
		public float BgmVolume;
		public float SeVolume;
		public int PlayCount = 0;
		public int InterAdForAppLaunchTimes = 99;
		public int InterAdForPreviousDisplayUnixTime = 0;
	}

	public const string DATA_KEY = "player_data";

	/// <summary>
	/// SaveDataUtil uses the first 16 UTF-8 bytes of the key and the first 32 of the vector;
	/// changing either makes earlier saves fail to load.
	/// </summary>
	private const string AES_KEY = "AES-KEY-PLACEHOLDER-0000000000000000";
	private const string AES_INIT_VECTOR = "AES-IV-PLACEHOLDER-00000000000000000";

	public static bool GameTutorialDisplayed = false;

	public static bool TwitterRewarded = false;

	public static bool LineRewarded = false;
	public static bool ReviewRewarded = false;
	public static int GoalCollectionIndex = 0;
	public static long Score = 0;
	public static long HiScore = 0;
	public static long CollectionScore;
	public static int RacketType = -1;
	public static bool HiscoreClearFlag = false;

	public static bool TutorialDisplayed = false;

	public static int RarryCount = 0;

	public static List<CollectionSaveData> CollectionSaveData;
	public static float BgmVolume;


	public static float SeVolume;


	public static int PlayCount = 0;

	public static int PlayCharacterType = 0;


	public static int ComboCount = 0;

	public static int InterAdForAppLaunchTimes = 99;

	public static int InterAdForPreviousDisplayUnixTime = 0;

	public static bool Load()
	{
		// Returns false and leaves every static at its current value when nothing is stored or
		// unpacking fails.
		var result = false;
		var savedata = SaveDataUtil.LoadDataFromPrefs<PlayerSaveData> (DATA_KEY, AES_KEY, AES_INIT_VECTOR);
		if (savedata != null) {
			result = true;
			HiScore = savedata.HiScore;
			CollectionScore = savedata.CollectionScore;
			RacketType = savedata.RacketType;
			GameTutorialDisplayed = savedata.GameTutorialDisplayed;
			TwitterRewarded = savedata.TwitterRewarded;
			LineRewarded = savedata.LineRewarded;
			ReviewRewarded = savedata.ReviewRewarded;
			GoalCollectionIndex = savedata.GoalCollectionIndex;
			// An empty or missing JSON string gives the default ten entries instead.
			if (!string.IsNullOrEmpty (savedata.CollectionData)) {
				CollectionSaveData = JsonMapper.ToObject<List<global::CollectionSaveData>> (savedata.CollectionData);
			} else {
				CollectionSaveData = global::CollectionData.InitCollectionData ();
			}
			BgmVolume = savedata.BgmVolume;
			SeVolume = savedata.SeVolume;
			PlayCount = savedata.PlayCount;
			InterAdForAppLaunchTimes = savedata.InterAdForAppLaunchTimes;
			InterAdForPreviousDisplayUnixTime = savedata.InterAdForPreviousDisplayUnixTime;
		}
		return result;
	}   

	public static  bool Save(){

		var result = false;
		var savedata = new PlayerSaveData ();
		savedata.HiScore = HiScore;
		savedata.CollectionScore = CollectionScore;
		savedata.RacketType = RacketType;
		savedata.GameTutorialDisplayed = GameTutorialDisplayed;
		savedata.TwitterRewarded = TwitterRewarded;
		savedata.LineRewarded = LineRewarded;
		savedata.ReviewRewarded = ReviewRewarded;
		savedata.GoalCollectionIndex = GoalCollectionIndex;
		// If the list was never set, Save creates the default one and keeps it in the static field
		// too, so the field is non-null afterwards.
		if (CollectionSaveData != null) {
			savedata.CollectionData = JsonMapper.ToJson (CollectionSaveData);
		} else {
			CollectionSaveData = global::CollectionData.InitCollectionData ();
			savedata.CollectionData = JsonMapper.ToJson (CollectionSaveData);
		}
		savedata.BgmVolume = BgmVolume;
		savedata.SeVolume = SeVolume;
		savedata.PlayCount = PlayCount;
		savedata.InterAdForAppLaunchTimes = InterAdForAppLaunchTimes;
		savedata.InterAdForPreviousDisplayUnixTime = InterAdForPreviousDisplayUnixTime;
		// True only when SaveDataToPrefs reports success.
		if( SaveDataUtil.SaveDataToPrefs<PlayerSaveData>( DATA_KEY, savedata, AES_KEY, AES_INIT_VECTOR ) ) {
			result = true;
		}

		return result;
	}


}
