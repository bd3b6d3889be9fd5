/*
 * Runs the menu scene: the stage list, the gold, the options, gold shop, leaderboard and achievements
 * buttons (the last two sign in first), today's gift and the exit popup on the back key.
 * IsWillShowInterstitial asks the menu to show an interstitial ad when it opens. The activity
 * indicator is a popup shown over a parent while a request is running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class Menu : MonoBehaviour
    {
        // Locked stages listed after the current one.
        private const int LOCKED_CNT = 3;
        private const int COLUMN_CNT = 3;
        private const float LIST_X = 200f;
        private const float LIST_SY = -120f;
        private const float LIST_OFFSET_Y = 220f;
        // The day (yyyymmdd) whose gift was last given.
        private const string DAILY_BONUS_KEY = "DailyBonus";

        public static bool IsWillShowInterstitial = false;

        [SerializeField] private ScrollRect mScrollRect;
        [SerializeField] private RectTransform mPrefab;
        [SerializeField] private GoldDisplayer mGoldDisplayer;

        private RectTransform mRectTransform;

        private void Start()
        {
            mRectTransform = GetComponent<RectTransform>();

            AndroidKeyMgr.Instance.Clear();
            AndroidKeyMgr.Instance.AddBackKeyEvent(ClickBack);

            Sound.PlayBgm(Sound.eType.BG_STAGE_SELECT);
            AdsMgr.Instance.RequestBanner(AdsMgr.eBANNER_TYPE.banner, true);

            MakeStageList();

            if (IsWillShowInterstitial)
            {
                IsWillShowInterstitial = false;
                AdsMgr.Instance.CheckShowInterstitial(CheckDailyBonus);
            }
            else
            {
                CheckDailyBonus();
            }
        }

        private void OnDestroy()
        {
            AndroidKeyMgr.Instance.RemoveBackKeyEvent(ClickBack);
        }

        /// <summary> Lists the stages up to the current one, then a few locked ones. </summary>
        private void MakeStageList()
        {
            int curr = Stage.GetCurrStage();
            int cnt = Math.Min(curr + LOCKED_CNT, Stage.MAX_CNT);

            RectTransform _rect = mPrefab;
            for (int i = 0; i < cnt; ++i)
            {
                if (i > 0) _rect = Instantiate(mPrefab, mPrefab.parent);

                StageItem item = _rect.GetComponent<StageItem>();
                item.SetPos(new Vector3((i % COLUMN_CNT - 1) * LIST_X, LIST_SY - (i / COLUMN_CNT) * LIST_OFFSET_Y, 0f));
                item.Set(i + 1, Stage.GetStar(i + 1), i + 1 <= curr, ClickStage);
            }

            Vector2 _v2 = mScrollRect.content.sizeDelta;
            _v2.y = ((cnt - 1) / COLUMN_CNT + 1) * LIST_OFFSET_Y;
            mScrollRect.content.sizeDelta = _v2;
        }

        /// <summary> Gives today's gift once a day and shows it. </summary>
        private void CheckDailyBonus()
        {
            DateTime today = DateTime.Today;
            int day = today.Year * 10000 + today.Month * 100 + today.Day;
            if (PlayerPrefs.GetInt(DAILY_BONUS_KEY, 0) == day)
            {
                return;
            }
            PlayerPrefs.SetInt(DAILY_BONUS_KEY, day);

            int cnt = 0;
            DailyGift.eType type = DailyGift.GetToday(ref cnt);
            if (type == DailyGift.eType.GOLD)
            {
                User.GOLD += cnt;
                User.Save();
            }
            else
            {
                Item.AddCnt((Item.eItem)((int)type - 1), cnt);
                Item.Save();
            }

            Popup.Make<PopupDailyBonus>("PopupDailyBonus").Show(mRectTransform, type, cnt, mGoldDisplayer.Refresh);
        }

        /// <summary> Opens a stage up to the current one in the game scene. </summary>
        public void ClickStage(int _stage)
        {
            if (_stage < 1 || _stage > Stage.GetCurrStage())
            {
                return;
            }

            IsWillShowInterstitial = true;
            PlayerPrefs.SetInt("OpenLevel", _stage);
            PlayerPrefs.SetInt("TestMode", 0);
            User.UseFreeContinueCnt = 0;
            Loading.LoadScene("Game");
        }

        public void ClickOption()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);
            Popup.Make<PopupOption>("PopupOption").Show(mRectTransform, mGoldDisplayer.Refresh);
        }

        public void ClickGoldShop()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);
            Popup.Make<PopupGoldShop>("PopupGoldShop").Show(mRectTransform, mGoldDisplayer.Refresh, null);
        }

        public void ClickLeaderboard()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);
            User.LoginGameCenter(_login => GameCenter.ShowLeaderboardUI());
        }

        public void ClickAchievement()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);
            User.LoginGameCenter(_login => GameCenter.ShowAchievementsUI());
        }

        public void ClickBack()
        {
            Popup.Make<PopupExit>("PopupExit").Show(mRectTransform);
        }

        public static void ShowActivityIndicator(RectTransform _parent)
        {
            PopupIndicator.Instance.Show(_parent);
        }

        public static void HideActivityIndicator()
        {
            if (PopupIndicator.IsShowing)
            {
                PopupIndicator.Instance.Hide();
            }
        }
    }
}
