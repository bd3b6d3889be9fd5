/*
 * Drives the AppLovin plugin for interstitials and rewarded videos. Requests go out through static
 * plugin calls, and results come back as event strings to onAppLovinEventReceived, which Init
 * enables by registering this object's name as the listener. Each kind of ad keeps one pending
 * callback that the matching event invokes once and then clears. A rewarded video is shown as soon
 * as its load event arrives, and it reports 1 when watched, 0 when closed early and -1 when it
 * failed to load.
 */
using System;
using System.Collections;

namespace SOLVITIX
{	// class ApplovinMgr
    public class ApplovinMgr : Singleton<ApplovinMgr>
    {
        public void Init(string _sdkKey)
        {
            AppLovin.InitializeSdk();
            AppLovin.SetUnityAdListener(name);
        }

        private Action<bool> mOnInterstitialLoaded;

        public void RequestInterstitial(Action<bool> _onLoaded)
        {
            mOnInterstitialLoaded = _onLoaded;
            AppLovin.PreloadInterstitial();
        }

        private Action mOnInterstitialFinish;

        public bool ShowInterstitial(Action _onFinish)
        {
            if (AppLovin.HasPreloadedInterstitial())
            {
                mOnInterstitialFinish = _onFinish;

                AppLovin.ShowInterstitial();

                return true;
            }

            if (_onFinish != null)
            {
                _onFinish();
            }

            mOnInterstitialFinish = null;

            return false;
        }

        private Action<int> mOnRewardVideoFinish;
        private bool IsUserCancel;

        /// <summary>
        /// Always returns true, and a failure arrives later as -1 through the LOADREWARDEDFAILED
        /// event. IsUserCancel is reset so that an early close of an earlier video does not carry
        /// over.
        /// </summary>
        public bool PlayAd(Action<int> _onFinish)
        {
            IsUserCancel = false;
            mOnRewardVideoFinish = _onFinish;
            AppLovin.LoadRewardedInterstitial();
            return true;
        }

        /// <summary>
        /// Polls every frame until the plugin reports the rewarded ad ready, then shows it.
        /// </summary>
        IEnumerator WaitForShowRewardedInterstitial()
        {
            while (!AppLovin.IsIncentInterstitialReady())
            {
                yield return null;
            }

            AppLovin.ShowRewardedInterstitial();
        }

        /// <summary>
        /// Branches are tested in order and the first match wins. Most use Contains, but an
        /// interstitial load failure must match the exact string, and DISPLAYEDINTER is matched
        /// only so that it goes no further.
        /// </summary>
        public void onAppLovinEventReceived(string _ev)
        {
            if (_ev.Contains("DISPLAYEDINTER"))
            {

            }
            else if (_ev.Contains("HIDDENINTER")) // closed interstitial
            {
                if (mOnInterstitialFinish != null)
                {
                    mOnInterstitialFinish();
                }

                mOnInterstitialFinish = null;
            }
            else if (_ev.Contains("LOADEDINTER")) // loaded interstitial
            {
                if (mOnInterstitialLoaded != null)
                {
                    mOnInterstitialLoaded(true);
                }

                mOnInterstitialLoaded = null;
            }
            else if (string.Equals(_ev, "LOADINTERFAILED")) // failed to load interstitial
            {
                if (mOnInterstitialLoaded != null)
                {
                    mOnInterstitialLoaded(false);
                }

                mOnInterstitialLoaded = null;
            }
            else if (_ev.Contains("LOADEDREWARDED")) // loaded rewarded interstitial
            {
                StartCoroutine(WaitForShowRewardedInterstitial());
            }
            else if (_ev.Contains("LOADREWARDEDFAILED")) // failed to load rewarded interstitial
            {
                if (mOnRewardVideoFinish != null)
                {
                    mOnRewardVideoFinish(-1);
                }

                mOnRewardVideoFinish = null;
            }
            else if (_ev.Contains("USERCLOSEDEARLY")) // user cancel rewarded interstitial
            {
                IsUserCancel = true;
            }
            else if (_ev.Contains("HIDDENREWARDED"))
            {
                if (mOnRewardVideoFinish != null)
                {
                    mOnRewardVideoFinish(IsUserCancel ? 0 : 1);
                }

                mOnRewardVideoFinish = null;
            }

        }
    }	// class ApplovinMgr
}
