using System;
using UnityEngine;

namespace SOLVITIX
{
	public class User
	{
		[Serializable]
		public struct Data // 씬이 넘어가도 멤버 변수를 보존하기 위해서 쓰는 구조체 (JSON 파싱을 위해)
		{
			public string id;
			public int gold;
			public SystemLanguage language;
			public bool is_bgm;
			public bool is_fx;
			public bool is_login;			// 구글 플레이 로그인 성공 했는지 유저가 허락했는지
			public long cloud_save_time;	// 서버에 게임 데이터 저장한 시간
			public long login_time;			// 클라우드에 게임데이터 불러온 시간
			public bool is_review;			// 리뷰 했는지 안했는지
		}


		private const string SAVE_KEY = "user_save.dat";
		public static Data SAVE_DATA;


		/// <summary> 유저 정보 초기화 </summary>
		static User()
		{
			SAVE_DATA = new Data();

			SAVE_DATA.id = string.Empty;
			SAVE_DATA.gold = (int)Balance.GetVaule(Balance.eType.START_GOLD);
			SAVE_DATA.language = TextData.GetSystemLanguage(TextData.GetIDX(Application.systemLanguage));
			SAVE_DATA.is_bgm = true;
			SAVE_DATA.is_fx = true;
			SAVE_DATA.is_login = false;
			SAVE_DATA.cloud_save_time = 0;
			SAVE_DATA.login_time = 0;
			SAVE_DATA.is_review = false;


			Load();
		}


		public static int GOLD
		{
			get
			{
				return SAVE_DATA.gold;
			}

			set
			{
				if (value < 0) value = 0;
				else if (value > 999999999) value = 999999999;
				SAVE_DATA.gold = value;
			}
		}
		public static bool IsTermsUse
		{
			get
			{
				return PlayerPrefs.GetInt("TermsUse", 0) == 0 ? false : true;
			}

			set
			{
				PlayerPrefs.SetInt("TermsUse", value ? 1 : 0);
			}
		}

		public static int UseFreeContinueCnt { get; set; }


		#region SAVEDATA
		public static void Save()
		{
			PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
		}
		public static void Load()
		{
			string data = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
			if (string.IsNullOrEmpty(data)) Save();
			else SAVE_DATA = JsonUtility.FromJson<Data>(data);
		}
		public static string SaveDataToString()
		{
			return JsonUtility.ToJson(SAVE_DATA);
		}
		public static void StringToSaveData(string _json)
		{
			if (string.IsNullOrEmpty(_json) == false)
			{
				SAVE_DATA = JsonUtility.FromJson<Data>(_json);
				Save();
			}
		}
		#endregion


		#region GOOGLE_PLAY_GAME
		/// <summary> 구글 플레이 로그인 뉴학습! </summary>
		public static void LoginGameCenter(Action<bool> _callback)
		{
			if (GameCenter.Authenticated) // 이미 로그인 했다면 바로 콜백
			{
				if (_callback != null) _callback(true);
				return;
			}
			GameCenter.Login(delegate (bool _b) 
			{
				if (User.SAVE_DATA.is_login != _b) // 로그인 유무가 바뀌어야 세이브 한다.
				{
					User.SAVE_DATA.is_login = _b;
					User.Save();
				}
				
				if (_b) // 로그인 했으면, 업적 불러오기
				{
					GameCenter.LoadAchievement(null);
				}

				if (_callback != null) _callback(_b);
			});
		}
		/// <summary> 리더보드 점수 보내기 </summary>
		public static void ReportLeaderboard()
		{
			if (GameCenter.Authenticated == false)
			{
				return;
			}

			long score = 0; // 업로드로 보낼 스코어 초기화
			for (int i = 1; i <= Stage.MAX_CNT; ++i)
			{
				score += Stage.GetScore(i);
			}

			GameCenter.ReportLeaderboard("YOUR_LEADERBOARD_ID", score, null);
		}
		/// <summary> 업적 달성 하기 뉴학습! </summary>
		public static void ReportAchievements()
		{
			if (GameCenter.Authenticated == false)
			{
				return;
			}

			ReportAchievement(1);
		}
		/// <summary> 재귀 함수로 업적 구글 게임센터로 보내기 </summary>
		private static void ReportAchievement(int _id)
		{
			if (_id < 1 || _id > Achievement.MAX_CNT)
			{
				return;
			}

			Achievement.Book book = Achievement.GetBook(_id);
			if (Achievement.GetProgress(_id) >= book.Acv_Num && GameCenter.IsUnlockAchievement(book.Acv_GPGS) == false)
			{
				GameCenter.UnlockAchievement(book.Acv_GPGS, delegate (bool _b) { ReportAchievement(_id + 1); });
			}
			else
			{
				ReportAchievement(_id + 1);
			}
		}
		#endregion


		#region ADS
		/// <summary> 보상형 영상 보기 뉴학습! 실패할 경우가 많으니 예외처리 주의하자. </summary>
		public static void ShowVideoAds(RectTransform _parent, Action<bool> _onFinish)
		{
			if(NativeUtil.Instance.IsInternetConnected()) // 네트워크 연결이 되었다면
			{
				Menu.ShowActivityIndicator(_parent);
				Singleton<AdsMgr>.Instance.ShowRewardVideo(delegate(bool _b)
				{ 
					Menu.HideActivityIndicator();
					if (_onFinish != null) _onFinish(_b);
				});
			}
			else // 네트워크 연결이 되지 않았다면
			{
				ToastMsg.Instance.Show(_parent, TextData.GetText((int)TextData.eDefaultText.NETWORK_ERROR), 1f);
				if (_onFinish != null) _onFinish(false);
			}
		}
		#endregion
	}
}
