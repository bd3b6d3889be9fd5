/*
 * Playing a level with the mouse: aim, shoot and snap, pop and drop, clear with the bonus and the
 * shell box gift and what it reports, run out of moves and continue for gold or a video, retry, the
 * item shop, pause, and a touch on a popup. Test levels 10028 (two rescues: a red group
 * with two blues hanging from it, and a blue group) and 10029 (two moves) keep each run short.
 */
using System;
using System.IO;
using Host;
using SOLVITIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        /// <summary>
        /// A shot is a press and a release at one screen point. The wait lets the bubble fly and
        /// snap and the pops and drops settle before the caller reads the scene. It defaults to
        /// three seconds; tests that clear groups pass longer waits.
        /// </summary>
        private static void Shoot(GameHost host, int x, int y, float wait = 3f)
        {
            host.Run("press " + x + " " + y);
            host.Run("release " + x + " " + y);
            host.Wait(wait);
        }

        /// <summary>
        /// Level 28 starts with six moves: the counter reads 05 after one shot, and after two shots
        /// four moves are left.
        /// </summary>
        [Fact]
        public void AShotPopsTheGroupItJoinsAndWhatHungFromItDrops()
        {
            Play.InGame(28, host =>
            {
                // A straight shot up the middle joins the red group.
                Shoot(host, 360, 900, 4f);
                string grid = host.Show("-Bubble");
                // Splitting the dump on the tag gives one more piece than there are matches, so
                // subtracting one leaves the count: three bubbles remain.
                Assert.Equal(3, grid.Split("#Bubble").Length - 1);
                Assert.Contains("<bubble_rescue_blue> (2.88, 4.42)", grid);
                // Play.At takes a grid row and column. The red cell at row 0 and the two blues
                // below it at rows 1 and 2 are all gone.
                Assert.True(Play.At(0, 4) == null && Play.At(1, 3) == null && Play.At(2, 3) == null);
                string top = host.Show("-TopUI");
                // Four pops at 10 and two drops at 20; one rescue left.
                Assert.Contains("Text_Score [Text] \"80\"", top);
                Assert.Contains("Text_Rescue [Text] \"x01\"", top);
                // The moves counter is printed with two digits, so five moves left reads 05.
                string catapult = host.Show("-Catapult");
                Assert.Contains("Text_Count [Text] \"05\"", catapult);
                // The regex needs the loaded bubble to be the very next line after
                // CatapultBubblePosition, and it must carry the blue sprite.
                Assert.Matches("CatapultBubblePosition .*\\n\\s+CatapultBubble .*<bubble_blue>", catapult);
                // The hurry-up flag is already set with five moves left.
                Assert.True(PlayerManager.Instance.GetHurryUp());
            });
        }

        [Fact]
        public void FreeingEveryRescueFiresTheMovesLeftThenGivesTheShellBoxAndTheStageClear()
        {
            Play.InGame(28, host =>
            {
                Shoot(host, 360, 900, 4f);
                // The second shot reaches the blue group, which frees the last rescue and clears
                // the stage.
                Shoot(host, 648, 1082, 10f);
                // Two shots in a row popped: a combo of two, its bonus in the score below.
                Assert.Equal(2, ComboManager.Instance.GetComboCount());
                // After the clear, a touch button hangs under the ShellBox object. The test then
                // calls the manager's handler for that button directly.
                Assert.Contains("TouchButton(Clone)", host.Show("ShellBox"));
                host.Run("call -Manager ButtonShellBox");
                // Gold is read before the wait in which the clear popup appears, so the check
                // below sees exactly what that popup pays.
                int gold = User.GOLD;
                host.Wait(5);
                string ui = host.Show("-GameUI_UI");
                Assert.Matches("clam_result02 \\[Image\\] <spr", ui);
                // Opening the box sets the saved ShellBoxCount back to zero.
                Assert.Equal(0, PlayerPrefs.GetInt("ShellBoxCount"));
                // 150 from the shots and 50 for each of the four moves left.
                Assert.Contains("Text_Score [Text] \"350\"", ui);
                Assert.Contains("PopupStageClear(Clone)", ui);
                // The x20 on the popup matches the gold actually added.
                Assert.Contains("mTextGold [Text] \"x20\"", ui);
                // The best score is stored under the level's id, here 28.
                Assert.Equal(350, Stage.GetScore(28));
                Assert.Equal(gold + 20, User.GOLD);

                host.Run("call PopupStageClear(Clone) ClickNext");
                // Next advances the saved OpenLevel by one, from 28 to 29.
                Assert.Equal(29, PlayerPrefs.GetInt("OpenLevel"));
            }, 99);
        }

        [Fact]
        public void AClearReportsTheScoreAndTheStarsWhichTheMenuShowsAfterSigningIn()
        {
            // The real error writer is kept so the finally block can restore it. The leaderboard
            // and achievement reports are read from the error output once the run is over.
            TextWriter err = Console.Error;
            StringWriter log = new StringWriter();
            Play.InGame(28, host =>
            {
                // The stage save is taken as a string before stages 1 to 3 are overwritten, so the
                // finally block can put it back.
                string stages = Stage.SaveDataToString();
                try
                {
                    // Three stars on each of stages 1 to 3: nine in all.
                    for (int i = 1; i <= 3; ++i) Stage.SetScore(i, 99999);
                    // Signing in before the clear lets the clear send its score and star progress.
                    User.LoginGameCenter(null);
                    Shoot(host, 360, 900, 4f);
                    Shoot(host, 648, 1082, 10f);
                    host.Run("call -Manager ButtonShellBox");
                    host.Wait(5);
                    // Achievement 1's progress stays at nine after the 350-point clear.
                    Assert.Equal(9, Achievement.GetProgress(1));
                    host.Run("call PopupStageClear(Clone) ClickMenu");
                    host.Wait(3);
                    host.Run("back");
                    // The player signs out, and only then is the error output redirected. This way
                    // the log holds only what the two menu buttons report.
                    GameCenter.Logout();
                    Console.SetError(log);
                    host.Run("call Menu ClickLeaderboard");
                    host.Run("call Menu ClickAchievement");
                }
                finally
                {
                    // The restore runs even when an assertion fails, so later tests see the
                    // original stage scores, the real error writer and a signed-out player.
                    Console.SetError(err);
                    GameCenter.Logout();
                    Stage.StringToSaveData(stages);
                }
            }, 99);
            // The reported total is the sum of the stored scores: 3 × 99999 + 350 = 300347.
            Assert.Contains("[Leaderboard] YOUR_LEADERBOARD_ID local_player " + (3 * 99999 + 350), log.ToString());
            Assert.Contains("[Achievements] ACHIEVEMENT_ID_NOVICE_EXPLORER_I 100", log.ToString());
            Assert.Contains("[Achievements] ACHIEVEMENT_ID_NOVICE_EXPLORER_II 100", log.ToString());
            // Nine stars complete both NOVICE_EXPLORER tiers at 100, and no ADEPT achievement is
            // reported.
            Assert.DoesNotContain("ADEPT", log.ToString());
        }

        [Fact]
        public void OutOfMovesOffersAContinueByVideoOnceAndForGoldThenTheResult()
        {
            Play.InGame(29, host =>
            {
                int gold = User.GOLD;
                // Level 29 has two moves. This far-left shot and the straight one after it spend
                // both.
                Shoot(host, 60, 560);
                Shoot(host, 360, 900, 4f);
                Assert.Equal(GameManager.GameState.GameOver, GameManager.GetGameState());
                string offer = host.Show("PopupContinue(Clone)");
                // The first offer adds five moves for 100 gold, and its video button is not
                // locked.
                Assert.Contains("mTextAddCnt [Text] \"x5\"", offer);
                Assert.Contains("mTextCost [Text] \"100\"", offer);
                Assert.DoesNotContain("mFreeLock", offer);

                host.Run("call PopupContinue(Clone) ClickFree");
                host.Wait(2);
                Assert.Equal(GameManager.GameState.Ready, GameManager.GetGameState());
                // The video continue costs no gold and restores five moves.
                Assert.Equal(gold, User.GOLD);
                Assert.Contains("Text_Count [Text] \"05\"", host.Show("Img_Count"));

                // The video is spent: only gold continues now.
                for (int i = 0; i < 5; ++i) Shoot(host, 360, 900);
                host.Wait(2);
                // Once the five moves are spent, the video button is pressed again. The popup
                // stays open, now showing the lock.
                host.Run("call PopupContinue(Clone) ClickFree");
                host.Wait(2);
                Assert.Contains("mFreeLock", host.Show("PopupContinue(Clone)"));
                host.Run("call PopupContinue(Clone) ClickContinue");
                host.Wait(2);
                // The gold continue takes the quoted 100.
                Assert.Equal(gold - 100, User.GOLD);
                Assert.Equal(GameManager.GameState.Ready, GameManager.GetGameState());

                for (int i = 0; i < 5; ++i) Shoot(host, 360, 900);
                host.Wait(2);
                Assert.Equal(GameManager.GameState.GameOver, GameManager.GetGameState());
                // The next offer rises from 100 to 150.
                Assert.Contains("mTextCost [Text] \"150\"", host.Show("PopupContinue(Clone)"));
                // Back declines the offer, and the game-over result follows.
                host.Run("back");
                host.Wait(3);
                string result = host.Show("PopupGameOver(Clone)");
                // The dump folds alike objects into one line, so this is mFailStars0 plus two more
                // at the origin.
                Assert.Contains("mFailStars0 (0, 0) and 2 more alike", result);
                host.Run("call PopupGameOver(Clone) ClickMenu");
                host.Wait(3);
                Assert.Equal("Menu", PlayerLoop.ActiveScene);
            });
        }

        [Fact]
        public void TheGameOverPopupRetriesTheLevel()
        {
            Play.InGame(29, host =>
            {
                Shoot(host, 60, 560);
                Shoot(host, 360, 900, 4f);
                // Back declines the continue offer, so the game-over popup opens.
                host.Run("back");
                host.Wait(3);
                host.Run("call PopupGameOver(Clone) ClickRetry");
                host.Wait(5);
                Assert.Equal(GameManager.GameState.Ready, GameManager.GetGameState());
                // The retry restarts at level 29's two moves, and OpenLevel stays at 29.
                Assert.Contains("Text_Count [Text] \"02\"", host.Show("Img_Count"));
                Assert.Equal(29, PlayerPrefs.GetInt("OpenLevel"));
            });
        }

        [Fact]
        public void TheItemShopsPurchaseIsRefusedAndItsFreeVideoArmsTheBoost()
        {
            Play.InGame(29, host =>
            {
                // With no Super Guide left, the boost button opens the item shop instead of
                // arming.
                Item.SetCnt(Item.eItem.ITEM1, 0);
                host.Run("call -Manager ButtonItem0");
                host.Run("call PopupItemShop(Clone) ClickBuy");
                host.Wait(1);
                // The refused purchase leaves the shop open and the boost unarmed.
                Assert.Contains("mTextItemName [Text] \"Super Guide\"", host.Show("PopupItemShop(Clone)"));
                Assert.False(PlayerManager.Instance.GetItemSuperGuide());
                host.Run("call PopupItemShop(Clone) ClickFree");
                host.Wait(3);
                // The free video closes the shop and arms the boost, but adds nothing to the
                // stored count.
                Assert.Contains("no active object", host.Show("PopupItemShop(Clone)"));
                Assert.True(PlayerManager.Instance.GetItemSuperGuide());
                Assert.Equal(0, Item.GetCnt(Item.eItem.ITEM1));
            });
        }

        [Fact]
        public void PauseOpensFromTheButtonTheBackKeyAndTheBackgroundAndExitsToTheMenu()
        {
            string dir = Play.NewDataDir();
            // The two TermsUse clicks accept the terms on a fresh data folder. The wait of eight
            // seconds reaches the first game.
            string output = Play.Run(dir, "call TermsUse ClickButton 0", "call TermsUse ClickButton 1", "wait 8",
                "call -Manager ButtonPause", "show PopupPause(Clone)", "call PopupPause(Clone) ClickBGM", "call PopupPause(Clone) ClickResume", "show PopupPause(Clone)",
                "back", "show PopupPause(Clone)", "back", "pause", "resume", "show PopupPause(Clone)", "call PopupPause(Clone) ClickExit", "wait 3", "show");
            // Each show prints a line that starts with "scene ", so index n holds the nth show and
            // index 0 holds everything before the first one.
            string[] shows = output.Split("scene ");
            Assert.Contains("PopupPause(Clone) [PopupPause]", shows[1]);
            // Resume closes the popup, and the ClickBGM before it switched the music off.
            Assert.Contains("no active object", shows[2]);
            // The back key opens the popup again.
            Assert.Contains("PopupPause(Clone) [PopupPause]", shows[3]);
            // After the second back, the app is paused and resumed, and the popup is open at that
            // point.
            Assert.Contains("PopupPause(Clone) [PopupPause]", shows[4]);
            // Exit leads to the menu scene.
            Assert.StartsWith("Menu", shows[5]);
            // The music switch is saved with the player's data.
            Assert.Contains("\\\"is_bgm\\\":false", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        }

        [Fact]
        public void APressOnThePausePopupDoesNotShootTheSamePressAfterResumeDoes()
        {
            Play.InGame(29, host =>
            {
                // The pause popup is open while the same press lands on the board.
                host.Run("call -Manager ButtonPause");
                Shoot(host, 584, 970);
                // GetShowCount stays at level 29's two, so the press did not shoot.
                Assert.Equal(2, PlayerManager.Instance.GetShowCount());
                host.Run("call PopupPause(Clone) ClickResume");
                Shoot(host, 584, 970);
                // After the resume, the same press shoots and the count drops to one.
                Assert.Equal(1, PlayerManager.Instance.GetShowCount());
            });
        }

        [Fact]
        public void GuideBouncesOffTheWallAPointTooLowOrTooCloseDoesNotShootAndAShotSnapsToTheNearestFreeCell()
        {
            Play.InGame(29, host =>
            {
                // Pressing toward the left wall draws the guide line.
                host.Run("press 60 560");
                host.Wait(0.1f);
                var line = Catapult.Instance.GetListLinePosition();
                // Three points means one bounce. The middle point is on the wall at x = -3.2, and
                // after it the line heads right and up.
                Assert.Equal(3, line.Count);
                Assert.Equal(-3.2f, line[1].x, 3);
                Assert.True(line[2].x > line[1].x && line[2].y > line[1].y);
                host.Run("move 100 230");
                // Too low: the line is drawn where the shot would go, at the lowest angle, 16 degrees.
                Assert.Equal(-4.4 + 3.2 * Math.Tan(16 * Math.PI / 180), line[1].y, 3);
                host.Run("release 100 230");
                // Releasing at that low point does not shoot, and neither does a tap this close to
                // the catapult. Both moves remain.
                host.Run("tap 365 215");
                host.Wait(1);
                Assert.Equal(2, PlayerManager.Instance.GetShowCount());

                // Straight up to the ceiling, then a touch right of that bubble's foot.
                Bubble first = Catapult.Instance.GetCatapultBubble();
                Shoot(host, 360, 900);
                // A shot straight up snaps to row 0, column 5, at height 4.98.
                Assert.Same(first, Play.At(0, 5));
                Assert.Equal(4.98f, first.transform.position.y, 3);
                Bubble second = Catapult.Instance.GetCatapultBubble();
                Shoot(host, 380, 900);
                // Twenty pixels to the right, the shot snaps to the nearest free cell, row 1,
                // column 5, and is tagged Bubble.
                Assert.Same(second, Play.At(1, 5));
                Assert.Equal("Bubble", second.tag);
            });
        }

        [Fact]
        public void ThreeOfAColourPopTwoDoNotAndWhatNoLongerHangsFromTheTopIsUnanchored()
        {
            Play.InGame(28, host =>
            {
                BubbleManager manager = BubbleManager.Instance;
                // Each search starts from cleared marks, so the second search does not carry over
                // the first one's visits.
                manager.ResetChecked();
                manager.ChainReaction(1, 3, BubbleColor.ColorBlue, 0);
                // The blue at (1,3) has only one other blue beside it. Two is short of three, so
                // nothing is flagged.
                Assert.False(manager.PopCluster());
                Assert.False(Play.At(1, 3).GetPopFlag());

                manager.ResetChecked();
                manager.ChainReaction(0, 4, BubbleColor.ColorRed, 0);
                // Starting at the red at (0,4), the search flags the three reds in row 0 but not
                // the cell at (0,9).
                Assert.True(manager.PopCluster());
                Assert.True(Play.At(0, 4).GetPopFlag() && Play.At(0, 5).GetPopFlag() && Play.At(0, 6).GetPopFlag());
                Assert.False(Play.At(0, 9).GetPopFlag());

                // The red group leaves the grid: the blues below it hang from nothing.
                manager.CheckAnchorsStarter();
                // The anchored flags are a flat array of row × 11 + column, so (1,3) is 14, (2,3)
                // is 25 and (1,9) is 20.
                Assert.False(BubbleManager.listAnchoredGrid[1 * 11 + 3] || BubbleManager.listAnchoredGrid[2 * 11 + 3]);
                Assert.True(BubbleManager.listAnchoredGrid[1 * 11 + 9]);
            });
        }

        [Fact]
        public void StarsComeFromTheStagesStarScores()
        {
            // Stage 1's thresholds: 999 earns no star, 1000 earns one, 2999 earns two and 3000
            // earns three.
            Assert.Equal(0, Stage.GetStarByScore(1, 0));
            Assert.Equal(0, Stage.GetStarByScore(1, 999));
            Assert.Equal(1, Stage.GetStarByScore(1, 1000));
            Assert.Equal(2, Stage.GetStarByScore(1, 2999));
            Assert.Equal(3, Stage.GetStarByScore(1, 3000));
            // The last stage reads its own row, as the bar and the background do.
            Assert.Equal(4100, Stage.GetStageStarScore(500, 0));
            // For stage 500, the first star needs 4100 and the third needs 12300.
            Assert.Equal(12300, Stage.GetStageStarScore(500, 2));
            Assert.Equal(9, Stage.GetStageBG(500));
            Assert.Equal(2, Stage.GetStageBGM(500));
        }
    }
}
