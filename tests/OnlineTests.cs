/*
 * The online services as the game joins them: sign-in, cloud save, ads, the web server's config,
 * support rewards and sheet export. In-process, running the frames here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SOLVITIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's code runs in this process and advances only when PlayerLoop.Frame is called, so
    /// callbacks from coroutines and web requests arrive only while Until spins.
    /// </summary>
    public class OnlineTests
    {
        /// <summary> Runs frames until done answers true or a few seconds pass. </summary>
        private static bool Until(Func<bool> done, float seconds = 5f)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // done is checked before each frame and once more after the loop, so a condition met
            // on the last frame still counts. The default limit is five seconds.
            while (!done() && sw.Elapsed.TotalSeconds < seconds)
            {
                PlayerLoop.Frame();
                Thread.Sleep(1);
            }
            return done();
        }

        internal static void Hosts(string address)
        {
            // Maps the two host names the game calls to the test server's address,
            // comma-separated; null removes the variable altogether.
            Environment.SetEnvironmentVariable("GAME_HOSTS", address == null ? null : "rewards.example=" + address + ",docs.google.com=" + address);
        }

        /// <summary> Runs the body on a fresh data folder, then puts the saves in memory back as they were for the tests after. </summary>
        private static void Fresh(Action body)
        {
            Play.InProcess(Play.NewDataDir(), () =>
            {
                // Restoring in finally covers a body that throws on a failed assert.
                string user = User.SaveDataToString(), item = Item.SaveDataToString(), stage = Stage.SaveDataToString(), acv = Achievement.SaveDataToString();
                try { body(); }
                finally
                {
                    User.StringToSaveData(user);
                    Item.StringToSaveData(item);
                    Stage.StringToSaveData(stage);
                    Achievement.StringToSaveData(acv);
                }
            });
        }

        /// <summary> Fresh, with the game's hosts pointed at a running server. </summary>
        private static void Online(Action<ServerProcess> body)
        {
            using (ServerProcess server = new ServerProcess())
            {
                Hosts(server.Address);
                // Hosts is reset in finally before the server is disposed, so no later test
                // reaches a closed address.
                try { Fresh(() => body(server)); }
                finally { Hosts(null); }
            }
        }

        private static string DataFile(string name) { return Path.Combine(Application.persistentDataPath, name); }

        private static bool SignIn()
        {
            // Reading ok right after the call relies on the sign-in callback running before
            // LoginGameCenter returns; a later callback would read as false.
            bool ok = false;
            User.LoginGameCenter(b => ok = b);
            return ok;
        }

        [Fact]
        public void SignInSetsTheLoginFlagAndSignOutEndsIt()
        {
            Fresh(() =>
            {
                GameCenter.Logout();
                // Starting signed out with the flag cleared shows that sign-in is what sets it,
                // and User.Load shows the flag was saved, not only held in memory.
                User.SAVE_DATA.is_login = false;
                Assert.True(SignIn());
                Assert.True(GameCenter.Authenticated);
                User.Load();
                Assert.True(User.SAVE_DATA.is_login);
                GameCenter.Logout();
                Assert.False(GameCenter.Authenticated);
            });
        }

        [Fact]
        public void SignedOutTheCloudAndAchievementsAnswerFailureAndNothingIsKept()
        {
            Fresh(() =>
            {
                GameCenter.Logout();
                // Nullable flags tell a callback that answered false from one that never ran.
                // loaded starts non-null, so a null answer can be seen.
                bool? saved = null, unlocked = null;
                string loaded = "";
                GameCenter.SaveGame(SaveDataMgr.CLOUD_SAVE_FILE_NAME, "{}", b => saved = b);
                GameCenter.LoadGame(SaveDataMgr.CLOUD_SAVE_FILE_NAME, s => loaded = s);
                GameCenter.UnlockAchievement("ACHIEVEMENT_ID_CONQUEROR", b => unlocked = b);
                User.ReportLeaderboard();
                Assert.False(saved);
                Assert.Null(loaded);
                Assert.False(unlocked);
                Assert.False(Directory.Exists(DataFile("savedgames")));
            });
        }

        [Fact]
        public void CloudSaveAndLoadRestoreGoldItemsAndScores()
        {
            Fresh(() =>
            {
                Assert.True(SignIn());
                User.GOLD = 1234;
                Item.SetCnt(Item.eItem.ITEM2, 7);
                Stage.SetScore(2, 4321);
                bool saved = false;
                // The whole save set, from User, Item and Stage, goes into one cloud file under
                // savedgames in the data folder.
                GameCenter.SaveGame(SaveDataMgr.CLOUD_SAVE_FILE_NAME, SaveDataMgr.SaveDataToCloudData(), b => saved = b);
                Assert.True(saved);
                Assert.True(File.Exists(DataFile("savedgames/" + SaveDataMgr.CLOUD_SAVE_FILE_NAME)));

                User.GOLD = 1;
                Item.SetCnt(Item.eItem.ITEM2, 0);
                Stage.SetScore(2, 0);
                string data = null;
                GameCenter.LoadGame(SaveDataMgr.CLOUD_SAVE_FILE_NAME, s => data = s);
                SaveDataMgr.CloudDataToSaveData(data);
                Assert.Equal(1234, User.GOLD);
                Assert.Equal(7, Item.GetCnt(Item.eItem.ITEM2));
                Assert.Equal(4321, Stage.GetScore(2));

                // A saved game never written reads back empty, which the options popup takes as a failed load.
                GameCenter.LoadGame("other.dat", s => data = s);
                Assert.Equal(string.Empty, data);
                GameCenter.Logout();
            });
        }

        [Fact]
        public void InterstitialsComeEveryFewPlaysAndRewardedVideosPay()
        {
            Fresh(() =>
            {
                AdsMgr ads = Singleton<AdsMgr>.Instance;
                // Both networks must be ready first. The config is then cleared, so only
                // adshowplaycount 2 and one network at a time decide.
                Assert.True(Until(() => VungleMgr.IsUseable && AdcolonyMgr.IsUseable));
                GameBoost.Instance.ClearConfig();
                GameBoost.mConfigRequest.adshowplaycount = 2;
                Sound.PlayBgm(Sound.eType.BG_STAGE_SELECT);
                foreach (string network in new[] { "vungle", "admob", "applovin", "adcolony" })
                {
                    GameBoost.mConfigRequest.mediationArray = new[] { network };
                    // Init is called after each change of mediationArray, so that network is the
                    // one asked.
                    ads.Init();
                    int finished = 0;
                    // With a count of 2, the first check shows nothing and calls back at once. The
                    // second check, once an ad has loaded, calls back only when the ad closes.
                    ads.CheckShowInterstitial(() => finished++);
                    Assert.Equal(1, finished);
                    Assert.True(Until(() => AdsMgr.IsLoadedInterstitialAd), network);
                    ads.CheckShowInterstitial(() => finished++);
                    Assert.Equal(1, finished);
                    Assert.True(Until(() => finished == 2), network);
                    // The music paused for the ad plays again once it closes.
                    Assert.True(Sound.IsPlayingBgm(Sound.eType.BG_STAGE_SELECT), network);
                }

                // Prefabs are registered before the video ads, which are handed this canvas as the
                // parent for their UI.
                Host.Prefabs.Register();
                RectTransform parent = new GameObject("Canvas").AddComponent<RectTransform>();
                foreach (string network in new[] { "vungle", "applovin", "adcolony" })
                {
                    GameBoost.mConfigRequest.videomediArray = new[] { network };
                    bool? rewarded = null;
                    // Each video network in turn is expected to answer true, a completed view that
                    // pays.
                    User.ShowVideoAds(parent, b => rewarded = b);
                    Assert.True(Until(() => rewarded != null), network);
                    Assert.True(rewarded, network);
                }
                UnityEngine.Object.Destroy(parent.gameObject);
            });
        }

        [Fact]
        public void ServerConfigIsKeptOnlyWhenItsResultIs200()
        {
            Online(server =>
            {
                // The link is sent with spaces round it, and the check expects it trimmed. The
                // image is any bytes, as only the saved file is checked.
                server.Put("config.json", "{\"result\":200,\"adshowplaycount\":5,\"mediationArray\":[\"admob\"],"
                    + "\"androbannerad\":[{\"adlink_andro\":\" http://example.com/a \",\"adimgurl\":\"http://rewards.example/banners/b.png\"}]}");
                server.Put("banners/b.png", "not an image");
                GameBoost.Instance.GetConfig();
                Assert.True(Until(() => GameBoost.mConfigRequest.result == 200));
                Assert.Equal(5, GameBoost.mConfigRequest.adshowplaycount);
                Assert.Equal(new[] { "admob" }, GameBoost.mConfigRequest.mediationArray);
                Assert.Equal("http://example.com/a", GameBoost.BANNER.link);
                Assert.True(Until(() => File.Exists(DataFile("banner_img_0.png"))));

                // Another result, or no answer at all, leaves the built-in config.
                server.Put("config.json", "{\"result\":500,\"adshowplaycount\":9,\"androbannerad\":[]}");
                GameBoost.Instance.GetConfig();
                // With a condition that is never true, Until only runs frames for half a second so
                // the request can finish.
                Until(() => false, 0.5f);
                // A result of 500 is dropped: result reads 0, and adshowplaycount keeps the
                // built-in 3 rather than 9.
                Assert.Equal(0, GameBoost.mConfigRequest.result);
                Assert.Equal(3, GameBoost.mConfigRequest.adshowplaycount);
                Hosts(null);
                // Setting 200 by hand makes it visible that a failed request with no server resets
                // result to 0.
                GameBoost.mConfigRequest.result = 200;
                GameBoost.Instance.GetConfig();
                Until(() => false, 0.5f);
                Assert.Equal(0, GameBoost.mConfigRequest.result);
            });
        }

        private static void GetCS()
        {
            bool done = false;
            // GetCS is a coroutine with no callback, so Then runs it and sets done when it ends,
            // giving Until something to wait on.
            GameBoost.Instance.StartCoroutine(Then(GameBoost.Instance.GetCS(), () => done = true));
            Assert.True(Until(() => done));
        }

        private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action then)
        {
            // Yielding the started coroutine suspends Then until it finishes, so then runs only
            // after GetCS is done.
            yield return GameBoost.Instance.StartCoroutine(routine);
            then();
        }

        [Fact]
        public void SupportRewardsGoOnceToTheIdTheServerGave()
        {
            Online(server =>
            {
                // With the id empty, the server is expected to issue one, which GetCS stores in
                // the save.
                User.SAVE_DATA.id = string.Empty;
                GetCS();
                string id = User.SAVE_DATA.id;
                Assert.False(GameBoost.IsError);
                Assert.NotEmpty(id);

                // Rewards are name and count pairs, and entries with the same name add up, so gold
                // 500 and 5 give 505 in REWARD_CNT.
                server.Put("cs/" + id + ".json", "[[\"gold\",500],[\"item1\",2],[\"gold\",5]]");
                int gold = User.GOLD + 505, items = Item.GetCnt(Item.eItem.ITEM1) + 2;
                GetCS();
                Assert.Equal(505, GameBoost.REWARD_CNT["gold"]);
                // Reloading the saves shows the rewards were saved, not only held in memory.
                User.Load();
                Item.Load();
                Assert.Equal(gold, User.GOLD);
                Assert.Equal(items, Item.GetCnt(Item.eItem.ITEM1));
                // A third fetch for the same id is expected to bring no rewards, so each list is
                // paid once.
                GetCS();
                Assert.Empty(GameBoost.REWARD_CNT);

                // An id the server does not know gets nothing; no server is an error.
                User.SAVE_DATA.id = "unknown";
                // The id is not replaced, and gold after the failed fetch still matches the total
                // reached before.
                GetCS();
                Assert.False(GameBoost.IsError);
                Assert.Equal("unknown", User.SAVE_DATA.id);
                Hosts(null);
                GetCS();
                Assert.True(GameBoost.IsError);
                Assert.Equal(gold, User.GOLD);
            });
        }

        [Fact]
        public void SheetDownloadWritesTheCsvToTheDataFolder()
        {
            Online(server =>
            {
                // The two ids given to DownloadFile, KEY and 7, are expected to fetch
                // sheets/KEY_7.csv from the server.
                server.Put("sheets/KEY_7.csv", "ID,TEXT\n1,Hello\n");
                bool done = false;
                string error = null;
                GoogleSpreadSheets.Instance.DownloadFile("KEY", "7", "sheet.csv", () => done = true, e => error = e);
                Assert.True(Until(() => done || error != null));
                Assert.Equal("ID,TEXT\n1,Hello\n", File.ReadAllText(DataFile("sheet.csv")));

                // A sheet the server lacks, or no server, goes to the error callback and writes nothing.
                done = false;
                GoogleSpreadSheets.Instance.DownloadFile("KEY", "8", "other.csv", () => done = true, e => error = e);
                Assert.True(Until(() => error != null));
                // The error text is expected to begin with the HTTP status, 404 for a missing
                // sheet.
                Assert.StartsWith("404", error);
                Hosts(null);
                error = null;
                GoogleSpreadSheets.Instance.DownloadFile("KEY", "7", "other.csv", () => done = true, e => error = e);
                Assert.True(Until(() => error != null));
                // done was reset before the 404 case, so this shows that no attempt since then
                // reported success.
                Assert.False(done);
                Assert.False(File.Exists(DataFile("other.csv")));
            });
        }
    }
}
