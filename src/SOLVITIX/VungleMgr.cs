/*
 * Runs the Vungle ads: Init starts the SDK once, RequestInterstitial loads an interstitial placement
 * and ShowInterstitial plays it, and PlayAd loads and plays a rewarded placement, answering 1 for a
 * completed view, 0 for a view closed early and -1 when no ad could play.
 */
using System;

namespace SOLVITIX
{	// class VungleMgr
    /// <summary>
    /// Each callback is cleared from its field before it is invoked, so it runs at most once even
    /// if the SDK raises the same event again.
    /// </summary>
    public class VungleMgr : Singleton<VungleMgr>
    {
        /// <summary>
        /// This becomes true only in the SDK's initialize handler, and stays false until then, so
        /// each request before that fails at once.
        /// </summary>
        public static bool IsUseable { get; private set; }

        private bool IsInitializing;

        private string mInterstitialId = null;
        private string mVideoId = null;

        public void Init(string _appId, string[] _placements)
        {
            // Without this guard, a second call would subscribe the handlers again, so one
            // playable video would be passed to playAd once for each subscription.
            if (IsUseable || IsInitializing)
                return;

            IsInitializing = true;

            Vungle.onInitializeEvent += () =>
            {
                IsInitializing = false;
                IsUseable = true;
            };

            Vungle.adPlayableEvent += (string _placementId, bool _playable) =>
            {
                // Loading an interstitial only reports whether it is playable; a later playable
                // event for the same id finds no callback and does nothing.
                if (_placementId == mInterstitialId)
                {
                    if (mOnInterstitialLoaded != null)
                    {
                        Action<bool> on_loaded = mOnInterstitialLoaded;
                        mOnInterstitialLoaded = null;
                        on_loaded(_playable);
                    }
                }
                else if (_placementId == mVideoId && mOnVideoFinish != null)
                {
                    // This answers the loadAd in PlayAd. A playable video is played, and its
                    // result comes later through the finish handler; a video that cannot play ends
                    // the request with -1.
                    if (_playable)
                    {
                        Vungle.playAd(mVideoId);
                    }
                    else
                    {
                        Action<int> on_finish = mOnVideoFinish;
                        mOnVideoFinish = null;
                        on_finish(-1);
                    }
                }
            };

            Vungle.onAdFinishedEvent += (string _placementId, AdFinishedEventArgs _args) =>
            {
                if (_placementId == mInterstitialId)
                {
                    if (mOnInterstitialFinish != null)
                    {
                        Action on_finish = mOnInterstitialFinish;
                        mOnInterstitialFinish = null;
                        on_finish();
                    }
                }
                else if (_placementId == mVideoId)
                {
                    if (mOnVideoFinish != null)
                    {
                        Action<int> on_finish = mOnVideoFinish;
                        mOnVideoFinish = null;
                        // For example, a player who watches to the end gets 1, and one who closes
                        // the video early gets 0.
                        on_finish(_args.IsCompletedView ? 1 : 0);
                    }
                }
            };

            Vungle.init(_appId);
        }

        private Action<bool> mOnInterstitialLoaded = null;

        public void RequestInterstitial(string _placementId, Action<bool> _onLoaded)
        {
            // Before the SDK is ready, the request fails with false, and the stored placement id
            // is left unchanged.
            if (IsUseable == false)
            {
                if (_onLoaded != null)
                {
                    _onLoaded(false);
                }
                return;
            }

            mInterstitialId = _placementId;

            // An ad that is already cached is reported as loaded without a load call, so no
            // callback is left waiting for a playable event.
            if (Vungle.isAdvertAvailable(mInterstitialId))
            {
                if (_onLoaded != null)
                {
                    _onLoaded(true);
                }
                return;
            }

            // The callback is stored before the load starts, so the playable event for this id
            // will find it.
            mOnInterstitialLoaded = _onLoaded;
            Vungle.loadAd(mInterstitialId);
        }

        private Action mOnInterstitialFinish = null;

        public bool ShowInterstitial(Action _onFinish)
        {
            // This uses the placement id stored by the last RequestInterstitial call.
            if (IsUseable && Vungle.isAdvertAvailable(mInterstitialId))
            {
                mOnInterstitialFinish = _onFinish;

                Vungle.playAd(mInterstitialId);

                return true;
            }

            // When no ad plays, the finish callback still runs at once, so the caller's next step
            // goes ahead either way; the false result tells it that nothing was shown.
            if (_onFinish != null)
            {
                _onFinish();
            }

            mOnInterstitialFinish = null;

            return false;
        }

        private Action<int> mOnVideoFinish = null;

        public bool PlayAd(string _placementId, Action<int> _onFinish)
        {
            if (IsUseable == false)
            {
                if (_onFinish != null)
                {
                    _onFinish(-1);
                }

                mOnVideoFinish = null;

                return false;
            }

            mVideoId = _placementId;
            // The callback is stored before playAd or loadAd runs. A video that is not cached is
            // played later by the playable handler, so true here means only that the request has
            // started.
            mOnVideoFinish = _onFinish;

            if (Vungle.isAdvertAvailable(mVideoId))
            {
                Vungle.playAd(mVideoId);
            }
            else
            {
                Vungle.loadAd(mVideoId);
            }

            return true;
        }
    }	// class VungleMgr
}
