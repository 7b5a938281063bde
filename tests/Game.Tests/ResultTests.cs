/*
 * Tests the result scene. A game played from the title with a given number of Perfects, followed
 * by misses until no lives are left, leads to one of three menus: hi score, normal, or reward.
 * That choice depends on the hi score and on whether PlayCount is odd. The tests read score digits
 * from the menu sprites and tap its buttons. They check that a collection entry opens at five
 * plays, that a movie or SNS share grants a racket the next game uses up, and which URLs the share
 * buttons open, by capturing console output.
 */
using AlviZa;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ResultTests
	{
		/// <summary>
		/// Result menus sit under this menuSprite path; Tap puts a "*" segment between it and the
		/// button name.
		/// </summary>
		const string Menu = "ResultScene/UI Root/Camera/menuSprite/";
		const string Dialog = "CommonUI/OverlayController/OverlayChildPanel/OpenCollectionDialog";

		/// <summary>A game from the title: some Perfect throws, then misses until game over, up to the result's menus.</summary>
		static string PlayAGame(int perfects)
		{
			Play.Start();
			long score = 0;
			for (var i = 0; i < perfects; i++) score += (long)(Play.Throw("I").Score * 1.5f);
			while (Play.Game.Life > 0) Play.Throw(null);
			Player.Wait(7f);
			return score.ToString();
		}

		static void Tap(string button)
		{
			Player.Command("send \"" + Menu + "*/" + button + "\" OnClick");
			Player.Wait(1.5f);
		}

		static string Digits(string menu, string number)
		{
			var digits = "";
			// Each sprite name is put in front of the digits read so far, so the order is
			// reversed; for example, sprites read as "4", "3", "2", "1" give "1234".
			foreach (var sprite in GameObject.Find(Menu + menu + "/" + number).GetComponentsInChildren<UISprite>())
				digits = sprite.spriteName + digits;
			return digits;
		}

		[Fact]
		public void HiScoreShowsItsMenuThenTheRewardMenuWhoseTitleButtonChangesToTheTitleOnce()
		{
			Play.Title();
			// A fresh save has a hi score of 0, so the first game shows the hi-score menu.
			var score = PlayAGame(1);
			Assert.Contains("Analytics screenview: Result1", Harness.Logged);
			Assert.Contains("Sound.Play(jingle_hiscore)", Harness.Logged);
			Assert.Equal(score, Digits("menu_resultscoreover", "number_00_l_blue0"));

			Tap("button_next");
			Assert.Contains("Analytics event: Result1/NextButton/MainScreen/0", Harness.Logged);
			// The first game's PlayCount is odd: the reward variant, its movie button hidden with no movie ready.
			Assert.Equal(score, Digits("menu_resultscorereward", "number_01_l_blue0"));
			Assert.Null(GameObject.Find(Menu + "menu_resultscorereward/button_moviewatch"));
			Assert.Contains("Ad: no interstitial ready (id 3)", Harness.Logged);

			Tap("button_title");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("TitleScene"));
			Assert.Null(GameObject.Find("ResultScene"));
			Assert.DoesNotContain(Harness.Logged, line => line.Contains("is pending"));
			// The hi-score menu's delayed BGM went with it: the reward menu's and the title's only.
			Player.Wait(3f);
			// From the hi-score jingle on, the menu BGM plays exactly twice, once for the reward
			// menu and once for the title.
			var hiScore = Harness.Logged.IndexOf("Sound.Play(jingle_hiscore)");
			Assert.Equal(2, Harness.Logged.GetRange(hiScore, Harness.Logged.Count - hiScore).FindAll(line => line == "Sound.Play(bgm_menu)").Count);
		}

		[Fact]
		public void NormalMenuWithoutHiScoreRetriesThroughTheInterstitialIntoTheNextGame()
		{
			Play.Title();
			// The high hi score rules out the hi-score menu, and starting from PlayCount 1 makes
			// this the second game, an even count, so the normal menu shows.
			PlayerData.HiScore = 100000;
			PlayerData.PlayCount = 1;
			var score = PlayAGame(2);
			Assert.Contains("Analytics screenview: Result2", Harness.Logged);
			Assert.Equal(score, Digits("menu_resultscorenormal", "number_00_l_blue0"));
			Assert.Equal("100000", Digits("menu_resultscorenormal", "number_01_l_blue0"));

			Harness.Logged.Clear();
			Tap("button_retry");
			// The retry logs its event, then the decision sound, then the interstitial check, in
			// that order.
			Assert.Equal(new[] { "Analytics event: Result2/RetryButton/MainScreen/0", "Sound.Play(se_decision)", "Ad: no interstitial ready (id 3)" },
				Harness.Logged.GetRange(0, 3));
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("GameScene"));
			Assert.Null(GameObject.Find("ResultScene"));
		}

		/// <summary>The third entry opens at 5 plays: a save with two entries open and 4 plays.</summary>
		static void PlayTheFifthGame()
		{
			Play.Title();
			PlayerData.HiScore = 100000;
			PlayerData.GoalCollectionIndex = 2;
			PlayerData.PlayCount = 4;
			PlayAGame(0);
			Assert.NotNull(GameObject.Find(Dialog));
		}

		[Fact]
		public void GameMeetingTheNextEntrysConditionOpensItShowsItsDialogAndSavesIt()
		{
			PlayTheFifthGame();
			Assert.Equal("コレクション3を手に入れた！\nコレクション画面で見てみよう", GameObject.Find(Dialog + "/MessageLabel").GetComponent<UILabel>().text);

			Player.Command("send " + Dialog + "/CloseButtonPrefab OnClick");
			Player.Wait(1f);
			Assert.Null(GameObject.Find(Dialog));
			Assert.Contains("Analytics event: Result2/CloseButton/CollectionDialog/0", Harness.Logged);

			// The in-memory values are cleared so that Load must show the saved unlock: entry
			// index 2 is open, index 3 is not, and the goal has moved on to 3.
			PlayerData.CollectionSaveData = null;
			PlayerData.GoalCollectionIndex = 0;
			PlayerData.Load();
			Assert.True(PlayerData.CollectionSaveData[2].opened);
			Assert.False(PlayerData.CollectionSaveData[3].opened);
			Assert.Equal(3, PlayerData.GoalCollectionIndex);

			Tap("button_title");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("TitleScene"));
		}

		[Fact]
		public void UnlockDialogClosedByItsCoverLetsTheResultGoOn()
		{
			PlayTheFifthGame();
			// Tapping the black cover also closes the dialog.
			Player.Command("send CommonUI/OverlayController/OverlayChildPanel/BlackCoverPrefab(Clone) OnClick");
			Player.Wait(1f);
			Assert.Null(GameObject.Find(Dialog));

			Tap("button_title");
			Player.Wait(1f);
			Assert.NotNull(GameObject.Find("TitleScene"));
		}

		[Fact]
		public void RewardMovieWatchedToItsEndGrantsARacketThatTheNextGameUses()
		{
			Play.Title();
			var movies = MovieRewardCallTask.GetInstance().adfmgr.myAdfurikunMovieManager;
			// Marking the reward utility as prepared makes a movie available, so the movie button
			// appears.
			movies.adfurikunRewardUtility.prepared = true;
			PlayerData.HiScore = 100000;
			PlayAGame(0);

			Tap("button_moviewatch");
			Assert.Contains("Analytics event: Result2/AnimationButton/MainScreen/0", Harness.Logged);
			Assert.True(movies.PlayPrepared);
			// Finish stands for the movie playing to its end, which grants the racket.
			movies.Finish();
			Player.Wait(1f);
			var racket = PlayerData.RacketType;
			var item = ExcelMasterData.MstItemDataList.Find(e => e.id == racket);
			// A movie reward gives a racket whose getrewardtype is 1.
			Assert.Equal(1, item.getrewardtype);
			const string dialog = Menu + "menu_dialog_racket/";
			Assert.Equal("ラケットをゲットした！\n" + item.name + "を手に入れた！\n次のゲームで使えるよ！", GameObject.Find(dialog + "text_00").GetComponent<UILabel>().text);
			Assert.Equal(item.imgname, GameObject.Find(dialog + "img_racket").GetComponent<UISprite>().spriteName);

			Player.Command("send \"" + dialog + "button_return\" OnClick");
			Player.Wait(2f);
			Assert.NotNull(GameObject.Find("TitleScene"));
			// Load restores the saved racket after it is set to -1 in memory.
			PlayerData.RacketType = -1;
			PlayerData.Load();
			Assert.Equal(racket, PlayerData.RacketType);

			Play.Start();
			Assert.Equal(-1, PlayerData.RacketType);
			// The dialog index is (racket - 1) % 3; for example, racket 4 uses index 0.
			Assert.Contains(Play.Game.ItemDialogRoot[(racket - 1) % 3].GetComponentsInChildren<UILabel>(true)[0].text, new[] { "金のラケット利用！\nスコア2倍！", "銀のラケット利用！\n当たり判定1.5倍！", "銅のラケット利用！\n寝ている人が\n起きづらくなった！" });
		}

		const string Sns = "snsbase/menu_resultscoresnsbutton/";

		/// <summary>The text of the URL that a tap on the SNS button opens (Application.OpenURL prints it), unescaped.</summary>
		static string Share(string button, string prefix)
		{
			// OpenURL's output goes to the console, so console output is captured around the tap
			// and the original writer is put back afterwards.
			var output = new System.IO.StringWriter();
			var standard = System.Console.Out;
			System.Console.SetOut(output);
			Tap(Sns + button);
			System.Console.SetOut(standard);
			var line = "Application.OpenURL " + prefix;
			foreach (var printed in output.ToString().Split('\n'))
				if (printed.StartsWith(line)) return System.Uri.UnescapeDataString(printed.Substring(line.Length).TrimEnd('\r'));
			return null;
		}

		[Fact]
		public void FirstTwitterShareOpensTheIntentWithRallyAndScoreAndGrantsARacketTheNextGameUses()
		{
			Play.Title();
			// Twenty-five Perfects reach the score of at least 1000 that the share checks.
			PlayAGame(25);
			Assert.True(PlayerData.Score >= 1000);
			// The game also opens a collection entry, whose dialog is closed before the result
			// menus are used.
			Player.Command("send CommonUI/OverlayController/OverlayChildPanel/OpenCollectionDialog/CloseButtonPrefab OnClick");
			Player.Wait(1f);
			Tap("button_next");

			// The score is written with thousands separators by "#,0"; for example, 1234 becomes
			// "1,234".
			Assert.Equal("ラリー" + PlayerData.RarryCount + "回、スコア" + PlayerData.Score.ToString("#,0") + "点！寝ている人を起こさずに打ち返せる？ http://rdrct.it/denkyutennis #サンプルちゃんねる #トミック",
				Share("button_snstwitter", "https://twitter.com/intent/tweet?text="));
			Assert.Contains("Analytics event: Result2/TwitterButton/MainScreen/0", Harness.Logged);
			Assert.True(PlayerData.TwitterRewarded);

			// 180 frames after the share, the racket dialog with an SNS reward racket.
			const string dialog = Menu + "menu_dialog_racket";
			// The racket dialog is not there right after the share, but two seconds later it is.
			Assert.Null(GameObject.Find(dialog));
			Player.Wait(2f);
			Assert.NotNull(GameObject.Find(dialog));
			var racket = PlayerData.RacketType;
			// An SNS reward gives a racket whose getrewardtype is 2.
			Assert.Equal(2, ExcelMasterData.MstItemDataList.Find(e => e.id == racket).getrewardtype);

			Player.Command("send \"" + dialog + "/button_return\" OnClick");
			Player.Wait(2f);
			Assert.NotNull(GameObject.Find("TitleScene"));
			Play.Start();
			Assert.Equal(-1, PlayerData.RacketType);
			// racket % 3 picks the mini racket's message: 1 for gold, 2 for silver, 0 for bronze.
			Assert.Equal(racket % 3 == 1 ? "金のラケットミニ利用！\nスコア1.5倍！" : racket % 3 == 2 ? "銀のラケットミニ利用！\n当たり判定1.2倍！" : "銅のラケットミニ利用！\n寝ている人が\n起きづらくなった！",
				Play.Game.ItemDialogRoot[(racket - 1) % 3].GetComponentsInChildren<UILabel>(true)[0].text);
		}

		[Fact]
		public void LineAndReviewOpenTheirPagesAndSharesAlreadyRewardedGrantNothing()
		{
			Play.Title();
			// Both shares are marked as already rewarded, so tapping them opens their pages
			// without granting a racket.
			PlayerData.LineRewarded = true;
			PlayerData.ReviewRewarded = true;
			PlayerData.HiScore = 100000;
			PlayAGame(1);

			Assert.Equal("ラリー1回、スコア" + PlayerData.Score + "点だったよ！寝ている人を起こさずに打ち返せる？ http://rdrct.it/denkyutennis",
				Share("button_snsline", "http://line.naver.jp/R/msg/text/"));
			Assert.NotNull(Share("button_snsreview", "https://play.google.com/store/apps/details?id="));
			Assert.Contains("Analytics event: Result2/LineButton/MainScreen/0", Harness.Logged);
			Assert.Contains("Analytics event: Result2/ReviewButton/MainScreen/0", Harness.Logged);

			Player.Wait(4f);
			// Four seconds later there is still no racket dialog, and RacketType is still -1.
			Assert.Null(GameObject.Find(Menu + "menu_dialog_racket"));
			Assert.Equal(-1, PlayerData.RacketType);
		}
	}
}
