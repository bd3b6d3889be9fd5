/*
 * Chooses among several ad networks for interstitials and rewarded videos, and routes banners to
 * the Google ads manager. Interstitials are preloaded: RequestInterstitial picks a network by
 * rotating mInterstitialCount, optionally through a server-supplied name list, and
 * OnRequestResultInterstitialAd records which network holds a loaded ad. ShowInterstitial later
 * shows the ad through that network, and the finish path starts the next preload. Rewarded videos
 * are chosen the same way at show time from mVideoCount, and a failure on a named network advances
 * the rotation and is retried up to three times. All state is static, and outside the editor Start
 * initializes each network manager on its own frame.
 */
using System;
using System.Collections;

namespace SOLVITIX
{	// class AdsMgr
    /// <summary>
    /// 광고 매니저
    /// </summary>
    public class AdsMgr : Singleton<AdsMgr>
    {
        /// <summary>
        /// Only banner maps to the Google Banner size, and every other value, including none and
        /// max, maps to MediumRectangle in the banner methods.
        /// </summary>
        public enum eBANNER_TYPE : byte { none = 0, banner, middle, max }
        /// <summary>
        /// Values start at 1 so that count % n + 1 maps a rotation counter straight onto a network:
        /// with n = 4, counts 0, 1, 2 and 3 give vungle, admob, applovin and adcolony. Config
        /// strings are compared with ToString of these names, so they must match exactly.
        /// </summary>
        public enum eINTERSTITIAL_TYPE : byte { none = 0, vungle, admob, applovin, adcolony, max }
        /// <summary>
        /// With n = 3, video counts 0, 1 and 2 give vungle, applovin and adcolony.
        /// </summary>
        public enum eVIDEO_TYPE : byte { none = 0, vungle, applovin, adcolony, max }

        /// <summary>
        /// 전면광고 가져올수 있는지
        /// </summary>
        public static bool IsLoadedInterstitialAd { get; private set; }
        /// <summary>
        /// Holds the network that has a loaded interstitial, or none, and ShowInterstitial
        /// dispatches on it.
        /// </summary>
        private static eINTERSTITIAL_TYPE mInterstitialType = eINTERSTITIAL_TYPE.none;        

        /// <summary>
        /// mRequestInterstitialRetry counts automatic retries since the last successful load.
        /// mInterstitialCount is the rotation index, advanced on each failed load from a named
        /// network.
        /// </summary>
        private static int mRequestInterstitialRetry = 0, mInterstitialCount = 0;
        /// <summary>
        /// True while a load is in flight; it blocks new requests and makes WaitForShowInterstitial
        /// wait.
        /// </summary>
        private static bool mIsRequestInterstitialAd = false;
        /// <summary>
        /// These are the video equivalents, and mRequestVideoRetry resets once an attempt completes
        /// or its retries run out.
        /// </summary>
        private static int mRequestVideoRetry = 0, mVideoCount = 0;
        /// <summary>
        /// True from ShowRewardVideo until the result is handled, and calls made in that time
        /// return without invoking their callback.
        /// </summary>
        private static bool mIsRequestVideo = false;
        /// <summary>
        /// Counts calls to CheckShowInterstitial since the last shown interstitial, and Init does
        /// not reset it.
        /// </summary>
        private static int mPlayCnt = 0;

        /// <summary>
        /// Shows an interstitial only on every adshowplaycount-th call. Example: with
        /// adshowplaycount 3, calls one and two make sure a preload is running and call _onFinish
        /// at once, and call three resets the counter and shows. A value of 1 or less shows on
        /// every call.
        /// </summary>
        public void CheckShowInterstitial(System.Action _onFinish)
        {
            mPlayCnt++;
            if (GameBoost.mConfigRequest.adshowplaycount > mPlayCnt)
            {
                if (IsLoadedInterstitialAd == false)
                {
                    RequestInterstitial();
                }

                if (_onFinish != null)
                {
                    _onFinish();
                }
            }
            else
            {
                mPlayCnt = 0;
                ShowInterstitial(_onFinish);
            }
        }

        // Use this for initialization
        IEnumerator Start()
        {
            // In the editor no network is initialized, and the request and show methods also
            // return early there.
            if (!UnityEngine.Application.isEditor)
            {
                // Each network starts after a WaitForEndOfFrame, so the four initializations run
                // on separate frames in a fixed order.
                yield return new UnityEngine.WaitForEndOfFrame();
                Singleton<GoogleAdsMgr>.Instance.Init("YOUR_ADMOB_APP_ID", "YOUR_ADMOB_UNIT_ID_1", "YOUR_ADMOB_UNIT_ID_2", "YOUR_ADMOB_UNIT_ID_3");

                yield return new UnityEngine.WaitForEndOfFrame();
                Singleton<VungleMgr>.Instance.Init("YOUR_VUNGLE_APP_ID", new string[2] { "YOUR_VUNGLE_INTERSTITIAL_PLACEMENT_ID", "YOUR_VUNGLE_REWARDED_PLACEMENT_ID" });

                yield return new UnityEngine.WaitForEndOfFrame();
                Singleton<ApplovinMgr>.Instance.Init("YOUR_APPLOVIN_SDK_KEY");

                yield return new UnityEngine.WaitForEndOfFrame();
                Singleton<AdcolonyMgr>.Instance.Init();
            }
        }

        /// <summary>
        /// Resets the rotation, retry counters and loaded state for both ad kinds.
        /// </summary>
        public void Init()
        {
            mInterstitialType = eINTERSTITIAL_TYPE.none;

            mRequestInterstitialRetry = 0;
            mInterstitialCount = 0;
            mIsRequestInterstitialAd = false;
            IsLoadedInterstitialAd = false;

            mRequestVideoRetry = 0;
            mVideoCount = 0;
            mIsRequestVideo = false;
        }

        /// <summary>
        /// _delay is measured in real time, so a zero timeScale does not stretch it.
        /// </summary>
        public void RequestBanner(eBANNER_TYPE _type, bool _isShow, float _delay = 0.0f)
        {
            StartCoroutine(WaitForRequestBanner(_type, _isShow, _delay));
        }

        IEnumerator WaitForRequestBanner(eBANNER_TYPE _type, bool _isShow, float _delay)
        {
            if (_delay > 0.0f)
            {
                yield return new UnityEngine.WaitForSecondsRealtime(_delay);
            }

            yield return new UnityEngine.WaitForEndOfFrame();

            if (_type == eBANNER_TYPE.banner)
            {
                Singleton<GoogleAdsMgr>.Instance.RequestBanner(GoogleAdsMgr.eTYPE.Banner, _isShow);
            }
            else
            {
                Singleton<GoogleAdsMgr>.Instance.RequestBanner(GoogleAdsMgr.eTYPE.MediumRectangle, _isShow);
            }
        }

        public void HideBanner(eBANNER_TYPE _type)
        {
            if (_type == eBANNER_TYPE.banner)
            {
                Singleton<GoogleAdsMgr>.Instance.HideBanner(GoogleAdsMgr.eTYPE.Banner);
            }
            else
            {
                Singleton<GoogleAdsMgr>.Instance.HideBanner(GoogleAdsMgr.eTYPE.MediumRectangle);
            }
        }

        public void DestroyBanner(eBANNER_TYPE _type)
        {
            if (_type == eBANNER_TYPE.banner)
            {
                Singleton<GoogleAdsMgr>.Instance.DestroyBanner(GoogleAdsMgr.eTYPE.Banner);
            }
            else
            {
                Singleton<GoogleAdsMgr>.Instance.DestroyBanner(GoogleAdsMgr.eTYPE.MediumRectangle);
            }
        }

        /// <summary>
        /// Preloads one interstitial. In the editor it records that no ad is loaded and returns.
        /// Otherwise it returns when an ad is already loaded or a load is in flight, so repeated
        /// calls start at most one load.
        /// </summary>
        public void RequestInterstitial()
        {
            if (UnityEngine.Application.isEditor)
            {
                OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                return;
            }

            if (IsLoadedInterstitialAd || mIsRequestInterstitialAd)
                return;

            mInterstitialType = eINTERSTITIAL_TYPE.none;
            IsLoadedInterstitialAd = false;
            mIsRequestInterstitialAd = true;

            // The default pick uses four networks before any config override: mInterstitialCount 5
            // gives 5 % 4 + 1 = 2, which is admob.
            int mediation_cnt = 4;
            eINTERSTITIAL_TYPE using_type = (eINTERSTITIAL_TYPE)(mInterstitialCount % mediation_cnt + 1);

            // A non-empty mediationArray replaces the rotation, and the name at mInterstitialCount
            // modulo its length is matched against the enum names. Example: { "admob", "applovin"
            // } with count 3 picks index 1, applovin, and a name that matches no value keeps the
            // default pick computed above.
            if (GameBoost.mConfigRequest.mediationArray != null && GameBoost.mConfigRequest.mediationArray.Length > 0)
            {
                System.Collections.Generic.List<string> declist_mediation = new System.Collections.Generic.List<string>();
                for (int i = 0; i < GameBoost.mConfigRequest.mediationArray.Length; ++i)
                {
                    declist_mediation.Add(GameBoost.mConfigRequest.mediationArray[i]);
                }
                mediation_cnt = declist_mediation.Count;
                string tmpsz_abname = declist_mediation[(mInterstitialCount % mediation_cnt)];
                for (eINTERSTITIAL_TYPE type = eINTERSTITIAL_TYPE.vungle; type < eINTERSTITIAL_TYPE.max; type++)
                {
                    if (tmpsz_abname.Equals(type.ToString()))
                    {
                        using_type = type;
                        break;
                    }
                }
            }

            // The request flag is already set, so calls that arrive before the coroutine runs are
            // ignored.
            StartCoroutine(WaitForRequestInterstitial(using_type));
        }

        /// <summary>
        /// Each failure from a named network advances mInterstitialCount, so the retry asks the
        /// next network in the rotation.
        /// </summary>
        IEnumerator WaitForRequestInterstitial(eINTERSTITIAL_TYPE _type)
        {
            yield return new UnityEngine.WaitForEndOfFrame();

            if (_type == eINTERSTITIAL_TYPE.vungle)
            {
                // Vungle is asked only when its manager reports it usable, and otherwise the
                // attempt counts as a failed load.
                if (VungleMgr.IsUseable)
                {
                    Singleton<VungleMgr>.Instance.RequestInterstitial("YOUR_VUNGLE_INTERSTITIAL_PLACEMENT_ID", (bool _success) =>
                    {
                        if (_success)
                        {
                            OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.vungle);
                        }
                        else
                        {
                            OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                            mInterstitialCount++;

                            // Invoke finds the method by its string name, so renaming
                            // WaitForRequestInterstitialRetry stops retries. Calling CancelInvoke
                            // first keeps at most one retry scheduled.
                            CancelInvoke("WaitForRequestInterstitialRetry");
                            Invoke("WaitForRequestInterstitialRetry", 1.0f);
                        }
                    });
                }
                else
                {
                    OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                    mInterstitialCount++;

                    CancelInvoke("WaitForRequestInterstitialRetry");
                    Invoke("WaitForRequestInterstitialRetry", 1.0f);
                }
            }
            else if (_type == eINTERSTITIAL_TYPE.admob)
            {
                Singleton<GoogleAdsMgr>.Instance.RequestInterstitial(new Action<bool>((bool _success) =>
                {
                    if (_success)
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.admob);
                    }
                    else
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                        mInterstitialCount++;

                        CancelInvoke("WaitForRequestInterstitialRetry");
                        Invoke("WaitForRequestInterstitialRetry", 1.0f);
                    }
                }));
            }
            else if (_type == eINTERSTITIAL_TYPE.applovin)
            {
                Singleton<ApplovinMgr>.Instance.RequestInterstitial(new Action<bool>((bool _success) =>
                {
                    if (_success)
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.applovin);
                    }
                    else
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                        mInterstitialCount++;

                        CancelInvoke("WaitForRequestInterstitialRetry");
                        Invoke("WaitForRequestInterstitialRetry", 1.0f);
                    }
                }));
            }
            else if (_type == eINTERSTITIAL_TYPE.adcolony)
            {
                Singleton<AdcolonyMgr>.Instance.RequestInterstitial(new Action<bool>((bool _success) =>
                {
                    if (_success)
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.adcolony);
                    }
                    else
                    {
                        OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);
                        mInterstitialCount++;

                        CancelInvoke("WaitForRequestInterstitialRetry");
                        Invoke("WaitForRequestInterstitialRetry", 1.0f);
                    }
                }));
            }
            else
            {
                // A none type schedules a retry without advancing the rotation.
                OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);

                CancelInvoke("WaitForRequestInterstitialRetry");
                Invoke("WaitForRequestInterstitialRetry", 1.0f);
            }
        }

        /// <summary>
        /// Records the outcome of a load: the network holding an ad, or none. Only a success resets
        /// the retry counter, so failures share a budget of three retries until something loads.
        /// </summary>
        void OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE _type)
        {
            mInterstitialType = _type;
            mIsRequestInterstitialAd = false;
            IsLoadedInterstitialAd = _type == eINTERSTITIAL_TYPE.none ? false : true;

            if (_type.Equals(eINTERSTITIAL_TYPE.none) == false)
            {
                mRequestInterstitialRetry = 0;
            }
        }

        /// <summary>
        /// Retries are capped at three per run of failures, so the first attempt plus three retries
        /// makes four requests. After that no retry is scheduled until a success resets the
        /// counter, though a direct RequestInterstitial call still tries.
        /// </summary>
        void WaitForRequestInterstitialRetry()
        {
            if (mRequestInterstitialRetry < 3)
            {
                mRequestInterstitialRetry++;
                RequestInterstitial();
            }
        }

        /// <summary>
        /// With no loaded network it goes straight to the finish path, which starts a new preload
        /// and calls _onFinish once the frame ends.
        /// </summary>
        public void ShowInterstitial(Action _onFinish)
        {
            if (UnityEngine.Application.isEditor)
            {
                if (_onFinish != null)
                {
                    _onFinish();
                }
                return;
            }

            if (mInterstitialType == eINTERSTITIAL_TYPE.admob)
            {
                // The top banner is hidden before a full-screen ad.
                HideBanner(eBANNER_TYPE.banner);
                StartCoroutine(WaitForShowInterstitial(_onFinish));
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.vungle)
            {
                HideBanner(eBANNER_TYPE.banner);
                StartCoroutine(WaitForShowInterstitial(_onFinish));
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.applovin)
            {
                HideBanner(eBANNER_TYPE.banner);
                StartCoroutine(WaitForShowInterstitial(_onFinish));
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.adcolony)
            {
                HideBanner(eBANNER_TYPE.banner);
                StartCoroutine(WaitForShowInterstitial(_onFinish));
            }
            else
            {
                StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
            }
        }

        IEnumerator WaitForShowInterstitial(Action _onFinish)
        {
            yield return new UnityEngine.WaitForEndOfFrame();

            // Waits out any load still in flight, polling every 0.1 s of real time, so
            // mInterstitialType below reflects that load's result. A failed load leaves none and
            // ends in the final branch.
            while (mIsRequestInterstitialAd)
            {
                yield return new UnityEngine.WaitForSecondsRealtime(0.1f);
            }

            // Marks the ad as used before the network is asked to show it.
            IsLoadedInterstitialAd = false;

            if (mInterstitialType == eINTERSTITIAL_TYPE.admob)
            {
                // The network calls this callback when the ad closes. The AdColony and AppLovin
                // managers also call it at once when nothing is cached, so the finish path runs in
                // both cases. BGM is paused only when the show started.
                bool is_success = Singleton<GoogleAdsMgr>.Instance.ShowInterstitial(new Action(() =>
                {
                    StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.applovin)
            {
                bool is_success = Singleton<ApplovinMgr>.Instance.ShowInterstitial(new Action(() =>
                {
                    StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.vungle)
            {
                bool is_success = Singleton<VungleMgr>.Instance.ShowInterstitial(new Action(() =>
                {
                    StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else if (mInterstitialType == eINTERSTITIAL_TYPE.adcolony)
            {
                bool is_success = Singleton<AdcolonyMgr>.Instance.ShowInterstitial(new Action(() =>
                {
                    StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else
            {
                StartCoroutine(WaitForFinishInterstitialAd(_onFinish));
            }
        }

        /// <summary>
        /// Common end of every interstitial show. It clears the Google interstitial and the loaded
        /// state, starts the next preload, and after the frame resumes BGM and calls _onFinish.
        /// Because mInterstitialCount is not advanced here, a network that succeeded is asked first
        /// again.
        /// </summary>
        IEnumerator WaitForFinishInterstitialAd(Action _onFinish)
        {
            Singleton<GoogleAdsMgr>.Instance.DestroyInterstitial();
            OnRequestResultInterstitialAd(eINTERSTITIAL_TYPE.none);

            System.GC.Collect();

            RequestInterstitial();

            yield return new UnityEngine.WaitForEndOfFrame();

            Sound.ResumeBgm(Sound.CURR_BGM);

            if (_onFinish != null)
            {
                _onFinish();
            }
        }

        /// <summary>
        /// Rewarded video is chosen and loaded at show time rather than preloaded, and the callback
        /// gets true only for a granted reward. In the editor it reports false at once.
        /// </summary>
        public void ShowRewardVideo(Action<bool> _onFinish)
        {
            if (UnityEngine.Application.isEditor)
            {
                if (_onFinish != null)
                {
                    _onFinish(false);
                }
                return;
            }

            if (mIsRequestVideo)
                return;

            mIsRequestVideo = true;

            int mediation_cnt = 3;
            // The default pick covers three networks: mVideoCount 4 gives 4 % 3 + 1 = 2, which is
            // applovin. A non-empty videomediArray overrides it the same way mediationArray does
            // for interstitials.
            eVIDEO_TYPE using_type = (eVIDEO_TYPE)(mVideoCount % mediation_cnt + 1);

            // 서버 동작 시 사용
            if (GameBoost.mConfigRequest.videomediArray != null && GameBoost.mConfigRequest.videomediArray.Length > 0)
            {
                System.Collections.Generic.List<string> declist_mediation = new System.Collections.Generic.List<string>();
                for (int i = 0; i < GameBoost.mConfigRequest.videomediArray.Length; ++i)
                {
                    declist_mediation.Add(GameBoost.mConfigRequest.videomediArray[i]);
                }
                mediation_cnt = declist_mediation.Count;
                string tmpsz_abname = declist_mediation[(mVideoCount % mediation_cnt)];
                for (eVIDEO_TYPE type = eVIDEO_TYPE.vungle; type < eVIDEO_TYPE.max; type++)
                {
                    if (tmpsz_abname.Equals(type.ToString()))
                    {
                        using_type = type;
                        break;
                    }
                }
            }

            StartCoroutine(ShowRewardVideo(using_type, _onFinish));
        }

        IEnumerator ShowRewardVideo(eVIDEO_TYPE _type, Action<bool> _onFinish)
        {
            yield return new UnityEngine.WaitForEndOfFrame();

            // Dispatches to the chosen network. The AdColony and AppLovin managers report -1 for
            // failure, 0 for no reward and 1 for reward, and WaitForFinishRewardVideo handles that
            // result.
            if (_type == eVIDEO_TYPE.applovin)
            {
                bool is_success = Singleton<ApplovinMgr>.Instance.PlayAd(new Action<int>((int _ret) =>
                {
                    StartCoroutine(WaitForFinishRewardVideo(_ret, _onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else if (_type == eVIDEO_TYPE.vungle && VungleMgr.IsUseable)
            {
                bool is_success = Singleton<VungleMgr>.Instance.PlayAd("YOUR_VUNGLE_REWARDED_PLACEMENT_ID", new Action<int>((int _ret) =>
                {
                    StartCoroutine(WaitForFinishRewardVideo(_ret, _onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else if (_type == eVIDEO_TYPE.adcolony)
            {
                bool is_success = Singleton<AdcolonyMgr>.Instance.PlayAd(new Action<int>((int _ret) =>
                {
                    StartCoroutine(WaitForFinishRewardVideo(_ret, _onFinish));
                }));

                if (is_success)
                {
                    Sound.PauseBgm(Sound.CURR_BGM);
                }
            }
            else
            {
                // Reached for an unknown type or an unusable Vungle. mVideoCount is not advanced,
                // so the next call picks the same network.
                mIsRequestVideo = false;

                if (_onFinish != null)
                {
                    _onFinish(false);
                }
            }
        }

        /// <summary>
        /// A negative result advances mVideoCount and, after one second, tries the next network
        /// with the same callback, up to three retries. mIsRequestVideo is cleared first so that
        /// the retry passes the in-progress guard. Example: vungle fails at count 0, so applovin is
        /// tried at count 1, and if the fourth attempt also fails the caller gets false and the
        /// retry counter resets.
        /// </summary>
        IEnumerator WaitForFinishRewardVideo(int _ret, Action<bool> _onFinish)
        {
            System.GC.Collect();

            yield return new UnityEngine.WaitForEndOfFrame();

            mIsRequestVideo = false;

            if (_ret < 0)
            {
                mVideoCount++;

                if (mRequestVideoRetry < 3)
                {
                    yield return new UnityEngine.WaitForSecondsRealtime(1.0f);
                    mRequestVideoRetry++;
                    ShowRewardVideo(_onFinish);
                    yield break;
                }
            }

            // Reached on a non-failure result or when retries run out, and true is reported only
            // when _ret is positive.
            mRequestVideoRetry = 0;

            Sound.ResumeBgm(Sound.CURR_BGM);

            if (_onFinish != null)
            {
                _onFinish(_ret > 0);
            }
        }
    }	// class AdsMgr
}
