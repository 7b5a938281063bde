/*
 * Drives real games through the Play helpers, which stand in for the animation events, trigger
 * contacts and touches that a device would send. A ball is created from the opponent's active
 * child, then it may hit a ring collider for the current difficulty, be tapped, and be ended, one
 * frame at a time. GameTests starts each test at ON_GAME. The tests cover scoring by ring, lives,
 * level and combo rows, effect pooling, game over and saving, hide mode, the sleeper, and pause.
 * SleeperTests and RacketTests change the master data or the save before Start so that the game
 * reads the changed values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Plays the game from the title's start button, sending what the clips, physics and touches would.</summary>
	static class Play
	{
		/// <summary>
		/// The game scene's shared instance, which all the helpers and asserts read.
		/// </summary>
		public static GameScene Game { get { return GameScene.Instance; } }

		/// <summary>A new process's boot, up to its title with the tutorial already seen.</summary>
		public static void Title()
		{
			// Rerunning PlayerData's static initializer puts its static fields back to their
			// initial values, as in a new process, before the save is deleted.
			typeof(PlayerData).TypeInitializer.Invoke(null, null);
			PlayerData.CollectionSaveData = null;
			Harness.FreshStart("BootScene");
			Player.Wait(0.2f);
			Player.Command("send SplashScene OnTapScreen");
			Player.Wait(1f);
			// Marking the tutorial as seen makes the start button go straight into the game.
			Harness.Reset(typeof(TitleScene), "mGameTutorialDisplayed", true);
		}

		/// <summary>The title's start button, up to ON_GAME.</summary>
		public static void Start()
		{
			Player.Command("send TitleScene OnClickGameStartButton");
			Player.Wait(2.5f);
		}

		public static GameObject ActiveChild(GameObject g)
		{
			// Returns the first active child of g; First throws if g has no active child.
			return g.transform.Cast<Transform>().First(c => c.gameObject.activeSelf).gameObject;
		}

		/// <summary>The opponent's CreateBall event; the ball flies from the next frame.</summary>
		public static Ball CreateBall()
		{
			ActiveChild(GameObject.Find("GameScene/OpponentRoot/Opponent(Clone)")).SendMessage("OnAnimationEvent", "CreateBall");
			Player.Wait(0.1f);
			// The newest ball is the last one in ActiveBallList.
			return Game.ActiveBallList.Last();
		}

		/// <summary>
		/// The opponent's CreateBall event; once the ball flies, its trigger on its target's ring
		/// ("I" inner, "O" outer, null none), a tap on its TouchCollider, and its End event.
		/// </summary>
		public static Ball Throw(string ring, bool end = true)
		{
			var ball = CreateBall();
			var body = ActiveChild(ball.gameObject).transform.Find("BallTransform");
			if (ring != null)
			{
				var col = GameObject.Find("GameScene/Colliders" + Game.DifficultyLevel + "/Col_" + ring + "_" + ball.TargetId);
				body.Find("HanteiCollider").SendMessage("OnTriggerEnter2D", col.GetComponent<Collider2D>());
			}
			// The press on the TouchCollider is the player's return; the End event then closes the
			// ball's flight.
			body.Find("TouchCollider").SendMessage("OnPress", true);
			// With end false, a missed ball stays in play with its clip still running.
			if (end) body.SendMessage("OnAnimationEvent", "End");
			// One frame lets the game act on these messages before the caller checks the result.
			Player.Step();
			return ball;
		}

		public static string Digit(string numerics, int column)
		{
			// Column 0 is the ones digit; for example, a score ending in 7 shows "7" in Columns0.
			return GameObject.Find("GameScene/" + numerics + "/Columns" + column).GetComponent<UISprite>().spriteName;
		}
	}

	public class GameTests
	{
		public GameTests()
		{
			Play.Title();
			Play.Start();
		}

		[Fact]
		public void StartPreloadsThePoolsAndTheOpponentAttacksAfterItsInterval()
		{
			Assert.Equal(GameScene.GameStatus.ON_GAME, Play.Game.GameState);
			// The game field holds ten children as soon as the game starts.
			Assert.Equal(10, GameObject.Find("GameScene/GameFieldRoot").transform.childCount);
			Assert.Contains("Analytics screenview: GamePlay", Harness.Logged);
			Assert.Contains("Sound.Play(jingle_gamestart)", Harness.Logged);
			Assert.Contains("Sound.Play(bgm_game1)", Harness.Logged);

			// Start (1 s), then the first interval: initialInterval less minimumInterval (1.4 s).
			var thrower = GameObject.Find("GameScene/OpponentRoot/Opponent(Clone)").GetComponentInChildren<Animator>();
			Player.Wait(1.5f);
			Assert.Equal(Animator.StringToHash("Base Layer.Char01Shoot"), thrower.GetCurrentAnimatorStateInfo(0).nameHash);
		}

		[Fact]
		public void InnerRingIsPerfectOuterRingGoodAndElseMissWithComboAndScoreFromTheMaster()
		{
			var perfect = Play.Throw("I");
			// A Perfect scores the ball's Score times 1.5, truncated to a whole number by the cast
			// to long.
			long score = (long)(perfect.Score * 1.5f);
			Assert.Equal(score.ToString(), Play.Game.ScoreText.Text);
			Assert.Contains("Sound.Play(se_shot1)", Harness.Logged);
			// A single return leaves the combo text hidden.
			Assert.False(Play.Game.ComboText.gameObject.activeSelf);

			var good = Play.Throw("O");
			score += good.Score;
			Assert.Equal(score.ToString(), Play.Game.ScoreText.Text);
			// After two returns, the combo and the backstroke both show 2 in their ones digit.
			Assert.Equal("2", Play.Digit("ComboText", 0));
			Assert.Equal("2", Play.Digit("BackstrokeText", 0));
			Assert.Equal((score % 10).ToString(), Play.Digit("ScoreText", 0));

			var miss = Play.Throw(null);
			// The game starts with 3 lives, and the miss takes away the ball's LifeDamage.
			Assert.Equal(3 - miss.LifeDamage, Play.Game.Life);
			Assert.False(Play.Game.ComboText.gameObject.activeSelf);
			Assert.Equal(score.ToString(), Play.Game.ScoreText.Text);
			Assert.Contains("Sound.Play(se_shot2)", Harness.Logged);
			// The expected sleep is written as 2 * 2 + 10, which is 14.
			Assert.Equal(2 * 2 + 10, Play.Game.Sleeper.Sleep);
		}

		[Fact]
		public void UnreturnedBallCostsItsLifeAndTheRallyReachingTheBackstrokeRaisesTheLevel()
		{
			var flying = Play.CreateBall();
			// Ending the flight without a ring contact or a tap counts as an unreturned ball.
			Play.ActiveChild(flying.gameObject).transform.Find("BallTransform").SendMessage("OnAnimationEvent", "End");
			Player.Step();
			Assert.Equal(3 - flying.LifeDamage, Play.Game.Life);
			Assert.Empty(Play.Game.ActiveBallList);

			// The first level row's backstroke value is how many Perfects it takes to reach level
			// 1.
			for (var i = 0; i < ExcelMasterData.MstGameLevelDataList[0].backstroke; i++) Play.Throw("I");
			Assert.Equal(1, Play.Game.DifficultyLevel);
			// At the new level the collider set changes from Colliders0 to Colliders1.
			Assert.True(GameObject.Find("GameScene/Colliders1") != null && GameObject.Find("GameScene/Colliders0") == null);
		}

		[Fact]
		public void TheLastLevelAndComboRowsAreKeptOnceReached()
		{
			// Cutting both lists down to their first row leaves no next level or combo row to move
			// on to.
			ExcelMasterData.MstGameLevelDataList.RemoveRange(1, ExcelMasterData.MstGameLevelDataList.Count - 1);
			ExcelMasterData.MstComboLevelDataList.RemoveRange(1, ExcelMasterData.MstComboLevelDataList.Count - 1);
			// A single row of each: its backstroke (10) and combo (10) are reached, and the game goes on at that row.
			long score = 0;
			// Throws 1 to 9 score the base only; throws 10 and 11 (i = 9 and 10) also add
			// addScoreByDifficulty before the 1.5 multiplier.
			for (var i = 0; i < 11; i++) score += (long)((Play.Throw("I").Score + (i < 9 ? 0 : ExcelMasterData.MstSettingData.addScoreByDifficulty)) * 1.5f);
			// With only one row, the level stays at 0.
			Assert.Equal(0, Play.Game.DifficultyLevel);
			Assert.Equal(score.ToString(), Play.Game.ScoreText.Text);
		}

		[Fact]
		public void PerfectsFasterThanTheirEffectsEndReuseTheOldestEffect()
		{
			// 11 Perfects within a second: the 10 effects are all still playing at the 11th.
			var thrower = Play.ActiveChild(GameObject.Find("GameScene/OpponentRoot/Opponent(Clone)"));
			// Every ball in this loop gets the inner ring of target 0 at level 0.
			var col = GameObject.Find("GameScene/Colliders0/Col_I_0").GetComponent<Collider2D>();
			for (var i = 0; i < 11; i++)
			{
				thrower.SendMessage("OnAnimationEvent", "CreateBall");
				Player.Step();
				var body = Play.ActiveChild(Play.Game.ActiveBallList.Last().gameObject).transform.Find("BallTransform");
				body.Find("HanteiCollider").SendMessage("OnTriggerEnter2D", col);
				body.Find("TouchCollider").SendMessage("OnPress", true);
			}
			// The combo of 11 shows as "1" in the tens column and "1" in the ones column, so the
			// 11th effect was served while the other ten were still running.
			Assert.Equal("1", Play.Digit("ComboText", 1));
			Assert.Equal("1", Play.Digit("ComboText", 0));
		}

		[Fact]
		public void NoLifeLeftEndsTheGameSavesTheResultsAndChangesToTheResultScene()
		{
			var scored = Play.Throw("I");
			// Only this first throw scores; the misses that follow add nothing, so this value is
			// the final score.
			long score = (long)(scored.Score * 1.5f);
			// Missed balls still playing their Fail clip are in the pool's use at the change.
			while (Play.Game.Life > 0) Play.Throw(null, false);
			Assert.Contains("Sound.Play(jingle_gameover)", Harness.Logged);
			Assert.Equal(GameScene.GameStatus.AFTER_GAME, Play.Game.GameState);

			// Four seconds after the game over, PlayCount is still 0 because it has not been
			// updated yet; two more seconds bring the result scene.
			Player.Wait(4f);
			Assert.Equal(0, PlayerData.PlayCount);
			Player.Wait(2f);
			Assert.NotNull(GameObject.Find("ResultScene"));
			Assert.Null(GameObject.Find("GameScene"));
			Assert.Equal(score, PlayerData.Score);
			// With a fresh save the hi score was 0, so this score beats it.
			Assert.True(PlayerData.HiscoreClearFlag);
			Assert.Equal(1, PlayerData.RarryCount);
			Assert.Equal(1, PlayerData.ComboCount);

			// The in-memory values are zeroed so that Load must bring them back from the save
			// written at game end.
			PlayerData.HiScore = 0;
			PlayerData.PlayCount = 0;
			PlayerData.CollectionScore = 0;
			Assert.True(PlayerData.Load());
			Assert.Equal(score, PlayerData.HiScore);
			Assert.Equal(1, PlayerData.PlayCount);
			Assert.Equal(score, PlayerData.CollectionScore);
		}

		[Fact]
		public void HidingClearsTheBallsUntilReleaseOrTheTimeLimitAndTheGaugeRefills()
		{
			const string hide = "GameScene/HideButton/HideOn";
			// The gauge's fillAmount goes to 0 on a hide and refills from 0 to 1.
			var gauge = GameObject.Find("GameScene/HideButton/Gauge/BarSprite").GetComponent<UISprite>();
			Play.CreateBall();
			Player.Command("send " + hide + " OnPress true");
			Player.Step();
			Assert.True(Play.Game.InHideMode);
			// Entering hide mode clears the ball in flight.
			Assert.Empty(Play.Game.ActiveBallList);
			Assert.Contains("Sound.Play(bgm4)", Harness.Logged);
			Assert.Contains("Analytics event: GamePlay/HideButton/MainScreen/0", Harness.Logged);
			Assert.Equal(0f, gauge.fillAmount);

			Player.Command("send " + hide + " OnPress false");
			Assert.False(Play.Game.InHideMode);
			// Releasing brings back the game BGM as the last sound played.
			Assert.Equal("Sound.Play(bgm_game1)", Harness.Logged.Last(line => line.StartsWith("Sound.Play")));

			// Refilling over rehideTime (5 s): a press before then is ignored.
			Player.Wait(2.5f);
			// Halfway through the 5 s refill, the gauge is near 0.5.
			Assert.InRange(gauge.fillAmount, 0.4f, 0.6f);
			Player.Command("send " + hide + " OnPress true");
			// The gauge is not full yet, so this press does not start a hide.
			Assert.False(Play.Game.InHideMode);
			Player.Wait(3f);
			// By 5.5 s after the release, the gauge is full.
			Assert.Equal(1f, gauge.fillAmount);

			// Held past maxHideTime (3 s), the hide ends by itself.
			Player.Command("send " + hide + " OnPress true");
			Player.Wait(2.9f);
			Assert.True(Play.Game.InHideMode);
			Player.Wait(0.2f);
			Assert.False(Play.Game.InHideMode);
		}

		[Fact]
		public void SleeperWakesAtAHundredAndTheGameIsOver()
		{
			while (Play.Game.GameState == GameScene.GameStatus.ON_GAME) Play.Throw("I");
			// The sleep value stops at 100 when the sleeper wakes.
			Assert.Equal(100f, Play.Game.Sleeper.Sleep);
			Assert.Equal((int)Sleeper.CharaState.WAKE_UP, Play.Game.Sleeper.CharacterStatus);
			// Every throw was a Perfect, so no life was lost and the sleeper's waking alone ended
			// the game.
			Assert.Equal(3, Play.Game.Life);
			Player.Wait(6f);
			Assert.NotNull(GameObject.Find("ResultScene"));
			Assert.True(PlayerData.HiscoreClearFlag);
		}

		[Fact]
		public void PauseStopsTimeAndHoldsTheGameOver()
		{
			// Pausing sets the time scale to 0.
			Player.Command("pause true");
			Assert.Equal(0f, Time.timeScale);
			while (Play.Game.Life > 0) Play.Throw(null);
			Player.Wait(6f);
			Assert.Equal(GameScene.GameStatus.ON_GAME, Play.Game.GameState);
			Assert.DoesNotContain("Sound.Play(jingle_gameover)", Harness.Logged);

			Player.Command("pause false");
			// One frame after unpausing, the game over takes effect.
			Player.Step();
			Assert.Equal(GameScene.GameStatus.AFTER_GAME, Play.Game.GameState);
			Player.Wait(6f);
			Assert.NotNull(GameObject.Find("ResultScene"));
		}
	}

	public class SleeperTests
	{
		[Fact]
		public void ReturnWhileHalfAsleepAddsItsPenaltyAndKeepsTheState()
		{
			Play.Title();
			// The border is changed after Title and before Start, so this game reads the new
			// value.
			ExcelMasterData.MstSettingData.harfAsleepBorder = 60;
			Play.Start();
			const int halfAsleep = (int)Sleeper.CharaState.HALF_ASLEEP;
			while (Play.Game.Sleeper.CharacterStatus != halfAsleep) Play.Throw("I");
			var sleep = Play.Game.Sleeper.Sleep;
			Play.Throw("I");
			// Returning a ball while half asleep raises sleep by at least 10 but keeps it below
			// 99, and the state does not change.
			Assert.InRange(Play.Game.Sleeper.Sleep, sleep + 10f, 99f);
			Assert.Equal(halfAsleep, Play.Game.Sleeper.CharacterStatus);
		}
	}

	public class RacketTests
	{
		[Fact]
		public void SavedRacketIsUsedInOneGameOnly()
		{
			// Gold: score twice.
			Play.Title();
			// The racket has to be in the save before Start for the game to use it.
			PlayerData.RacketType = 1;
			PlayerData.Save();
			Play.Start();
			// Its message showed for 2 s.
			var dialog = Play.Game.ItemDialogRoot[0];
			Assert.Equal("金のラケット利用！\nスコア2倍！", dialog.GetComponentsInChildren<UILabel>(true)[0].text);
			// After the 2.5 s wait in Start, the message is hidden again.
			Assert.False(dialog.activeSelf);
			var ball = Play.Throw("I");
			// The gold racket doubles the Perfect score: Score × 1.5 × 2, truncated.
			Assert.Equal(((long)(ball.Score * 1.5f * 2f)).ToString(), Play.Game.ScoreText.Text);

			PlayerData.RacketType = 0;
			PlayerData.Load();
			// Starting the game used up the racket and saved -1, which Load returns.
			Assert.Equal(-1, PlayerData.RacketType);
		}
	}
}
