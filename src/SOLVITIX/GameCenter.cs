/*
 * Wraps Google Play Games sign-in, leaderboards, achievements and cloud saves behind static
 * methods that report through callbacks. When the player is not signed in, most calls answer at
 * once with false, null or a bare callback. Two dictionaries cache the best known score for each
 * leaderboard and the progress of each achievement, so that repeat reports are skipped.
 * LoadLeaderboard and LoadAchievement refill these caches from the server. A cloud save or load
 * opens the named snapshot with longest-playtime conflict resolution, then commits or reads the
 * bytes through private callbacks. Those callbacks reach the caller through the static fields
 * mOnSaveCallback and mOnLoadCallback, which hold only the most recent request's callback.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections.Generic;
using System.Text;

namespace SOLVITIX
{
	public class GameCenter
	{
		#region PRIVATE_FUNCTION
		/// <summary>
		/// Last step of a cloud save, reached from CommitUpdate; it reports to whichever callback
		/// SaveGame stored most recently.
		/// </summary>
		private static void OnSavedGameWritten(SavedGameRequestStatus _status, ISavedGameMetadata _game)
		{
			if (_status == SavedGameRequestStatus.Success)
			{
				if (mOnSaveCallback != null)
					mOnSaveCallback(true);
			}
			else if (mOnSaveCallback != null)
			{
				mOnSaveCallback(false);
			}
		}
		/// <summary> Callback for when a game state has been found. Moves to the LoadGame function. </summary>
		private static void OnLoadGameOpened(SavedGameRequestStatus _status, ISavedGameMetadata _game)
		{
			// On success it moves on to reading the snapshot's bytes, and the load callback then
			// fires from OnSavedGameDataRead instead of here.
			if (_status == SavedGameRequestStatus.Success)
			{
				LoadGame(_game);
			}
			else if (mOnLoadCallback != null)
			{
				mOnLoadCallback(null);
			}
		}
		/// <summary>
		/// Turns the bytes back into text as UTF-8, the inverse of the encoding used in the public
		/// SaveGame.
		/// </summary>
		private static void OnSavedGameDataRead(SavedGameRequestStatus _status, byte[] _data)
		{
			if (_status == SavedGameRequestStatus.Success)
			{
				if (mOnLoadCallback != null)
					mOnLoadCallback(Encoding.UTF8.GetString(_data));
			}
			else if (mOnLoadCallback != null)
			{
				mOnLoadCallback(null);
			}
		}
		#endregion
		#region PRIVATE
		/// <summary>
		/// True while an Authenticate call is pending, so overlapping Login calls are ignored.
		/// </summary>
		private static bool mAuthenticating = false;
		private static Action<bool> mOnSaveCallback = null;
		private static Action<string> mOnLoadCallback = null;
		/// <summary>
		/// Progress cache: 0 when known but not complete and 100 once unlocked;
		/// IncrementAchievement stores its step count here instead.
		/// </summary>
		private static Dictionary<string, int> mAchievements = new Dictionary<string, int>();
		/// <summary>
		/// The highest score known for this player on each leaderboard, used to skip reports that
		/// would not raise it.
		/// </summary>
		private static Dictionary<string, long> mLeaderboards = new Dictionary<string, long>();
		#endregion
		#region PUBLIC
		public static bool Authenticating { get { return mAuthenticating; } }
		public static bool Authenticated {  get { return Social.Active.localUser.authenticated; } }
		/// <summary>
		/// Empty when not signed in; LoadLeaderboard compares each score's owner against this
		/// value.
		/// </summary>
		public static string USER_ID { get { return Authenticated ? Social.Active.localUser.id : string.Empty; } }

		public static void Login(Action<bool> _callback)
		{
			if (Authenticated) // 게임 센터 이미 로그인 한 경우, 콜백
			{
				if (_callback != null) _callback(true);
			}
			else // 게임 센터 로그인 시도
			{
				// A second Login while one is pending returns without calling its callback, so
				// that caller gets no answer.
				if (mAuthenticating == true) // 이미 로그인을 시도했다면 패스
				{ }
				else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				{
					// Editor builds skip sign-in and report failure at once.
					mAuthenticating = false;
					if (_callback != null) _callback(false);
				}
				else
				{
					mAuthenticating = true;

					// 게임 센터의 설정과 초기화
					PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
					// Saved games are enabled in the config, which must be initialized before
					// Activate makes PlayGamesPlatform the Social.Active platform; the cast in the
					// success branch depends on that.
					PlayGamesPlatform.InitializeInstance(config);
					PlayGamesPlatform.DebugLogEnabled = false;
					PlayGamesPlatform.Activate();

					Social.localUser.Authenticate(delegate (bool _success)
					{
						// Cleared before the callback runs, so the callback can call Login again.
						mAuthenticating = false; // 로그인 시도 끝나고 세팅

						if (_success) // 게임 센터 로그인 성공
						{
							((PlayGamesPlatform)Social.Active).SetGravityForPopups(Gravity.TOP); // Android 게임 센터 프로모션이 위아래로 배치!
						}

						if (_callback != null) _callback(_success);
					});
				}
			}
		}
		/// <summary> 게임센터 로그아웃 </summary>
		public static void Logout()
		{
			PlayGamesPlatform.Instance.SignOut();
		}


		/// <summary> 리더보드 </summary>
		public static void ReportLeaderboard(string _leaderId, long _score, Action<bool> _callback)
		{
			if (Authenticated == false || string.IsNullOrEmpty(_leaderId))
			{
				if (_callback != null) _callback(false);
				return;
			}
			if (mLeaderboards.ContainsKey(_leaderId) == false)
			{
				mLeaderboards.Add(_leaderId, 0);
			}
			// Example: with 500 cached, reporting 500 or 420 returns true with no network call,
			// while 650 is sent and cached only if the server accepts it.
			if (mLeaderboards[_leaderId] >= _score) // 이전에 업로드 했던 값보다 작다면 패쓰
			{
				if (_callback != null) _callback(true);
				return;
			}

			Social.ReportScore(_score, _leaderId, delegate (bool _success)
			{
				if (_success) // 다운로드 했던 결과 값보다 높으면, SUCCESS
				{
					mLeaderboards[_leaderId] = _score;
				}

				if (_callback != null) _callback(_success);
			});
		}
		public static void LoadLeaderboard(string _leaderId, Action _callback)
		{
			if (Authenticated == false || string.IsNullOrEmpty(_leaderId))
			{
				if (_callback != null) _callback();
				return;
			}

			PlayGamesPlatform.Instance.LoadScores(_leaderId, delegate (IScore[] _datas)
			{
				for (int i = 0; i < _datas.Length; ++i)
				{
					IScore data = _datas[i];
					// Only the entry owned by the signed-in player updates the cache; if no entry
					// matches, the cache stays as it was.
					if (data.userID == USER_ID)
					{
						if (mLeaderboards.ContainsKey(data.leaderboardID))
						{
							mLeaderboards[data.leaderboardID] = data.value;
						}
						else
						{
							mLeaderboards.Add(data.leaderboardID, data.value);
						}
						break;
					}
				}
				if (_callback != null) _callback();
			});
		}
		/// <summary> 재귀함수로 순서대로 리더보드 데이터 가져오기 </summary>
		public static void LoadLeaderboard(int _index, string[] _list, Action _callback)
		{
			// Loads one leaderboard at a time and starts the next only from the previous load's
			// callback, so requests run in order. Example: three IDs from index 0 load entries 0,
			// 1 and 2, and then call _callback once.
			if (Authenticated == false || _list == null || _list.Length <= 0)
			{
				if (_callback != null) _callback();
				return;
			}

			LoadLeaderboard(_list[_index], delegate
			{
				if (_index + 1 < _list.Length) // " _index < _list.Length " 로 조건을 걸게 되면, 마지막 _index가 " _list.Length - 1 " 이면 ("_index < _list.Length" 가 true 되어 아래 함수 LoadLeaderboard 가 1회 추가로 실행됨.)
				{
					LoadLeaderboard(_index + 1, _list, _callback);
				}
				else if (_callback != null)
				{
					_callback();
				}
			});
		}
		/// <summary> 리더보드 UI </summary>
		public static void ShowLeaderboardUI()
		{
			if (Authenticated)
			{
				Social.ShowLeaderboardUI();
			}
		}


		/// <summary> 업적 </summary>
		public static bool IsUnlockAchievement(string _achId)
		{
			// IDs never loaded or reported count as locked.
			if (mAchievements.ContainsKey(_achId) == false)
			{
				return false;
			}

			return (mAchievements[_achId] >= 100);
		}
		public static void UnlockAchievement(string _achId, Action<bool> _callback)
		{
			if (Authenticated == false || string.IsNullOrEmpty(_achId))
			{
				if (_callback != null) _callback(false);
				return;
			}
			if (mAchievements.ContainsKey(_achId) == false)
			{
				mAchievements.Add(_achId, 0);
			}
			if (mAchievements[_achId] >= 100) // 이미 창적 달성한 업적이면 패쓰
			{
				if (_callback != null) _callback(true);
				return;
			}

			// Sends full progress, and the cache is marked 100 only when the server accepts it.
			Social.ReportProgress(_achId, 100f, delegate (bool _success)
			{
				if (_success)
				{
					mAchievements[_achId] = 100;
				}

				if (_callback != null) _callback(_success);
			});
		}
		public static void IncrementAchievement(string _achId, int _steps, Action<bool> _callback)
		{
			if (Authenticated == false || string.IsNullOrEmpty(_achId))
			{
				if (_callback != null) _callback(false);
				return;
			}
			if (mAchievements.ContainsKey(_achId) == false)
			{
				mAchievements.Add(_achId, 0);
			}
			// Example: after a successful report of 3, a later call with 2 or 3 returns true at
			// once, while 5 is sent and stored as 5. _steps is passed straight through as the
			// progress value.
			if (mAchievements[_achId] >= _steps) // 이미 창적 달성한 업적이면 패쓰
			{
				if (_callback != null) _callback(true);
				return;
			}

			Social.ReportProgress(_achId, _steps, delegate (bool _success)
			{
				if (_success)
				{
					mAchievements[_achId] = _steps;
				}

				if (_callback != null) _callback(_success);
			});
		}
		public static void LoadAchievement(Action _callback)
		{
			if (Authenticated == false)
			{
				if (_callback != null) _callback();
				return;
			}

			PlayGamesPlatform.Instance.LoadAchievements(delegate (IAchievement[] _datas)
			{
				if (_datas != null)
				{
					for (int i = 0; i < _datas.Length; ++i)
					{
						IAchievement data = _datas[i];
						int progress = 0;
						// Only completion is kept, so a partly done achievement is cached as 0.
						if (data.completed)
							progress = 100;

						if (mAchievements.ContainsKey(data.id))
						{
							mAchievements[data.id] = progress;
						}
						else
						{
							mAchievements.Add(data.id, progress);
						}
					}
				}
				if (_callback != null) _callback();
			});
		}
		/// <summary> 업적 UI </summary>
		public static void ShowAchievementsUI()
		{
			if (Authenticated)
			{
				Social.ShowAchievementsUI();
			}
		}


		/// <summary> 게임 클라우드 </summary>
		public static void SaveGame(string _filename, string _data, Action<bool> _onSuccess)
		{
			if (Authenticated == false)
			{
				if (_onSuccess != null) _onSuccess(false);
				return;
			}

			// Stored before the open so that OnSavedGameWritten can reach it; if the open itself
			// fails, _onSuccess is answered directly.
			mOnSaveCallback = _onSuccess;

			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution(
				_filename,
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				delegate (SavedGameRequestStatus _status, ISavedGameMetadata _game)
				{
					if (_status == SavedGameRequestStatus.Success)
					{
						// The playtime metadata is the current clock time in ticks, so a later
						// save carries a larger playtime, which is the value UseLongestPlaytime
						// compares when resolving conflicts.
						SaveGame(_game, Encoding.UTF8.GetBytes(_data), TimeSpan.FromTicks(DateTime.Now.Ticks));
					}
					else if (_onSuccess != null)
					{
						_onSuccess(false);
					}
				});
		}
		public static void LoadGame(string _filename, Action<string> _onCallback)
		{
			if (Authenticated == false)
			{
				if (_onCallback != null) _onCallback(null);
				return;
			}

			// Loading continues in OnLoadGameOpened and then OnSavedGameDataRead, and one of them
			// delivers the text, or null, to this callback.
			mOnLoadCallback = _onCallback;

			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution(
				_filename,
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				OnLoadGameOpened);
		}
		/// <summary> Saves the game. Handles opening the saved game, converting the game
		/// state to a byte array, and handling the result. </summary>
		private static void SaveGame(ISavedGameMetadata _game, byte[] _savedData, TimeSpan _totalPlaytime)
		{
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			SavedGameMetadataUpdate updateForMetadata = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(_totalPlaytime)
				.WithUpdatedDescription("Saved game at " + DateTime.Now)
				.Build();
			// Writes the bytes and metadata together; the result arrives in OnSavedGameWritten.
			savedGameClient.CommitUpdate(_game, updateForMetadata, _savedData, OnSavedGameWritten);
		}
		/// <summary> Loads the game. Handles opening the saved game and handling
		/// the result. </summary>
		private static void LoadGame(ISavedGameMetadata _game)
		{
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(_game, OnSavedGameDataRead);
		}
		/// <summary> Debug </summary>
		private void DeleteGameData(string filename)
		{
			// Opens the named snapshot and hands it to DeleteSavedGame, which deletes it only when
			// the open succeeded.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution(
				filename,
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				DeleteSavedGame);
		}
		/// <summary> Debug </summary>
		public void DeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			if (status == SavedGameRequestStatus.Success)
			{
				ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
				saveGame.Delete(game);
			}
		}
		#endregion
	}
}
