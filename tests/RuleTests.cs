// The rules the jobs rest on, related cases grouped, each played through the host.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Board views come back as text: "#" for a fill, "x" for an X mark, "!" for a wrong fill in
    /// life mode, with each row's hints after its cells.
    /// </summary>
    public class BoardRules
    {
        [Fact]
        public void HintsCountTheRunsAndABlankLineIsZeroAndMarkedX()
        {
            // With no HowTo key, Normal 10 opens the HowTo board, whose top row and first column
            // are blank.
            var game = Session.Start("{\"Intro\":0,\"Tutorial\":0}");
            string view = game.Do("press Main.NormalButton 10");
            // A blank line's hint is 0, shown bold as *0*, and its cells start marked x, so row 0
            // is all x and col 0 adds an x at the start of every row.
            Assert.Contains("  xxxxxxxxxx  *0*\n  x.........  2\n  x.........  3\n  x.........  4\n  x.........  5\n  x.........  2 4\n  x.........  2 5\n", view);
            Assert.Contains("col 0: *0*", view);
            Assert.Contains("col 2: 6", view);
            // Filling the same cell and then clearing it redraws the hints of its row and column
            // twice.
            Session.Tap(game, 5, 5);
            Session.Tap(game, 5, 5);
            // The hint TextMeshes are private lists on Ingame, read by reflection; after the
            // redraws, no hint text may contain the sequence "><Color".
            var ingame = Object.FindObjectOfType<Ingame>();
            foreach (string lines in new[] { "horizontalNumbers", "verticalNumbers" })
                foreach (var hint in (List<TextMesh>)typeof(Ingame).GetField(lines, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ingame))
                    Assert.DoesNotContain("><Color", hint.text);
        }

        [Fact]
        public void AutoCheckMakesOnlyTheFinishedRunsBold()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            game.Do("toggle Ingame.AutoCheckToggle on");
            // Row 4 of 1001 reads 1 2 1; the fill at col 0 finishes the first run, so only that 1
            // turns bold, while the fill at col 4 finishes nothing and the column hints of 0 and 4
            // stay plain.
            Session.Tap(game, 0, 4);
            string view = Session.Tap(game, 4, 4);
            Assert.Contains("  #...#.....  *1* 2 1", view);
            Assert.Contains("col 4: 1 2 1", view);
            Assert.Contains("col 0: 10", view);
        }

        [Fact]
        public void AutoFillMarksXInALineOnceItsRunsAreFilled()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            game.Do("toggle Ingame.AutoFillToggle on");
            Session.Tap(game, 0, 1);
            // Row 1 of 1002 holds one run of 2; once cols 0 and 1 are filled, every other cell of
            // that row gets an x.
            Assert.Equal("##xxxxxxxx", Session.Board(Session.Tap(game, 1, 1))[1]);
        }

        [Fact]
        public void ADragFillsALineAndASecondDragOverTheFilledLineClearsIt()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            // A drag from col 0 to col 9 fills every cell between; dragging back across a filled
            // line clears it.
            Assert.Equal("##########", Session.Board(Session.Drag(game, 0, 0, 9, 0))[0]);
            Assert.Equal("..........", Session.Board(Session.Drag(game, 9, 0, 0, 0))[0]);
        }

        [Fact]
        public void PenCancelDropsTheDragInProgress()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            // The pen cancel button shows once a drag is under way; releasing over it before mouse
            // up drops the whole drag, so row 0 stays empty.
            game.Do("mouse down " + game.Do("cell 0 0"));
            Assert.Contains("pen cancel shown", game.Do("mouse drag " + game.Do("cell 5 0")));
            game.Do("pointer PenCancel enter");
            game.Do("pointer PenCancel up");
            Assert.Equal("..........", Session.Board(game.Do("mouse up " + game.Do("cell 5 0")))[0]);
        }

        [Fact]
        public void XToggleMarksXInsteadOfFilling()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            game.Do("toggle Ingame.XToggle on");
            // With X on, a tap puts an x where a fill would go.
            Assert.Equal(".x........", Session.Board(Session.Tap(game, 1, 1))[1]);
        }
    }

    /// <summary>
    /// In life mode each wrong fill costs one of the ten hearts.
    /// </summary>
    public class LifeModeRules
    {
        [Fact]
        public void AWrongFillCostsAHeartAndADragStopsAtIt()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            game.Do("toggle Ingame.LifeModeToggle on");
            // On row 1, cols 0 and 1 are right and col 2 is wrong; the drag stops there, marks it
            // "!" and takes one heart, from 10 to 9.
            string view = Session.Drag(game, 0, 1, 5, 1);
            Assert.Equal("##!.......", Session.Board(view)[1]);
            Assert.Contains("Hearts: X 9", view);
        }

        [Fact]
        public void FailingDropsTheSavedProgressAndListGoesBack()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1002");
            game.Do("toggle Ingame.LifeModeToggle on");
            // Nine wrong taps leave one heart, and every move is saved, so the progress key
            // exists.
            for (int col = 1; col < 10; col++) Session.Tap(game, col, 0);
            Assert.True(PlayerPrefs.HasKey("1002"));
            // The tenth wrong tap fails the stage and removes its saved progress.
            Session.Tap(game, 9, 1);
            Assert.False(PlayerPrefs.HasKey("1002"));
            game.Do("wait 2");
            // TapTwice sends a second press to the list button while the first scene load is still
            // pending.
            Assert.Contains("== Normal", Session.TapTwice(game, "Fail.ListButton"));
        }
    }

    /// <summary>
    /// Board progress is kept in PlayerPrefs under the stage key and shown again on return.
    /// </summary>
    public class ProgressRules
    {
        [Fact]
        public void ProgressIsSavedAfterEveryMoveAndRestoredOnReturn()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1001");
            Session.Tap(game, 0, 0);
            game.Do("toggle Ingame.XToggle on");
            Session.Tap(game, 1, 1);
            // One char per cell, bottom row first, 0 for empty, 1 for a fill and 2 for an x: col 1
            // row 1 is (9 - 1) * 10 + 1 = 81, and col 0 row 0 is 90.
            Assert.Equal(new string('0', 81) + "2" + new string('0', 8) + "1" + new string('0', 9), PlayerPrefs.GetString("1001"));
            game.Do("toggle Ingame.ConfigToggle on");
            string list = game.Do("press Ingame.BackButton");
            // Going back lists 1001 as blank and in progress; opening it again restores both
            // marks.
            Assert.Contains("1001 blank in-progress", list);
            var board = Session.Board(game.Do("press Content.ContentButton 1001"));
            Assert.Equal("#.........", board[0]);
            Assert.Equal(".x........", board[1]);
        }

        [Fact]
        public void AStoryPieceInProgressIsMarkedOnItsBoard()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.StoryButton King");
            game.Do("press TileButtonEffect.TileButton 10001 12");
            Session.Tap(game, 0, 0);
            Session.Tap(game, 1, 0);
            game.Do("toggle Ingame.ConfigToggle on");
            // Back from a story piece prints the King board of pieces, and it must show the
            // in-progress mark.
            Assert.Contains("- . * . -", game.Do("press Ingame.BackButton"));
        }
    }

    public class ClearRules
    {
        [Fact]
        public void SolvingTheLastKingPieceClearsTheStageAndOpensTheHiddenSet()
        {
            var game = Session.Start(Session.Seen);
            // Range(2, 11) gives 10002 through 10012; with pieces 11 and 12 of 10001 also set,
            // piece 13 is the only one left, since the default marks every other piece "1".
            Session.Clear(Enumerable.Range(2, 11).Select(i => "100" + i.ToString("00")).Concat(new[] { "10001_11", "10001_12" }).ToArray());
            game.Do("press Main.StoryButton King");
            game.Do("press TileButtonEffect.TileButton 10001 13");
            Session.Solve(game);
            var data = UserDatabase.Instance.userData;
            // Solving that last piece marks all of 10001 clear, and isHiddenOpen turns to "1" in
            // the same step.
            Assert.Equal("1", data.mapData["10001"].isClear);
            Assert.Equal("1", data.isHiddenOpen);
            // The piece is recorded in clearKeys as key_index.
            Assert.Contains("10001_13", GameManager.Instance.clearKeys);
            Assert.Contains("Result: King 1", game.Do("wait 5"));
        }

        [Fact]
        public void APieceOfACutPictureCountsAsOneOfItsPieces()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1003");
            game.Do("press NormalTileButtonEffect.TileButton 0");
            Session.Solve(game);
            // Finishing piece 0 sets only its division; isClear stays "0" while piece 1 is undone.
            Assert.Equal("0", UserDatabase.Instance.userData.mapData["1003"].isClear);
            Assert.Equal("1", UserDatabase.Instance.userData.mapData["1003"].completeDivision[0]);
            Assert.Contains("Result: 1 / 2", game.Do("wait 5"));
        }

        [Fact]
        public void ANewClearIsShownOnTheListAndAFullListUnlocksItsAchievement()
        {
            var game = Session.Start(Session.Seen);
            // With these four marked, solving 1001 completes the 10 list.
            Session.Clear("1002", "1003", "1011", "1012");
            Session.Open(game, "1001");
            Session.Solve(game);
            game.Do("wait 5");
            Assert.Contains("1001 picture", game.Do("press Complete.ListButton"));
            // Going to the list uses up the new clear: clearKeys is empty afterwards, and 1001
            // shows its picture.
            Assert.Empty(GameManager.Instance.clearKeys);
            // Completing the list adds that list's achievement id.
            Assert.Contains("ACHIEVEMENT_ID_NORMAL_10", SocialManager.Instance.achievements);
        }
    }

    /// <summary>
    /// These tests cover where Complete.NextButton leads after a solve.
    /// </summary>
    public class NextRules
    {
        /// <summary>
        /// Starts with the given prefs, marks each cleared key and saves it, opens key from Main
        /// and solves it, then waits five seconds so the complete panel is up before the caller
        /// presses a button; key itself is not marked, so the solve is a fresh clear.
        /// </summary>
        static Play.Game SolveAndWait(string prefs, string key, params string[] cleared)
        {
            var game = Session.Start(prefs);
            Session.Clear(cleared);
            Session.Open(game, key);
            Session.Solve(game);
            game.Do("wait 5");
            return game;
        }

        [Fact]
        public void NextSkipsClearedStagesAndGoesToTheFirstOpenPiece()
        {
            // 1002 is already clear, so Next passes it and opens 1003 at piece 0, its first open
            // piece.
            var game = SolveAndWait(Session.Seen, "1001", "1002");
            game.Do("press Complete.NextButton");
            Assert.Equal("1003", GameManager.Instance.imageKey);
            Assert.Equal(0, GameManager.Instance.gridIndex);
        }

        [Fact]
        public void NextAfterAPieceGoesToTheNextPieceOfThePicture()
        {
            var game = Session.Start(Session.Seen);
            Session.Open(game, "1003");
            game.Do("press NormalTileButtonEffect.TileButton 0");
            Session.Solve(game);
            game.Do("wait 5");
            game.Do("press Complete.NextButton");
            Assert.Equal("1003", GameManager.Instance.imageKey);
            // After piece 0 of 1003, Next stays on the same picture and moves gridIndex to 1.
            Assert.Equal(1, GameManager.Instance.gridIndex);
        }

        [Fact]
        public void NextAfterTheLastOpenStageOfTheLastGroupGoesBackToTheList()
        {
            // 3001 sits on the 20 list (3 * 5 + 5 = 20); with 3002 and 3003 clear, no open stage
            // follows, so Next returns to the Normal list.
            var game = SolveAndWait(Session.Seen, "3001", "3002", "3003");
            Assert.Contains("== Normal", game.Do("press Complete.NextButton"));
        }

        [Fact]
        public void NextReachesTheLastStageOfTheGroup()
        {
            // Only 2002 is cleared beforehand, and Next skips it to reach 2003.
            var game = SolveAndWait(Session.Seen, "2001", "2002");
            game.Do("press Complete.NextButton");
            Assert.Equal("2003", GameManager.Instance.imageKey);
        }
    }

    /// <summary>
    /// These tests cover the popups, ads and routing around the complete panel.
    /// </summary>
    public class CompleteRules
    {
        [Fact]
        public void TheReviewPopupComesAtTheSetCount()
        {
            // The Review pref starts at 2; one clear brings up the "Are you enjoying" popup and
            // raises the count to 3.
            var game = Session.Start("{\"Intro\":0,\"HowTo\":1,\"Tutorial\":0,\"Review\":2}");
            Session.Open(game, "1001");
            Session.Solve(game);
            Assert.Contains("Are you enjoying the game?", game.Do("wait 5"));
            Assert.Equal(3, PlayerPrefs.GetInt("Review"));
        }

        [Fact]
        public void TheInterstitialComesAfterTheMaximumTimeUnlessAdsAreOff()
        {
            var game = Session.Start(Session.Seen);
            // With the ad timer at its maximum, the next clear shows an interstitial and the stage
            // clear count goes back to 0.
            GameManager.Instance.adTimeCount = GameManager.Instance.adMaxTimeCount;
            Session.Open(game, "1001");
            Session.Solve(game);
            game.Do("wait 5");
            Assert.Contains("ShowInterstitial", AdmobManager.Instance.calls);
            Assert.Equal(0, GameManager.Instance.adStageClearCount);

            game = Session.Start(Session.Seen);
            // no_ads stops the interstitial even when the timer is at its maximum.
            UserDatabase.Instance.userData.no_ads = true;
            GameManager.Instance.adTimeCount = GameManager.Instance.adMaxTimeCount;
            Session.Open(game, "1001");
            Session.Solve(game);
            game.Do("wait 5");
            Assert.DoesNotContain("ShowInterstitial", AdmobManager.Instance.calls);
        }

        [Fact]
        public void HowToAfterTheFirstTimeGoesBackToMain()
        {
            var game = Session.Start(Session.Seen);
            // Opened from the options with HowTo already 1, HowTo is a repeat visit, so Next on
            // its complete panel goes back to Main rather than to a list.
            game.Do("press Main.OptionButton");
            game.Do("press ConfigPopup.HowToButton");
            Session.Solve(game);
            game.Do("wait 5");
            Assert.Contains("== Main", game.Do("press Complete.NextButton"));
        }
    }

    /// <summary>
    /// These tests cover loading, merging and purchase state of the user data.
    /// </summary>
    public class SaveRules
    {
        [Fact]
        public void SetDataMergesTheCloudCopyWithoutLosingLocalClears()
        {
            var game = Session.Start(Session.Seen);
            Session.Clear("1001");
            // The cloud copy is a new UserData as LitJson writes it, with isEnding and
            // isHiddenOpen on and 1002 turned clear by a text replace, which only takes effect if
            // the serialized form matches exactly.
            string cloud = LitJson.JsonMapper.ToJson(new UserData { isEnding = "1", isHiddenOpen = "1" });
            UserDatabase.Instance.SetData(cloud.Replace("\"1002\":{\"completeDivision\":[],\"isClear\":\"0\"", "\"1002\":{\"completeDivision\":[],\"isClear\":\"1\""));
            var data = UserDatabase.Instance.userData;
            // Local 1001 survives and cloud 1002 is added, so the merge keeps clears from both
            // sides.
            Assert.Equal("1", data.mapData["1001"].isClear);
            Assert.Equal("1", data.mapData["1002"].isClear);
            Assert.Equal("1", data.isEnding);
            Assert.Equal("1", data.isHiddenOpen);
            // SetData leaves the social loading state off.
            Assert.False(SocialManager.Instance.onLoading);
        }

        [Fact]
        public void AnUnreadableSaveLeavesTheDefaults()
        {
            string save = Session.NewSaveFolder();
            // Text that is not a save must not stop the start; the defaults stay, with 1001
            // uncleared and piece 0 of 10001 marked "1".
            File.WriteAllText(Path.Combine(save, "UserData.json"), "not a save");
            Session.Start(Session.Seen, save);
            Assert.Equal("0", UserDatabase.Instance.userData.mapData["1001"].isClear);
            Assert.Equal("1", UserDatabase.Instance.userData.mapData["10001"].completeDivision[0]);
        }

        [Fact]
        public void BillingStaysUnpaid()
        {
            var game = Session.Start(Session.Seen);
            // Neither the restore button nor the no-ads button buys anything here, so no_ads stays
            // off and the banner is kept.
            game.Do("press Main.RestoreButton");
            game.Do("press UIManager.NoAdsButton");
            Assert.False(UserDatabase.Instance.userData.no_ads);
            Assert.DoesNotContain("DestroyBanner", AdmobManager.Instance.calls);
        }
    }

    /// <summary>
    /// These tests cover Escape handling and menu texts.
    /// </summary>
    public class MenuRules
    {
        [Fact]
        public void EscapeClosesTheConfirmThenTheOptionsThenAsksBeforeQuitting()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.OptionButton");
            game.Do("press ConfigPopup.ResetGameButton");
            // Each Escape closes the top popup: first the confirm, then the options.
            Assert.DoesNotContain("ConfirmPopup.YesButton", game.Do("key Escape"));
            Assert.DoesNotContain("ConfigPopup.CloseButton", game.Do("key Escape"));
            // A third Escape on Main only asks; the quit comes with the next one.
            Assert.Contains("Tap again to finish", game.Do("key Escape"));
            Assert.False(game.Quit);
            game.Do("key Escape");
            Assert.True(game.Quit);
        }

        [Fact]
        public void TheLanguageSwitchChangesTheGameTexts()
        {
            var game = Session.Start(Session.Seen);
            game.Do("press Main.OptionButton");
            game.Do("toggle Korean on");
            // After the switch, the reset confirm text appears in Korean.
            Assert.Contains("게임 초기화하면", game.Do("press ConfigPopup.ResetGameButton"));
            game.Do("press ConfirmPopup.NoButton");
            // Switching back to English restores the language on ImageInfoManager.
            game.Do("toggle English on");
            Assert.Equal(SystemLanguage.English, ImageInfoManager.Instance.language);
        }

        [Fact]
        public void TheExplorerStoryShowsOnlyOnceTheHiddenSetIsOpen()
        {
            string save = Session.NewSaveFolder();
            Session.Start(Session.Seen, save);
            // Hidden open is saved to disk, so a new start on the same folder shows Explorer on
            // Main after two seconds, and its boards are 30 X 30.
            UserDatabase.Instance.userData.isHiddenOpen = "1";
            UserDatabase.Instance.SaveUserData();
            var game = Session.Start(null, save);
            Assert.Contains("Main.StoryButton Explorer", game.Do("wait 2"));
            Assert.Contains("SizeText: 30 X 30", game.Do("press Main.StoryButton Explorer"));
        }
    }
}
