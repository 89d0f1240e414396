// One short test a job (../shared/JOBS.md), played through the host as a player plays it.
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts its own Session, so every case gets a fresh save folder and only the prefs
    /// handed to Session.Start; Session.Seen is a returning player who has seen the intro, the
    /// how-to and the board tutorial.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Job01_StartLoadsTheGameAtMainAndGoesToIntroOnTheFirstRun()
        {
            // Started with no prefs at all, so no Intro key exists yet, and the language check
            // reads the default the game picks, which is English here.
            var game = Session.Start();
            Assert.Contains("== Main", game.View());
            Assert.Contains("BGM: MainBGM", game.View());
            Assert.Equal(SystemLanguage.English, ImageInfoManager.Instance.language);
            // With no Intro key, two seconds on Main are enough for the game to move on to the
            // Intro scene by itself.
            Assert.Contains("== Intro", game.Do("wait 2"));
        }

        [Fact]
        public void Job02_IntroTellsTheStoryAndSkipGoesToMainThenToTheCollectionBook()
        {
            var game = Session.Start();
            // As in Job01, two seconds reach Intro; the following three seconds bring the next
            // page of the story text.
            string intro = game.Do("wait 2");
            Assert.Contains("Sky Island, the legendary island", intro);
            Assert.Contains("Legends say", game.Do("wait 3"));
            Assert.Contains("== Main", game.Do("press Intro.SkipButton"));
            // Skipping records the Intro key, and that key is what keeps later starts on Main.
            Assert.True(PlayerPrefs.HasKey("Intro"));
            game.Do("press Main.CollectionBookButton");
            game.Do("press CollectionBook.IntroButton");
            // When Intro is opened from the collection book, the same skip button returns to
            // CollectionBook instead of Main.
            Assert.Contains("== CollectionBook", game.Do("press Intro.SkipButton"));
        }

        [Fact]
        public void Job03_MainMenuGoesToHowToFirstThenToTheChosenList()
        {
            // Only Intro is set and there is no HowTo key, so the first list choice has to pass
            // through HowTo.
            var game = Session.Start("{\"Intro\":0}");
            // The Explorer story stays off Main while the default data has the hidden set closed.
            Assert.DoesNotContain("Main.StoryButton Explorer", game.View());
            Assert.Contains("== HowTo", game.Do("press Main.NormalButton 15"));
            // The chosen list is stored as the category even though HowTo comes first; 15 is the
            // list Session.Open picks for 2xxx keys (2001 / 1000 * 5 + 5 = 15).
            Assert.Equal("15", GameManager.Instance.category);
            // A second start with HowTo already set skips HowTo and goes straight to the chosen
            // story list.
            game = Session.Start(Session.Seen);
            Assert.Contains("== Story", game.Do("press Main.StoryButton Princess"));
            Assert.Equal("Princess", GameManager.Instance.category);
        }

        [Fact]
        public void Job04_OptionsMuteTheMusicAndSwitchTheLanguage()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.OptionButton");
            Assert.Contains("(muted)", game.Do("toggle BGM off"));
            // The toggle state is kept as an int pref, with 0 meaning off.
            Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
            game.Do("toggle Korean on");
            // The language pref holds the SystemLanguage value as an int; 23 goes with
            // SystemLanguage.Korean, which the next assertion checks on ImageInfoManager.
            Assert.Equal(23, PlayerPrefs.GetInt("Language"));
            Assert.Equal(SystemLanguage.Korean, ImageInfoManager.Instance.language);
            // Logging out and back in must leave the achievement button working, and pressing it
            // lists the achievements.
            game.Do("press ConfigPopup.LogOutButton");
            game.Do("press ConfigPopup.LogInButton");
            Assert.Contains("* achievements:", game.Do("press ConfigPopup.AchievementButton"));
            Assert.Contains("== HowTo", game.Do("press ConfigPopup.HowToButton"));
        }

        [Fact]
        public void Job05_ResetProgressUnclearsEverythingAndSavesIt()
        {
            var game = Session.Start(Session.Seen);
            // Besides the whole clear of 1001, 10001_11 marks one piece of the 10001 picture and
            // 20001_3 one piece of 20001, so reset has to undo both kinds of progress.
            Session.Clear("1001", "10001_11", "20001_3");
            UserDatabase.Instance.userData.isHiddenOpen = "1";
            game.Do("press Main.OptionButton");
            game.Do("press ConfigPopup.ResetGameButton");
            game.Do("press ConfirmPopup.YesButton");
            // Reloading from disk shows the reset was saved, not only changed in memory.
            UserDatabase.Instance.LoadUserData();
            var data = UserDatabase.Instance.userData;
            Assert.Equal("0", data.mapData["1001"].isClear);
            // After reset, 10001 is back to its default pieces: "1" everywhere except pieces 11,
            // 12 and 13, so the "1" that Clear put on piece 11 is gone.
            Assert.Equal("1111111111100011111111111", string.Concat(data.mapData["10001"].completeDivision));
            Assert.Equal("0", data.mapData["20001"].completeDivision[3]);
            Assert.Equal("0", data.isHiddenOpen);
        }

        [Fact]
        public void Job06_NormalListShowsClearedPicturesAndPieceCounts()
        {
            var game = Session.Start(Session.Seen);
            // 1003 is a picture cut into two pieces and only piece 0 is marked, so its entry shows
            // "1 / 2" while the fully cleared 1001 shows its picture.
            Session.Clear("1001", "1003_0");
            string list = game.Do("press Main.NormalButton 10");
            Assert.Contains("SizeText: 10 X 10", list);
            Assert.Contains("Picture 1", list);
            Assert.Contains("1 / 2", list);
            Assert.Contains("== Main", game.Do("press UIManager.BackButton"));
        }

        [Fact]
        public void Job07_PickingAPieceOfACutPictureOpensItOnTheBoard()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.NormalButton 10");
            // TapTwice presses the button a second time before the first scene load lands, and the
            // view must still be a single Ingame.
            Assert.Contains("== Ingame", Session.TapTwice(game, "Content.ContentButton 1001"));
            // Opening the options shows the in-game back button, which returns to the list.
            game.Do("toggle Ingame.ConfigToggle on");
            game.Do("press Ingame.BackButton");
            // A cut picture opens a piece popup instead of the board; it reads 0 / 2 because no
            // piece of 1003 is done in this save.
            Assert.Contains("PopupPieces: 0 / 2", game.Do("press Content.ContentButton 1003"));
            Assert.Contains("== Ingame", game.Do("press NormalTileButtonEffect.TileButton 1"));
            Assert.Equal("1003", GameManager.Instance.imageKey);
            // The index of the pressed tile becomes gridIndex, which is what Session.Answer uses
            // to read that piece's part of the picture.
            Assert.Equal(1, GameManager.Instance.gridIndex);
        }

        [Fact]
        public void Job08_StoryListShowsTheClearedStageAndItsStory()
        {
            var game = Session.Start(Session.Seen);
            Session.Clear("10002");
            game.Do("press Main.StoryButton King");
            // Next turns the King list to its following page, where the cleared stage 10002 shows
            // its picture and title.
            string page = game.Do("press Next");
            Assert.Contains("stage 10002", page);
            Assert.Contains("picture", page);
            Assert.Contains("StoryTitle: King 2", page);
            Assert.Contains("SizeText: 10 X 10", page);
        }

        [Fact]
        public void Job09_PickingAStoryPieceOpensItAndRemembersThePage()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.StoryButton King");
            Assert.Contains("== Ingame", Session.TapTwice(game, "TileButtonEffect.TileButton 10001 12"));
            Assert.Equal("10001", GameManager.Instance.imageKey);
            Assert.Equal(12, GameManager.Instance.gridIndex);
            // The page the piece was picked from is stored under the category name plus "curPage",
            // here 0 for the first page.
            Assert.Equal(0, PlayerPrefs.GetInt("KingcurPage"));
        }

        [Fact]
        public void Job10_SolvingAPuzzleFillsTheBoardSavesProgressAndRecordsTheClear()
        {
            var game = Session.Start(Session.Seen);
            // For 1002, Session.Open presses Main.NormalButton 10 (1002 / 1000 * 5 + 5 = 10); each
            // row's hint follows its cells.
            Assert.Contains("  ..........  1\n  ..........  2\n", Session.Open(game, "1002"));
            Assert.Contains("col 0: 10\n  col 1: 9\n", game.View());
            Assert.Equal("#.........", Session.Board(Session.Tap(game, 0, 0))[0]);
            // Saved progress has one char per cell with the bottom row first, so the top-left cell
            // (col 0, row 0) is char (9 - 0) * 10 + 0 = 90, and a "1" there marks a fill.
            Assert.StartsWith("1", PlayerPrefs.GetString("1002").Substring(90));
            Session.Solve(game);
            // Solve only taps cells; the complete panel comes up within the next three seconds.
            Assert.Contains("complete panel up", game.Do("wait 3"));
            Assert.Equal("1", UserDatabase.Instance.userData.mapData["1002"].isClear);
            // A clear removes the in-progress save for the stage.
            Assert.False(PlayerPrefs.HasKey("1002"));
        }

        [Fact]
        public void Job11_ControlPadMovesTheFocusAndFillsThere()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            // The pad shows on the left once toggled on; a pointer down and up on PadRight make
            // one step, which leaves the focus at col 1 row 0.
            Assert.Contains("control pad on the left", game.Do("toggle Ingame.ControlPadToggle on"));
            game.Do("pointer PadRight down");
            Assert.Contains("focus: col 1 row 0", game.Do("pointer PadRight up"));
            game.Do("pointer CheckToggle down");
            // The check toggle fills the focused cell, col 1 row 0, rather than the cell under a
            // mouse.
            Assert.Equal(".#........", Session.Board(game.Do("pointer CheckToggle up"))[0]);
        }

        [Fact]
        public void Job12_PinchZoomsTheBoardAndTheMagnifierSelectsThroughItsGlass()
        {
            var game = Session.Start(Session.Seen);
            // 2001 opens from the 15 list (2 * 5 + 5 = 15).
            Session.Open(game, "2001");
            // Three two-finger touches with the fingers moving apart make the pinch; a bare
            // "touch" afterwards lifts every finger.
            game.Do("touch 400 900 700 1100");
            game.Do("touch 350 850 750 1150");
            string zoomed = game.Do("touch 300 800 800 1200");
            Assert.Contains("zoom ", zoomed);
            // Once zoomed in, guide numbers appear on every fifth line.
            Assert.Contains("guide numbers: 5 10", zoomed);
            game.Do("touch");
            Assert.Contains("magnifier over", game.Do("toggle Ingame.MagnifyToggle on"));
            // The cell command gives the screen point of col 7 row 7; the same finger then moves
            // to a second point before it lifts.
            game.Do("touch " + game.Do("cell 7 7"));
            game.Do("touch 626 100");
            // The selected cell is the one under the glass when the finger lifts, col 7 row 14,
            // not the cell first touched.
            Assert.Contains("magnifier over col 7 row 14", game.Do("touch"));
        }

        [Fact]
        public void Job13_IngameOptionsOpenCloseResetAndGoBack()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            // One filled cell gives the stage saved progress for reset to drop.
            Session.Tap(game, 0, 0);
            Assert.Contains("options open", game.Do("toggle Ingame.ConfigToggle on"));
            Assert.DoesNotContain("options open", game.Do("key Escape"));
            game.Do("toggle Ingame.ConfigToggle on");
            Assert.Equal("..........", Session.Board(game.Do("press Ingame.ResetButton"))[0]);
            // Reset empties the board and also removes the saved progress key.
            Assert.False(PlayerPrefs.HasKey("1002"));
            game.Do("toggle Ingame.ConfigToggle on");
            // Back goes to the Normal list the stage was opened from.
            Assert.Contains("== Normal", game.Do("press Ingame.BackButton"));
        }

        [Fact]
        public void Job14_CompleteShowsThePictureAndNextGoesToTheNextUnsolvedStage()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            Session.Solve(game);
            string complete = game.Do("wait 5");
            Assert.Contains("Result: Picture 1", complete);
            Assert.Contains("complete panel up: picture 10x10", complete);
            // 1002 is the next uncleared stage after 1001 in this save, and Next opens it straight
            // on the board.
            game.Do("press Complete.NextButton");
            Assert.Equal("1002", GameManager.Instance.imageKey);
            Assert.Contains("== Ingame", game.View());
        }

        [Fact]
        public void Job15_FailAfterTheLastHeartThenRetryOrList()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            game.Do("toggle Ingame.LifeModeToggle on");
            // Row 0 of 1002 has a single run of 1 at col 0, so each of these nine taps is wrong
            // and costs one heart, taking 10 down to 1.
            for (int col = 1; col < 10; col++) Session.Tap(game, col, 0);
            Assert.Contains("Hearts: X 1", game.View());
            // Row 1's run of 2 covers cols 0 and 1, so col 2 is wrong and takes the last heart.
            Session.Tap(game, 2, 1);
            Assert.Contains("fail panel up", game.Do("wait 2"));
            string retry = game.Do("press Fail.RetryButton");
            // Retry restores all ten hearts and an empty board.
            Assert.Contains("Hearts: X 10", retry);
            Assert.Equal("..........", Session.Board(retry)[0]);
        }

        [Fact]
        public void Job16_HowToPlaysTheCluePictureAndGoesOnToTheChosenList()
        {
            // With no HowTo key, Normal 10 passes through HowTo, whose board is the "ClueImg"
            // picture that Session.Answer reads from howToImageInfo.
            var game = Session.Start("{\"Intro\":0,\"Tutorial\":0}");
            Assert.Contains("== HowTo", game.Do("press Main.NormalButton 10"));
            Session.Solve(game);
            Assert.Contains("Result: high heel", game.Do("wait 5"));
            Assert.Contains("== Normal", game.Do("press Complete.ListButton"));
            // Finishing HowTo sets the pref to 1, the same value Session.Seen carries.
            Assert.Equal(1, PlayerPrefs.GetInt("HowTo"));
        }

        [Fact]
        public void Job17_CollectionBookLightsClearedStoriesAndOpensOne()
        {
            var game = Session.Start(Session.Seen);
            // Clearing 10001 as a whole lights one King entry in the collection book.
            Session.Clear("10001");
            string book = game.Do("press Main.CollectionBookButton");
            Assert.Contains("King lit: 1", book);
            // Explorer stays out of the book while the hidden set is closed.
            Assert.DoesNotContain("Explorer", book);
            string popup = game.Do("press CollectionBook.ContentButton King 1");
            Assert.Contains("King 1", popup);
            Assert.Contains("Picture: 10001", popup);
        }

        [Fact]
        public void Job18_EndingComesAfterTheLastExplorerStageAndGoesBackToMain()
        {
            var game = Session.Start(Session.Seen);
            Session.Clear("40001", "40002", "40003");
            UserDatabase.Instance.userData.isHiddenOpen = "1";
            // Besides the saved clear, 40003 goes into clearKeys, where a just-solved stage is
            // recorded (ClearRules checks the same for 10001_13).
            GameManager.Instance.clearKeys.Add("40003");
            game.Do("wait 2");
            game.Do("press Main.StoryButton Explorer");
            Assert.Contains("== Ending", game.Do("wait 3"));
            Assert.Contains("== Main", game.Do("press Ending.GoMain"));
        }

        [Fact]
        public void Job19_SaveDataIsEncryptedReadBackAndMergedFromTheCloud()
        {
            string save = Session.NewSaveFolder();
            Session.Start(Session.Seen, save);
            Session.Clear("1002");
            // The stored user data must not hold the field name in plain text, as it would if the
            // JSON were written as is.
            Assert.DoesNotContain("mapData", File.ReadAllText(Path.Combine(save, "UserData.json")));
            // Cloud.json is edited on disk to mark 2001 clear, a change that exists only in the
            // cloud copy.
            File.WriteAllText(Path.Combine(save, "Cloud.json"), File.ReadAllText(Path.Combine(save, "Cloud.json")).Replace("\"2001\":{\"completeDivision\":[],\"isClear\":\"0\"", "\"2001\":{\"completeDivision\":[],\"isClear\":\"1\""));
            // Passing null prefs leaves the PlayerPrefs.json from the first start in place.
            Session.Start(null, save);
            Assert.Equal("1", UserDatabase.Instance.userData.mapData["1002"].isClear);
            // 1002 comes from the local save and 2001 from the cloud copy, so both are clear only
            // if the two were merged.
            Assert.Equal("1", UserDatabase.Instance.userData.mapData["2001"].isClear);
        }

        [Fact]
        public void Job20_SoundFollowsTheTogglesAcrossStarts()
        {
            string save = Session.NewSaveFolder();
            var game = Session.Start(Session.Seen, save);
            game.Do("press Main.OptionButton");
            game.Do("toggle SFX off");
            // A new start on the same save folder reads the SFX pref back and shows sound effects
            // muted.
            Assert.Contains("SFX: muted", Session.Start(null, save).View());
            Assert.False(SoundManager.Instance.GetSFXOnOff());
        }
    }
}
