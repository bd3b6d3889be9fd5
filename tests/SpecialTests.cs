/*
 * The special bubbles, the skills, swap, the boosts, the tutorial, the review at stage 15 and what
 * follows the last stage, played from the menu by a player who has cleared the stages before the one
 * that holds each of them; the jellyfish on a test level; and the rules they rest on.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using SOLVITIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Most tests here start a separate run through AtStage on a prepared data folder. The rest
    /// play in process through Play.InGame or call the game's static tables directly.
    /// </summary>
    public class SpecialTests
    {
        /// <summary> A player who cleared the stages before this one, with this gold and this many of each item; today's gift is given. </summary>
        private static string Player(int stage, int gold = 370, int items = 0)
        {
            string dir = Play.NewDataDir();
            Play.InProcess(dir, () =>
            {
                // The save holds 500 scores. For stage 14, indices 0 to 12 get 3000, so stages 1
                // to 13 count as cleared.
                int[] scores = new int[500];
                for (int i = 0; i < stage - 1; ++i) scores[i] = 3000;
                DateTime today = DateTime.Today;
                PlayerPrefs.SetInt("TermsUse", 1);
                // Year × 10000 + Month × 100 + Day packs today's date into one number, which marks
                // today's gift as already given.
                PlayerPrefs.SetInt("DailyBonus", today.Year * 10000 + today.Month * 100 + today.Day);
                PlayerPrefs.SetString("stage_save.dat", JsonUtility.ToJson(new Stage.Data { save_score = scores }));
                // The three entries give each of the three items the same count.
                PlayerPrefs.SetString("item_save.dat", JsonUtility.ToJson(new Item.Data { save_cnt = new[] { items, items, items } }));
                PlayerPrefs.SetString("user_save.dat", JsonUtility.ToJson(new User.Data { gold = gold, language = SystemLanguage.English, is_bgm = true, is_fx = true }));
            });
            return dir;
        }

        /// <summary> Opens the stage from the menu, waits for the first shot and runs the commands; returns each `show`. </summary>
        private static string[] AtStage(string dir, int stage, params string[] commands)
        {
            // Five seconds reach the menu, and seven more bring the stage to its first shot.
            string[] start = { "wait 5", "call Menu ClickStage " + stage, "wait 7" };
            string output = Play.Run(dir, start.Concat(commands).ToArray());
            // Any exception in the run's output fails the test.
            Assert.DoesNotContain("Exception", output);
            return output.Split("scene ");
        }

        /// <summary>
        /// These are the same three commands the in-process Shoot sends, here as text for Play.Run.
        /// </summary>
        private static string[] Shot(int x, int y, float wait = 4f)
        {
            return new[] { "press " + x + " " + y, "release " + x + " " + y, "wait " + wait };
        }

        /// <summary> Charges and arms all four skills: the next shot brings the whale, which clears the board. </summary>
        private static string[] Whale()
        {
            // An empty gauge's button opens the charge popup and ClickBuy fills it. After a wait,
            // pressing each button again arms that skill.
            string[] charge = { "call PopupSkillCharge(Clone) ClickBuy" };
            return Cmds("call -Manager ButtonSkill0", charge, "call -Manager ButtonSkill1", charge, "call -Manager ButtonSkill2", charge,
                "call -Manager ButtonSkill3", charge, "wait 1.5", "call -Manager ButtonSkill0", "call -Manager ButtonSkill1", "call -Manager ButtonSkill2",
                "call -Manager ButtonSkill3", "wait 0.5");
        }

        private static string[] Cmds(params object[] parts)
        {
            // A string array is spliced in, and a single string is kept as it is. Any other part
            // fails the cast.
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }

        private static int Count(string show, string what)
        {
            // The text is escaped, so brackets and quotes match literally.
            return Regex.Matches(show, Regex.Escape(what)).Count;
        }

        [Fact]
        public void SwapTurnsTheLoadedBubblesRoundAllThreeWithTheExtraBubble()
        {
            string[] shows = AtStage(Player(14, items: 1), 14, Cmds("call -Manager ButtonSwap", "wait 0.5", "show -Catapult",
                "call -Manager ButtonItem1", "wait 0.5", "show -Catapult", "call -Manager ButtonSwap", "wait 0.5", "show -Catapult"));
            // The loaded bubble is blue and the extra one is red.
            Assert.Matches("CatapultBubble .*<bubble_blue>(.|\\n)*ExtraBubble .*<bubble_red>", shows[1]);
            Assert.Matches("CatapultBubble .*<bubble_blue>(.|\\n)*ExtraBubble .*<bubble_red>(.|\\n)*ExtraBubble2 ", shows[2]);
            string third = Regex.Match(shows[2], "ExtraBubble2 .*<bubble_(\\w+)>").Groups[1].Value;
            // Swap rotates all three: blue, red and X become red, X and blue.
            Assert.Matches("CatapultBubble .*<bubble_red>(.|\\n)*ExtraBubble .*<bubble_" + third + ">(.|\\n)*ExtraBubble2 .*<bubble_blue>", shows[3]);
        }

        [Fact]
        public void BoostsArmFromTheirStagesAndWithNoneLeftOpenTheItemShop()
        {
            string[] shows = AtStage(Player(14, items: 1), 14, Cmds("call -Manager ButtonItem0", "call -Manager ButtonItem1", "wait 0.5",
                "call -Manager ButtonItem2", "wait 0.5", "show -Catapult", "show -BottomUI"));
            // One of each item arms all three boosts: the guide cannon sprite, a second extra
            // bubble, and a skill bubble loaded after the catapult.
            Assert.Contains("<sprSuperGuideCannon0", shows[1]);
            Assert.Contains("ExtraBubble2 #CatapultBubble", shows[1]);
            Assert.Matches("CatapultBubble .*\\n\\s+SkillBubble11111", shows[1]);
            // All three item counters read 0 afterwards.
            Assert.Equal(3, Count(shows[2], "Text [Text] \"0\""));

            // Stage 12 opens the extra bubble by its tutorial, for free; the whale opens at 13.
            shows = AtStage(Player(12), 12, "call -Manager ButtonItem1", "wait 0.5", "call -Manager ButtonItem0", "show -GameUI_UI");
            Assert.Matches("-Item01 .*\\n\\s+CountBoard", shows[1]);
            Assert.Matches("-Item02 .*\\n\\s+Text_Stage", shows[1]);
            Assert.Contains("mTextItemName [Text] \"Super Guide\"", shows[1]);
        }

        [Fact]
        public void SkillButtonsArmAFullGaugeAndChargeAnEmptyOneForGold()
        {
            // Popping the red group fills the red gauge; its button then arms the skill at once.
            string dir = Player(14);
            string[] shows = AtStage(dir, 14, Cmds(Shot(200, 970, 5), "show -BottomUI",
                "call -Manager ButtonSkill0", "show -Catapult", "call -Manager ButtonSkill1", "show PopupSkillCharge(Clone)",
                "call PopupSkillCharge(Clone) ClickBuy", "wait 1.5", "show -Skill01", "show PopupSkillCharge(Clone)"));
            // Popping reds fills the first gauge.
            Assert.Contains("SkillCharged00(Clone)", shows[1]);
            // Its button arms the skill right away.
            Assert.Matches("CatapultBubble .*\\n\\s+SkillBubble11000", shows[2]);
            // Pressing the empty second gauge's button opens a charge popup costing 50.
            Assert.Contains("mTextCost [Text] \"50\"", shows[3]);
            Assert.Contains("SkillCharged01(Clone)", shows[4]);
            Assert.Contains("no active object", shows[5]);
            // The saved gold drops from 370 to 320.
            Assert.Contains("\\\"gold\\\":320", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));

            shows = AtStage(Player(14, gold: 10), 14, "call -Manager ButtonSkill3", "call PopupSkillCharge(Clone) ClickBuy", "show -GameUI_UI");
            // With ten gold, the purchase opens the gold shop on top of the charge popup.
            Assert.Contains("PopupGoldShop(Clone)", shows[1]);
            Assert.Contains("PopupSkillCharge(Clone)", shows[1]);
        }

        [Fact]
        public void SkillsFireTheirEffectsMixedAndAllFourBringTheWhale()
        {
            string[] charge = { "call PopupSkillCharge(Clone) ClickBuy" };
            string[] shows = AtStage(Player(14), 14, Cmds("call -Manager ButtonSkill0", charge, "call -Manager ButtonSkill1", charge, "wait 1.5",
                "call -Manager ButtonSkill0", "call -Manager ButtonSkill1", "wait 0.5", "show -Catapult", Shot(360, 900, 0.9f), "show -SkillEffectUI", "wait 4",
                Whale(), "show -Catapult", Shot(360, 900, 10), "show"));
            // Two skills are armed together and load as one mixed bubble.
            Assert.Contains("SkillBubble11100(Clone)", shows[1]);
            // Red and yellow: the eel runs along the row and a puffer bursts at every other bubble.
            Assert.Contains("skill_eel_move(Clone)", shows[2]);
            Assert.Contains("skill_puffer(Clone)", shows[2]);
            Assert.Contains("SkillBubble11111(Clone)", shows[3]);
            // After the whale, not one bubble is left and the stage is cleared.
            Assert.Equal(0, Count(shows[4], "#Bubble "));
            Assert.Contains("PopupStageClear(Clone)", shows[4]);
        }


        [Fact]
        public void ClearingStage15AsksForAReviewAndTheClearPopupRetriesTheStage()
        {
            string dir = Player(15);
            string[] shows = AtStage(dir, 15, Cmds(Whale(), Shot(360, 900, 10), "show PopupReview(Clone)", "call PopupReview(Clone) ClickOK",
                "call PopupStageClear(Clone) ClickRetry", "wait 7", "show"));
            // The review popup's OK opens the store page and saves is_review as true.
            Assert.Contains("PopupReview(Clone) [PopupReview]", shows[1]);
            Assert.Matches("\\[OpenURL\\] market://details\\?id=com.example.puzzlegame", shows[1]);
            Assert.Contains("\\\"is_review\\\":true", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
            Assert.StartsWith("Game", shows[2]);
            Assert.DoesNotContain("Popup", shows[2]);
            // Retry reloads the stage with a clean score and sixteen moves.
            Assert.Contains("Text_Count [Text] \"16\"", shows[2]);
            Assert.Contains("Text_Score [Text] \"0\"", shows[2]);
        }

        [Fact]
        public void AfterTheLastStageNextSaysComingSoonAndItsOKGoesToTheMenu()
        {
            string[] shows = AtStage(Player(Stage.MAX_CNT), Stage.MAX_CNT, Cmds(Whale(), Shot(360, 900, 10), "call PopupStageClear(Clone) ClickNext",
                "show PopupComingSoon(Clone)", "back", "show PopupComingSoon(Clone)", "call PopupComingSoon(Clone) ClickOK", "wait 3", "show"));
            Assert.Contains("PopupComingSoon(Clone) [PopupComingSoon]", shows[1]);
            // Back leaves the coming-soon popup open, so only its OK leads to the menu.
            Assert.Contains("PopupComingSoon(Clone) [PopupComingSoon]", shows[2]);
            Assert.StartsWith("Menu", shows[3]);
        }

        [Fact]
        public void TheTutorialTalksStepByStepAndTakesOnlyTheShotItAsksFor()
        {
            // A fresh data folder starts at the first tutorial stage. The taps walk through its
            // text boxes.
            string output = Play.Run(Play.NewDataDir(), Cmds("call TermsUse ClickButton 0", "call TermsUse ClickButton 1", "wait 8", "show -TutorialBoxUI",
                "tap 360 900", "tap 360 900", "tap 360 900", "show -TutorialBoxUI", "tap 360 900", "wait 3", "show Img_Count",
                Shot(150, 850), "show -TutorialBoxUI", "show -TutorialCover", "show Img_Count"));
            string[] shows = output.Split("scene ");
            Assert.Contains("\"Baby sharks are trapped", shows[1]);
            Assert.Contains("\"Let go to shoot!", shows[2]);
            // Aimed away from the bubbles it points at, the shot is not taken.
            Assert.Contains("Text_Count [Text] \"15\"", shows[3]);
            Assert.DoesNotContain("object_tutorial", shows[4]);
            Assert.DoesNotContain("Cover(Clone)", shows[5]);
            // The shot the tutorial asks for is taken, and the moves drop to fourteen.
            Assert.Contains("Text_Count [Text] \"14\"", shows[6]);
        }

        [Fact]
        public void ASkillTutorialFillsTheGaugeByAShotFirstSoTheSkillLoadsForNoGold()
        {
            // Stage 7: a shot away from the yellows is not taken; the one at them fills the eel's gauge.
            string dir = Player(7, gold: 0);
            // Stage 7's first shot misses the yellows, and the second one hits them.
            string[] shows = AtStage(dir, 7, Cmds(Shot(200, 900, 1), "show Img_Count", Shot(296, 970, 5), "show -TutorialBoxUI",
                "call -Manager ButtonSkill1", "wait 1", "show -Catapult", "show PopupSkillCharge(Clone)", Shot(360, 900, 6), "show -TutorialBoxUI", "show Img_Count"));
            Assert.Contains("Text_Count [Text] \"16\"", shows[1]);
            Assert.Contains("\"The eel is ready!", shows[2]);
            Assert.Matches("CatapultBubble .*\\n\\s+SkillBubble10100", shows[3]);
            // The armed skill loads with no charge popup, and the gold stays at 0.
            Assert.Contains("no active object", shows[4]);
            Assert.DoesNotContain("object_tutorial", shows[5]);
            Assert.Contains("Text_Count [Text] \"14\"", shows[6]);
            Assert.Contains("\\\"gold\\\":0,", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        }

        [Fact]
        public void TutorialTableGivesEachTutorialStageItsTutorialAtItsMove()
        {
            int[] stages = { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 7, 8, 9 };
            int[] moves = { 0, 0, 0, 0, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
            // Each (stage, move) pair maps to the ids 1 to 15 in order. For example, stage 7 at
            // move 1 gives 6, and stage 7 at move 0 gives 13.
            for (int i = 0; i < stages.Length; ++i) Assert.Equal(i + 1, Tutorial.GetTutorialXMLID(stages[i], moves[i]));
            // Stages without a tutorial, and stage 1 past its first move, give 0.
            Assert.Equal(0, Tutorial.GetTutorialXMLID(5, 0));
            Assert.Equal(0, Tutorial.GetTutorialXMLID(14, 0));
            Assert.Equal(0, Tutorial.GetTutorialXMLID(1, 1));
        }

        [Fact]
        public void SkillBubblesStarChangeAndBlackholes()
        {
            string[] shows = AtStage(Player(20), 20, Cmds("show -Map", Shot(360, 914), "show -Map", Shot(456, 970, 3), "show -Map",
                Shot(264, 970, 3), "show -Map", Shot(648, 970, 3), "show -BubbleBack", Shot(648, 970, 3), "show -BubbleBack", Shot(648, 970, 3), "show -BubbleBack"));
            // Stage 20 opens with three skill bubbles on the map.
            Assert.Equal(3, Count(shows[1], "BubbleSkill]"));
            // The yellow one's eel pops the other two: the red one bursts at the urchin, the blue one spears up its column.
            Assert.Equal(0, Count(shows[2], "BubbleSkill]"));
            Assert.Equal(0, Count(shows[2], "BubbleUrchin"));
            Assert.DoesNotContain("(1.92, 4.98)", shows[2]);
            Assert.DoesNotContain("<bubble_rescue_blue>", shows[2]);
            // A red shot at the star pops every red.
            Assert.Equal(0, Count(shows[3], "BubbleStar]"));
            Assert.Equal(0, Count(shows[3], "_red>"));
            // The change bubble turns to a plain colour once a shot lands beside it.
            Assert.Contains("BubbleChange", shows[3]);
            Assert.DoesNotContain("BubbleChange", shows[4]);
            // The first shot at the blackhole column leaves Blackhole01. The next one leaves a
            // BubbleBlackhole, and the third leaves neither.
            Assert.Contains("Blackhole01", shows[5]);
            Assert.DoesNotContain("Blackhole02", shows[5]);
            Assert.Contains("BubbleBlackhole", shows[6]);
            Assert.DoesNotContain("Blackhole01", shows[6]);
            Assert.DoesNotContain("BubbleBlackhole", shows[7]);
        }

        [Fact]
        public void AColouredAnchorTakesItsOwnColourAndLetsItsIslandFall()
        {
            string[] shows = AtStage(Player(14), 14, Cmds(Shot(72, 746), "show -Map", Shot(328, 746), "show -Map"));
            // The first shot clears the red anchor along with every green bubble and the green
            // rescue.
            Assert.DoesNotContain("bubble_anchor_red", shows[1]);
            Assert.DoesNotContain("<bubble_green>", shows[1]);
            Assert.DoesNotContain("<bubble_rescue_green>", shows[1]);
            Assert.Contains("<bubble_anchor_green> (-0.32, 1.06)", shows[2]);
            Assert.Contains("<bubble_blue> (0, 0.5)", shows[2]);
        }

        [Fact]
        public void AnUrchinDestroysTheShot()
        {
            string[] shows = AtStage(Player(12), 12, Cmds("call -Manager ButtonItem1", "wait 0.5", Shot(200, 970), "show -Map", "show Img_Count"));
            Assert.Contains("<urchin_hit_", shows[1]);
            // The shot ends at the urchin, so forty bubbles remain. The shot still costs a move.
            Assert.Equal(40, Count(shows[1], "#Bubble "));
            Assert.Contains("Text_Count [Text] \"14\"", shows[2]);
        }

        [Fact]
        public void InkOpensBesideAPoppedGroupAndAnOctopusPoppedByASkillSpraysIt()
        {
            string[] shows = AtStage(Player(15), 15, Cmds(Shot(328, 914), "show -Bubble"));
            // A purple bubble is left at its cell, and three ink cells open beside the popped
            // group.
            Assert.Contains("BubbleBase] <bubble_purple> (-1.6, 3.3)", shows[1]);
            Assert.Equal(3, Count(shows[1], "BubbleInk"));

            shows = AtStage(Player(16), 16, Cmds("call -Manager ButtonSkill0", "call PopupSkillCharge(Clone) ClickBuy", "wait 1.5",
                "call -Manager ButtonSkill0", "wait 0.5", Shot(264, 970, 5), "show -Bubble"));
            // The charged skill pops the octopus, which sprays ink: five cells in all.
            Assert.DoesNotContain("octopus_red", shows[1]);
            Assert.Equal(5, Count(shows[1], "BubbleInk"));
        }

        [Fact]
        public void ADroppedStarfishEndsTheTurnAndStarfishBreedEveryThirdTurn()
        {
            string[] far = Shot(600, 1100, 3);
            // Each far shot spends a turn without touching the starfish.
            string[] shows = AtStage(Player(17), 17, Cmds(Shot(584, 970), "show -Bubble", "show Img_Count", far, far, far, "show -Bubble"));
            // The dropped starfish ends the turn with three left, and the counter reads 15.
            Assert.Equal(3, Count(shows[1], "BubbleStarfish"));
            Assert.DoesNotContain("starfish_green", shows[1]);
            Assert.Contains("Text_Count [Text] \"15\"", shows[2]);
            // After three more turns, the starfish count grows from three to five.
            Assert.Equal(5, Count(shows[3], "BubbleStarfish"));
        }

        [Fact]
        public void PlusAndMinusBubblesChangeTheMovesLeft()
        {
            // Stage 18's shot leaves 14 moves, and stage 19's shot leaves 12.
            Assert.Contains("Text_Count [Text] \"14\"", AtStage(Player(18), 18, Cmds(Shot(328, 914), "show Img_Count"))[1]);
            Assert.Contains("Text_Count [Text] \"12\"", AtStage(Player(19), 19, Cmds(Shot(456, 970), "show Img_Count"))[1]);
        }

        [Fact]
        public void AFreedRescueCountsAndSwimsAwayAndAGrayBubbleFallsWithWhatHeldIt()
        {
            string[] shows = AtStage(Player(5), 5, Cmds(Shot(584, 970), "show -Bubble", "show -TopUI", "show -SharkUIBack"));
            // The freed rescue's cell at (3.2, 2.74) is empty. The rescue counter drops to x02,
            // and a baby swims in the shark UI.
            Assert.DoesNotContain("(3.2, 2.74)", shows[1]);
            Assert.Equal(5, Count(shows[1], "BubbleGray"));
            Assert.Contains("Text_Rescue [Text] \"x02\"", shows[2]);
            Assert.Contains("cha_baby(Clone)", shows[3]);
        }

        [Fact]
        public void APlainAnchorTakesAnyShotAndLetsItsIslandFall()
        {
            // The red shot is taken by the plain anchor, and the purple island with its rescue falls.
            string[] shows = AtStage(Player(14), 14, Cmds(Shot(648, 746), "show -Map", "show -TopUI"));
            // The anchor and every purple bubble are gone, and five rescues are still left.
            Assert.DoesNotContain("<bubble_anchor>", shows[1]);
            Assert.DoesNotContain("<bubble_purple>", shows[1]);
            Assert.Contains("Text_Rescue [Text] \"x05\"", shows[2]);
        }

        [Fact]
        public void AShotThroughAJellyfishAddsMoves()
        {
            Play.InGame(21, host =>
            {
                // The jellyfish prefab is placed under the jellyfish UI at (-20, -100), which sits
                // in the straight shot's path.
                Jellyfish jelly = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/character/jellyfish"), GlobalData.objJellyfishUI.transform).GetComponent<Jellyfish>();
                jelly.InitJellyfish(false);
                jelly.transform.localPosition = new Vector3(-20f, -100f, 0f);
                foreach (string c in Shot(360, 900)) host.Run(c);
                Assert.Equal(0, jelly.GetLife());
                // A range is used because the exact number of moves added is not fixed by this
                // test.
                Assert.InRange(PlayerManager.Instance.GetShowCount(), 20, 22);
            });
        }

        [Fact]
        public void SkillsBreakPlainAndGrayBubblesNeverStoneEachInItsShape()
        {
            // The count covers only objects tagged Bubble whose pop flag is set. Flags are not
            // reset between skill calls.
            Func<int> flagged = () => GameObject.FindGameObjectsWithTag("Bubble").Count(g => g.GetComponent<Bubble>().GetPopFlag());
            Play.InGame(14, host =>
            {
                // The puffer bursts on the bubble it lands by and those around it: here gray ones.
                SkillProcess.StartSkillProcess(11000, 3, 4);
                // At stage 14's (3,4), the burst flags exactly four bubbles.
                Assert.True(Play.At(3, 4).GetPopFlag() && Play.At(3, 5).GetPopFlag() && Play.At(2, 4).GetPopFlag() && Play.At(2, 5).GetPopFlag());
                Assert.Equal(4, flagged());
            });
            Play.InGame(15, host =>
            {
                SkillProcess.StartSkillProcess(11000, 3, 4);
                // The same burst at stage 15's (3,4) flags nothing.
                Assert.Equal(0, flagged());
                // The eel runs the whole row, the marlin up the column.
                SkillProcess.StartSkillProcess(10100, 2, 1);
                // The flags add up across calls: eight after the row, then three more from the
                // column makes eleven.
                Assert.Equal(8, flagged());
                SkillProcess.StartSkillProcess(10001, 3, 1);
                Assert.True(Play.At(3, 1).GetPopFlag() && Play.At(1, 1).GetPopFlag() && Play.At(0, 2).GetPopFlag());
                Assert.Equal(11, flagged());
                // The whale takes every bubble in reach, stone too.
                SkillProcess.StartSkillProcess(11111, 0, 0);
                // Every bubble on the map ends up flagged.
                Assert.Equal(GameObject.FindGameObjectsWithTag("Bubble").Length, flagged());
            });
        }
    }
}
