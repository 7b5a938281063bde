/*
 * Defines the record types that ExcelMasterData.Load fills from spreadsheet cells: one class per
 * sheet table plus a single settings record. Each is a set of public fields with a toString that
 * joins label:value pairs for logging. Those pairs run together with no separator. TextMstData
 * instead holds three fixed-size string arrays that Load writes by index.
 */
namespace ExcelMaster {
	public class SettingData
	{
		public float initialInterval; //初期状態
		public float minimumInterval; //最速の間隔 ショットの間隔がこれを切らないようにしないと
		public float subInterval; //ボールがX減るごとに減算される
		public int addScoreByDifficulty; //難易度によるスコア加算量
		public float goodMagnification; //おしい！の倍率
		public float perfectMagnification; //ナイス！の倍率
		public float maxHideTime; //寝ていられる時間
		public float rehideTime; //もう一回寝られるまでの時間
		public float missSleepUpNum;   //置かれるとSleepUp(HitBack回数の増減)
		public float rollingBorder;   //左端からの値でこれ以上足を伸ばすとローリングしたことになる
		public float harfAsleepBorder;  //↑そして横軸がこれを越すと着地失敗の判定とする
		public float rollingPenalty; //ペナルティのSleepUp値セット加算値
		public float harfAsleepPenalty; //ペナルティのSleepUp値セットを減らす加算地
		public float rollingProbability; //ローリングの都合上101分のI14になる計算を少し調整
		public float subBallInterval; //連続して打ち返すとボールがh変わる
		public float goldStrongRate;
		public float goldWeakRate;
		public float silverStrongRate;
		public float silverWeakRate;
		public float copperStrongRate;
		public float copperWeakRate;
		public float hideSleepRecover;
		public float speedUpBackstrokeNum;

		public float speedResetComboNum;
		/// <summary>
		/// Only the first two settings are included: initialInterval 2 and minimumInterval 1 give
		/// "initialInterval:2minimumInterval:1".
		/// </summary>
		public string toString()
		{
			string ret = string.Empty;

			ret += "initialInterval:" + this.initialInterval;

			ret += "minimumInterval:" + this.minimumInterval;

			return ret;
		}

	}
	public class GameLevelData
	{
		public int id;
		public int backstroke;
		public  float ballSpeedCoefficient;
		public float sleepUpParam;
		public float waitMotionSpeed;

		/// <summary>
		/// Pairs are joined with no separator, so id 1 and backstroke 3 start the string as
		/// "id:1backstroke:3".
		/// </summary>
		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "backstroke:" + this.backstroke;

			ret += "ballSpeedCoefficient:" + this.ballSpeedCoefficient;

			ret += "sleepUpParam:" + this.sleepUpParam;

			ret += "waitMotionSpeed:" + this.waitMotionSpeed;

			return ret;
		}
	}
	public class ComboLevelData
	{
		public int id;
		public int combo;
		public  float magnification;

		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "combo:" + this.combo;

			ret += "magnification:" + this.magnification;

			return ret;
		}
	}
	public class BallData
	{
		public  int id;
		public string name;
		public int life;
		public  int score;
		public  float basespeed;
		public float magnification;
		public  int percent;

		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "name:" + this.name;

			ret += "life:" + this.life;

			ret += "score:" + this.score;

			ret += "basespeed:" + this.basespeed;

			ret += "magnification:" + this.magnification;

			ret += "percent:" + this.percent;

			return ret;
		}

	}
	public class ItemMstData
	{
		public  int id;
		public string name;
		public float scorecross;
		public float getupdown;
		public float perfecttimeadd;
		public int pawnrate;
		public  string imgname;
		public int getrewardtype;

		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "name:" + this.name;

			ret += "scorecross:" + this.scorecross;

			ret += "getupdown:" + this.getupdown;

			ret += "perfecttimeadd:" + this.perfecttimeadd;

			ret += "pawnrate:" + this.pawnrate;

			ret += "imgname:" + this.imgname;

			ret += "getrewardtype:" + this.getrewardtype;

			return ret;
		}

	}
	public class TextMstData
	{
		/// <summary>
		/// Sizes 5, 5 and 2 match the indexes Load writes; writing a higher index would throw
		/// IndexOutOfRangeException.
		/// </summary>
		public string[] level_up_text = new string[5];
		public string[] score_up_text = new string[5];
		public string[] miss_text = new string[2];

		/// <summary>
		/// Returns an empty string; none of the arrays is included.
		/// </summary>
		public string toString(){
			string ret = string.Empty;
			return ret;
		}
	}
	public class MstCollectionInfoEntity
	{
		public  int id;
		/// <summary>
		/// TryGetMstCollectionClearEntity looks this value up as an id in the Clear list, linking
		/// an info entry to its Clear entry.
		/// </summary>
		public  int releaseid;
		public  string imgfilename;
		public  string imgsentencename;

		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "releaseid:" + this.releaseid;

			ret += "imgfilename:" + this.imgfilename;

			ret += "imgsentencename:" + this.imgsentencename;

			return ret;
		}

	}
	public class MstCollectionClearEntity
	{
		public  int id;
		/// <summary>
		/// Both score fields are long, and Load reads them with GetLong.
		/// </summary>
		public  long score;
		public  int combo;
		public  int gameplayCount;
		public  int charachangeflag;
		public  long charachangescore;
		public  string openmessage;
		public string toString()
		{
			string ret = string.Empty;

			ret += "id:" + this.id;

			ret += "score:" + this.score;

			ret += "combo:" + this.combo;

			ret += "gameplayCount:" + this.gameplayCount;

			ret += "charachangeflag:" + this.charachangeflag;

			ret += "charachangescore:" + this.charachangescore;

			ret += "openmessage:" + this.openmessage;

			return ret;
		}

	}
}
