using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;

namespace SOLVITIX
{
	public class GameBoost : Singleton<GameBoost>
	{
		#region STRUCT
		[Serializable]
		public struct BannerAOS
		{
			public string adlink_andro; // 배너 광고 안드로이드 OS 클릭 시 이동할 링크
			public string adimgurl; // 배너 광고 이미지 주소
		}
		[Serializable]
		public struct BannerIOS
		{
			public string adlink_ios; // 배너 광고 아이폰 OS 클릭 시 이동할 링크
			public string adimgurl; // 배너 광고 이미지 주소
		}
		[Serializable]
		public struct ConfigRequest
		{
			public int goldBonusPercent; // 골드 퍼센트(100% = 1, 200% = 2, 300% = 3)
			public BannerAOS[] androbannerad; // 배너 광고 정보
			public BannerIOS[] iosbannerad; // 배너 광고 정보
			public int adshowplaycount; // 광고 보여줄 매치수(몇판후에 광고 보여줄건지 설정하는 것)
			public string[] mediationArray; // 우선순위를 두어 광고를 보여줄 광고 리스트
			public string[] videomediArray; // 비디오 광고 리스트
			public int result;
			public int cfgver;
			public long time;
		}
		public struct BannerInfo
		{
			public string link;
			public string img;
		}
		[Serializable]
		public struct CSRequest
		{
			public string gid;
			public string csid;
		}
		#endregion

		// 게임 ID
		public const string GAME_ID = "YOUR_GAME_ID";
		// 서버 연동에 사용할 conf 페이지 주소
		public const string CONFIG_URL = "http://rewards.example/api/?cfg=YOUR_GAME_ID_YOUR_CONFIG_KEY";
		// 보상지급 페이지 URL
		private const string CS_URL = "http://rewards.example/api/cs.php?q=";
		// 배너 이미지 파일 이름
		private const string BANNER_IMG_FILE_NAME = "banner_img_";
		// 게임 ID가 없을 때 응답 숫자
		private const int GAME_ID_NOT_FOUND = 999;
		// 새로운 기보CUID 얻기 명령의 응답 숫자
		private const int GET_NEW_USER_ID = 100;
		// 보상 지급 URL의 보상 아이템이 있을 때 응답 숫자
		private const int REWARD_ITEM_EXIST = 200;
		// 보상 지급 URL의 보상 아이템이 없을 때 응답 숫자
		private const int REWARD_ITEM_NOT_EXIST = 404;


		/// <summary> 배너 광고 클릭 시 이동할 링크와 배너 이미지 파일 이름을 순서대로 배너 광고 정보 전부 돌려보기 </summary>
		private static int BannerIndex = 0;


		/// <summary> 배너 광고 클릭 시 이동할 링크와 배너 이미지 파일 이름을 순서대로 돌려보기 </summary>
		public static BannerInfo BANNER
		{
			get
			{
				BannerInfo info = new BannerInfo();
				if (mConfigRequest.androbannerad != null && mConfigRequest.androbannerad.Length > 0)
				{
					info.link = mConfigRequest.androbannerad[BannerIndex].adlink_andro;
					info.img = BANNER_IMG_FILE_NAME + BannerIndex + ".png";

					++BannerIndex;
					if (BannerIndex >= mConfigRequest.androbannerad.Length)
					{
						BannerIndex = 0;
					}
				}
				return info;
			}
		}
		public static ConfigRequest mConfigRequest;
		public static bool IsError { get; private set; }
		public static Dictionary<string, int> REWARD_CNT { get; private set; } // 보상지급 페이지 응답의 보상 아이템을 저장!



		public void ClearConfig()
		{
			mConfigRequest = new ConfigRequest();
			BannerIndex = 0;
			mConfigRequest.goldBonusPercent = 0;
			mConfigRequest.adshowplaycount = 3;
			mConfigRequest.mediationArray = new string[] { "vungle", "admob", "applovin", "adcolony" };
			mConfigRequest.videomediArray = new string[] { "vungle", "applovin", "adcolony" };
		}
		/// <summary> 구성 정보 요청 </summary>
		public void GetConfig()
		{
			StartCoroutine(WaitForGetConfig());
		}
		/// <summary> 구성 정보 응답 </summary>
		private IEnumerator WaitForGetConfig()
		{
			ClearConfig();
			yield return null;

			using (WWW www = new WWW(CONFIG_URL))
			{
				while (www.isDone == false)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(www.error))
				{
					mConfigRequest = JsonUtility.FromJson<ConfigRequest>(www.text);

					for (int i = 0; i < mConfigRequest.androbannerad.Length; ++i)
					{
						mConfigRequest.androbannerad[i].adlink_andro = mConfigRequest.androbannerad[i].adlink_andro.Trim();
						mConfigRequest.androbannerad[i].adimgurl = mConfigRequest.androbannerad[i].adimgurl.Trim();

						StartCoroutine(DownloadTexture(mConfigRequest.androbannerad[i].adimgurl, BANNER_IMG_FILE_NAME + i + ".png"));
					}
				}

				if (mConfigRequest.result != REWARD_ITEM_EXIST)
				{
					ClearConfig();
				}
			}
		}
		private IEnumerator DownloadTexture(string _url, string _filename)
		{
			using (WWW www = new WWW(_url))
			{
				while (www.isDone == false)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(www.error))
				{
					byte[] tex = www.texture.EncodeToPNG();
					File.WriteAllBytes(Application.persistentDataPath + "/" + _filename, tex);
				}
				www.Dispose();
			}
		}

		/// <summary> 보상 지급 실행 </summary>
		/// <returns></returns>
		public IEnumerator GetCS()
		{
			IsError = false;
			if(REWARD_CNT == null)
			{
				REWARD_CNT = new Dictionary<string, int>();
			}
			REWARD_CNT.Clear();

			CSRequest data = new CSRequest();
			data.gid = GAME_ID;
			data.csid = User.SAVE_DATA.id;
			string json = JsonUtility.ToJson(data);
			json = Util.Base64Encoding(json);
			using (WWW www = new WWW(CS_URL + json))
			{
				while (www.isDone == false)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(www.error))
				{
					json = Util.Base64Decoding(www.text);
					var dict = Json.Deserialize(json) as Dictionary<string, object>;
					IsError = dict == null;
					if (!IsError && dict.ContainsKey("result"))
					{
						int result = int.Parse(dict["result"].ToString());
						if (result == GAME_ID_NOT_FOUND)
						{
						}
						else if (result == GET_NEW_USER_ID)
						{
							if (dict.ContainsKey("csid"))
							{
								User.SAVE_DATA.id = dict["csid"].ToString();
								User.Save();
							}
						}
						else if (result == REWARD_ITEM_EXIST)
						{
							if (dict.ContainsKey("items"))
							{
								var list = (List<object>)dict["items"];
								if (list != null)
								{
									bool money = false;
									bool item = false;

									for (int i = 0; i < list.Count; ++i)
									{
										var itemList = (List<object>)list[i];
										string key = itemList[0].ToString();
										if (key.Equals("gold"))
										{
											money = true;
											int cnt = int.Parse(itemList[1].ToString());
											if(REWARD_CNT.ContainsKey(key) == false)
											{
												REWARD_CNT.Add(key, cnt);
											}
											else
											{
												REWARD_CNT[key] += cnt;
											}

											User.GOLD += cnt;
										}
										else if (key.Equals("item1"))
										{
											item = true;
											int cnt = int.Parse(itemList[1].ToString());
											if (REWARD_CNT.ContainsKey(key) == false)
											{
												REWARD_CNT.Add(key, cnt);
											}
											else
											{
												REWARD_CNT[key] += cnt;
											}
											Item.AddCnt(Item.eItem.ITEM1, cnt);
										}
										else if (key.Equals("item2"))
										{
											item = true;
											int cnt = int.Parse(itemList[1].ToString());
											if (REWARD_CNT.ContainsKey(key) == false)
											{
												REWARD_CNT.Add(key, cnt);
											}
											else
											{
												REWARD_CNT[key] += cnt;
											}
											Item.AddCnt(Item.eItem.ITEM2, cnt);
										}
										else if (key.Equals("item3"))
										{
											item = true;
											int cnt = int.Parse(itemList[1].ToString());
											if (REWARD_CNT.ContainsKey(key) == false)
											{
												REWARD_CNT.Add(key, cnt);
											}
											else
											{
												REWARD_CNT[key] += cnt;
											}
											Item.AddCnt(Item.eItem.ITEM3, cnt);
										}
									}

									if(money)
									{
										User.Save();
									}
									if(item)
									{
										Item.Save();
									}
								}
							}
						}
						else if (result == REWARD_ITEM_NOT_EXIST)
						{
						}
					}
				}
				else
				{
					IsError = true;
				}
			}
		}
	}
}
