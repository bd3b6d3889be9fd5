/*
 * The menu and its popups, played by a returning player: stage select, today's gift, options, gold
 * shop, the activity indicator and toasts, the back key with the exit popup, and interstitials.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using SOLVITIX;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary> A player who agreed to the terms and cleared stages 1 to 3, so stage 4 is the current one. </summary>
        private static string ReturningPlayer()
        {
            string dir = Play.NewDataDir();
            Play.InProcess(dir, () =>
            {
                // Slot 0 is stage 1, and with scores in three slots the stage list is expected to
                // show four stages open.
                int[] scores = new int[500];
                scores[0] = 2500;
                scores[1] = 3500;
                scores[2] = 1200;
                PlayerPrefs.SetInt("TermsUse", 1);
                // The stage save goes in as the JSON that Stage.Data serialises to, under the key
                // the game reads it back from.
                PlayerPrefs.SetString("stage_save.dat", JsonUtility.ToJson(new Stage.Data { save_score = scores }));
            });
            return dir;
        }

        /// <summary> Reaches the menu, closes today's gift with the back key, then runs the commands; returns each `show`. </summary>
        private static string[] AtMenu(string dir, params string[] commands)
        {
            // wait 5 lets the menu come up with today's gift open, and back closes it before the
            // test's own commands run.
            string[] start = { "wait 5", "back" };
            string output = Play.Run(dir, start.Concat(commands).ToArray());
            // Each show prints text starting "scene ", so index 0 holds what came before the first
            // show. Each later index starts at a show and carries whatever was logged up to the
            // next one.
            return output.Split("scene ");
        }

        /// <summary> Opens stage 4 from the menu and leaves it through the pause popup, count times; each return ends with a `show Menu`. </summary>
        private static string[] Returns(int count)
        {
            string[] round = { "call Menu ClickStage 4", "wait 8", "call -Manager ButtonPause", "call PopupPause(Clone) ClickExit", "wait 3", "show Menu" };
            return Enumerable.Repeat(round, count).SelectMany(r => r).ToArray();
        }

        private static string Prefs(string dir)
        {
            // String values in the prefs file keep their quotes escaped; unescaping them lets
            // checks match JSON inside them, such as "is_bgm":false.
            return File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")).Replace("\\\"", "\"");
        }

        private static int Gold(string show)
        {
            // Reads the number on the Text line right after the Gold line. A show without it
            // leaves an empty group, and int.Parse throws.
            return int.Parse(Regex.Match(show, "Gold \\[GoldDisplayer\\].*\\n\\s*Text \\[Text\\] \"(\\d+)\"").Groups[1].Value);
        }

        [Fact]
        public void EveryFewReturnsToTheMenuShowAnInterstitial()
        {
            string dir = ReturningPlayer();
            string output = string.Join("scene ", AtMenu(dir, Returns(3)));
            int ad = output.IndexOf("[Ad] Vungle");
            Assert.Equal(1, Regex.Matches(output, "\\[Ad\\] ").Count);
            // One ad in three returns, logged after the second menu show, so it comes during the
            // third return.
            Assert.Equal(2, Regex.Matches(output.Substring(0, ad), "scene Menu").Count);
        }

        [Fact]
        public void TheServersConfigSetsHowOftenAndFromWhichNetworkInterstitialsCome()
        {
            using (ServerProcess server = new ServerProcess())
            {
                // The config asks for an interstitial every two plays, with admob first in the
                // mediation list.
                server.Put("config.json", "{\"result\":200,\"adshowplaycount\":2,\"mediationArray\":[\"admob\",\"vungle\"],\"androbannerad\":[]}");
                // The host process started by Play.Run inherits this environment variable, so its
                // requests reach the local server.
                OnlineTests.Hosts(server.Address);
                try
                {
                            // Index 0 is the start output and indexes 1 to 4 begin at the four
                            // returns' shows, so the ads from returns 2 and 4 fall at indexes 1
                            // and 3.
                            string[] shows = AtMenu(ReturningPlayer(), Returns(4));
                    // What a return logs comes before its show: the ads come with returns 2 and 4.
                    Assert.Equal(new[] { 0, 1, 0, 1, 0 }, shows.Select(s => Regex.Matches(s, "\\[Ad\\] AdMob interstitial shown").Count));
                    Assert.Equal(2, Regex.Matches(string.Join("", shows), "\\[Ad\\] ").Count);
                }
                finally
                {
                    OnlineTests.Hosts(null);
                }
            }
        }

        [Fact]
        public void StageSelectListsOpenAndLockedStagesAndOpensAStageThroughLoading()
        {
            string dir = ReturningPlayer();
            string[] shows = AtMenu(dir, "show StageList", "call Menu ClickStage 2", "wait 1", "show");
            // shows[1] is the stage list, with four open and three locked entries. Clicking stage
            // 2 reaches the Game scene, and the prefs keep OpenLevel 2 and TestMode 0.
            Assert.Equal(4, Regex.Matches(shows[1], " Open \\(").Count);
            Assert.Equal(3, Regex.Matches(shows[1], " Locked \\(").Count);
            Assert.StartsWith("Game", shows[2]);
            Assert.Matches("\"OpenLevel\": 2,", Prefs(dir));
            Assert.Matches("\"TestMode\": 0", Prefs(dir));
        }

        [Fact]
        public void ALockedStageDoesNothing()
        {
            string[] shows = AtMenu(ReturningPlayer(), "call Menu ClickStage 5", "wait 1", "show");
            Assert.StartsWith("Menu", shows[1]);
            Assert.Contains("StageList", shows[1]);
        }

        [Fact]
        public void TodaysGiftIsGivenOnceADay()
        {
            string dir = ReturningPlayer();
            int cnt = 0;
            DailyGift.eType gift = DailyGift.GetToday(ref cnt);
            // Gold is expected to be 300 plus the gift's count when the gift is gold, and 300
            // otherwise.
            int gold = 300 + (gift == DailyGift.eType.GOLD ? cnt : 0);

            // Run directly, without AtMenu, so the gift popup is still open to be shown before
            // back closes it.
            string[] first = Play.Run(dir, "wait 5", "show PopupDailyBonus(Clone)", "back", "show Gold").Split("scene ");
            Assert.Contains("mTextCnt [Text] \"x" + cnt + "\"", first[1]);
            Assert.Equal(gold, Gold(first[2]));
            if (gift != DailyGift.eType.GOLD)
            {
                // Item gifts land in save_cnt at the gift's enum value minus 2, so an enum value
                // of 3 checks slot 1.
                Assert.Equal(cnt.ToString(), Regex.Match(Prefs(dir), "save_cnt\":\\[([^\\]]*)").Groups[1].Value.Split(',')[(int)gift - 2]);
            }

            // A second run on the same folder and day shows no gift popup and leaves gold where it
            // was.
            string second = Play.Run(dir, "wait 5", "show");
            Assert.DoesNotContain("PopupDailyBonus", second);
            Assert.Equal(gold, Gold(second));
        }

        [Fact]
        public void OptionsSwitchSoundAndLanguageAndShowTheHelp()
        {
            string dir = ReturningPlayer();
            // Turns music and effects off, picks a language and opens help. The backs close the
            // language list, then help and the options popup, so no popup is left.
            string[] shows = AtMenu(dir, "call Menu ClickOption", "call PopupOption(Clone) ClickBGM", "call PopupOption(Clone) ClickFX",
                "call PopupOption(Clone) ClickLanguage", "call LanguageItem ClickButton", "show List", "back",
                "call PopupOption(Clone) ClickHelp", "show PopupHelp(Clone)", "back", "back", "show");
            // The check mark is expected on the line after Korean and not after English, and help
            // lists 29 entries.
            Assert.Matches("\"Korean\".*\\n\\s*mCheck", shows[1]);
            Assert.DoesNotMatch("\"English\".*\\n\\s*mCheck", shows[1]);
            Assert.Equal(29, Regex.Matches(shows[2], "HelpItem\\(Clone\\)").Count);
            Assert.Contains("Colour Bubble", shows[2]);
            Assert.DoesNotContain("Popup", shows[3]);
            string prefs = Prefs(dir);
            Assert.Contains("\"is_bgm\":false,\"is_fx\":false", prefs);
            Assert.Contains("\"language\":" + (int)SystemLanguage.Korean, prefs);
        }

        [Fact]
        public void OptionsLogInSaveAndLoadInTheCloudLogOutAndOpenSupportOffline()
        {
            string[] shows = AtMenu(ReturningPlayer(), "call Menu ClickOption", "call PopupOption(Clone) ClickLogin", "call PopupOption(Clone) ClickSave",
                "show PopupOption(Clone)", "show ToastMsg(Clone)", "wait 2", "call PopupOption(Clone) ClickLoad", "show PopupYesNo(Clone)",
                "call PopupYesNo(Clone) ClickYes", "show ToastMsg(Clone)", "call PopupOption(Clone) ClickLogout", "show PopupOption(Clone)",
                "call PopupOption(Clone) ClickSupport", "wait 1", "call PopupCSCenter(Clone) ClickOK", "wait 1", "show PopupCSCenter(Clone)");
            // shows[1] is the options popup signed in, with a save time in year-month-day form.
            // Then come the save toast, the load question and the load toast, the login button
            // back, and the support popup after OK with no indicator left.
            Assert.Contains("mButtonLogout", shows[1]);
            Assert.Matches("Time \\[Text,UITextFont\\] \"\\d{4}-\\d\\d-\\d\\d ", shows[1]);
            Assert.Contains("saved to the cloud", shows[2]);
            Assert.Contains("Load the cloud save?", shows[3]);
            Assert.Contains("loaded from the cloud", shows[4]);
            Assert.Contains("mButtonLogin", shows[5]);
            Assert.Contains("mInfos1", shows[6]);
            Assert.DoesNotContain("PopupIndicator", shows[6]);
        }

        [Fact]
        public void GoldShopGivesFreeGoldByVideoAndTheStoreRefusesAPurchase()
        {
            string[] shows = AtMenu(ReturningPlayer(), "show Gold", "call Menu ClickGoldShop", "call GoldShopItem ClickButton", "show Canvas",
                "wait 0.5", "show Gold", "call GoldShopItem(Clone) ClickButton", "back", "show");
            // The first shop item plays a rewarded video: the indicator is up at once, and half a
            // second later gold is 30 higher. The next item's purchase is refused and changes
            // nothing.
            int gold = Gold(shows[1]);
            Assert.Contains("PopupIndicator(Clone)", shows[2]);
            Assert.Equal(gold + 30, Gold(shows[3]));
            Assert.Equal(gold + 30, Gold(shows[4]));
            Assert.DoesNotContain("Popup", shows[4]);
        }

        [Fact]
        public void BackClosesTheTopmostPopupThenOpensTheExitPopupWithItsBannerAndMoreGamesWhoseYesQuits()
        {
            string[] shows = AtMenu(ReturningPlayer(), "call Menu ClickOption", "back", "show", "back", "show", "back", "show",
                "back", "call PopupExit(Clone) ClickMoreGame", "call PopupExit(Clone) ClickYes", "show");
            // The second back opens the exit popup, which logs its medium rectangle into shows[1];
            // the third back closes it, which logs the hide into shows[2].
            Assert.Contains("[Banner] Banner shown", shows[0]);
            Assert.DoesNotContain("Popup", shows[1]);
            Assert.Contains("[Banner] MediumRectangle shown", shows[1]);
            Assert.Contains("PopupExit(Clone)", shows[2]);
            Assert.Contains("[Banner] MediumRectangle hidden", shows[2]);
            Assert.DoesNotContain("Popup", shows[3]);
            Assert.Matches("\\[OpenURL\\] https://play.google.com/store/apps/dev\\?id=DEVELOPER_ID", shows[3]);
            // Yes quits the host before the final show prints, so there are four parts, the last
            // holding the link opened by More games.
            Assert.Equal(4, shows.Length);
        }
    }
}
