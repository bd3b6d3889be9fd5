// Stand-in for the Play Games platform: sign-in always succeeds as one local player, and the
// scores and achievement progress it is given are kept in savedgames/records.json under
// Application.persistentDataPath, so they load back after a restart. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform sInstance = null;

        private readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();
        private readonly SavedGameClient mSavedGame;

        private PlayGamesPlatform()
        {
            mSavedGame = new SavedGameClient(this);
        }

        /// <summary>
        /// Setting this has no effect here, while in the plugin it turns on its debug logging.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null) sInstance = new PlayGamesPlatform();
                return sInstance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here; the plugin uses it to set up its client, for
            // example to enable saved games.
            if (sInstance == null) sInstance = new PlayGamesPlatform();
        }

        /// <summary> Makes this platform the one behind UnityEngine.Social. </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary> The folder that holds the saved games and the records file. </summary>
        internal static string Folder
        {
            get
            {
                string dir = Path.Combine(Application.persistentDataPath, "savedgames");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public ILocalUser localUser { get { return mLocalUser; } }

        public ISavedGameClient SavedGame { get { return mSavedGame; } }

        internal bool IsAuthenticated() { return mLocalUser.authenticated; }

        public void SignOut()
        {
            mLocalUser.SignOut();
        }

        /// <summary>
        /// This is empty here, while the plugin uses it to place its popups on screen.
        /// </summary>
        public void SetGravityForPopups(Gravity gravity)
        {
        }

        /// <summary> Keeps the highest progress reported for the achievement. </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = false;
            if (IsAuthenticated() && !string.IsNullOrEmpty(achievementID))
            {
                Records rec = Records.Load();
                double old;
                if (!rec.achievements.TryGetValue(achievementID, out old) || old < progress)
                {
                    rec.achievements[achievementID] = progress;
                }
                ok = rec.Save();
            }
            if (callback != null) callback(ok);
        }

        /// <summary> Keeps the best score reported on the board. </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = false;
            if (IsAuthenticated() && !string.IsNullOrEmpty(board))
            {
                Records rec = Records.Load();
                long old;
                if (!rec.scores.TryGetValue(board, out old) || old < score)
                {
                    rec.scores[board] = score;
                }
                ok = rec.Save();
            }
            if (callback != null) callback(ok);
        }

        /// <summary> The local player's kept score on the board, if any. </summary>
        public void LoadScores(string leaderboardId, Action<IScore[]> callback)
        {
            // At most one score comes back here, the local player's own, where the plugin loads
            // the board's scores from the server.
            List<IScore> list = new List<IScore>();
            long value;
            if (IsAuthenticated() && Records.Load().scores.TryGetValue(leaderboardId, out value))
            {
                list.Add(new PlayGamesScore(leaderboardId, value, mLocalUser.id));
            }
            if (callback != null) callback(list.ToArray());
        }

        /// <summary> Every achievement reported so far; completed at a progress of 100. </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            if (IsAuthenticated())
            {
                foreach (KeyValuePair<string, double> kv in Records.Load().achievements)
                {
                    list.Add(new PlayGamesAchievement(kv.Key, kv.Value >= 100.0));
                }
            }
            if (callback != null) callback(list.ToArray());
        }

        public void ShowAchievementsUI()
        {
            if (!IsAuthenticated()) return;
            foreach (KeyValuePair<string, double> kv in Records.Load().achievements)
            {
                Debug.Log("[Achievements] " + kv.Key + " " + kv.Value);
            }
        }

        public void ShowLeaderboardUI()
        {
            if (!IsAuthenticated()) return;
            foreach (KeyValuePair<string, long> kv in Records.Load().scores)
            {
                Debug.Log("[Leaderboard] " + kv.Key + " " + mLocalUser.id + " " + kv.Value);
            }
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            private bool mAuthenticated;

            /// <summary>
            /// This is a fixed id, not the signed-in player's account id as in the plugin.
            /// </summary>
            public string id { get { return mAuthenticated ? "local_player" : string.Empty; } }
            public bool authenticated { get { return mAuthenticated; } }

            public void Authenticate(Action<bool> callback)
            {
                mAuthenticated = true;
                if (callback != null) callback(true);
            }

            public void SignOut() { mAuthenticated = false; }
        }

        private class PlayGamesScore : IScore
        {
            public PlayGamesScore(string board, long value, string user)
            {
                leaderboardID = board;
                this.value = value;
                userID = user;
            }

            public string leaderboardID { get; private set; }
            public long value { get; private set; }
            public string userID { get; private set; }
        }

        private class PlayGamesAchievement : IAchievement
        {
            public PlayGamesAchievement(string id, bool completed)
            {
                this.id = id;
                this.completed = completed;
            }

            public string id { get; private set; }
            public bool completed { get; private set; }
        }

        // The kept scores (best per board) and achievement progress (highest per id).
        private class Records
        {
            public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
            public Dictionary<string, double> achievements { get; set; } = new Dictionary<string, double>();

            private static string FilePath { get { return Path.Combine(Folder, "records.json"); } }

            public static Records Load()
            {
                Records rec = null;
                try
                {
                    if (File.Exists(FilePath)) rec = JsonSerializer.Deserialize<Records>(File.ReadAllText(FilePath));
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    Debug.LogWarning("Play Games records unreadable: " + e.Message);
                }
                return rec ?? new Records();
            }

            public bool Save()
            {
                try
                {
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
                    return true;
                }
                catch (IOException e)
                {
                    Debug.LogWarning("Play Games records not written: " + e.Message);
                    return false;
                }
            }
        }
    }
}
