/*
 * Runs the AdMob ads: Init starts the SDK with the app id and the banner, interstitial and middle
 * ad unit ids (DataMgr's until then). Each banner type is made once, loaded and then shown or hidden
 * as asked; the interstitial is loaded on request and shown once, and closing it calls the finish
 * callback.
 */
using System;

using GoogleMobileAds.Api;

namespace SOLVITIX
{	// class GoogleAdsMgr
    /// <summary>
    /// Keeps one BannerView per eTYPE and one interstitial; the banner arrays are indexed by
    /// (int)eTYPE.
    /// </summary>
    public class GoogleAdsMgr : Singleton<GoogleAdsMgr>
    {
        /// <summary>
        /// max is only the count that sizes the arrays, not a banner kind.
        /// </summary>
        public enum eTYPE : byte { Banner = 0, MediumRectangle, max }

        /// <summary>
        /// Requests made before Init use DataMgr's ids; Init replaces them.
        /// </summary>
        private string mBannerId = DataMgr.ADMOB_BANNER;
        private string mInterstitialId = DataMgr.ADMOB_INTERSTITIAL;
        private string mMiddleId = DataMgr.ADMOB_MIDDLE;

        private BannerView[] mBanners = new BannerView[(int)eTYPE.max];
        /// <summary>
        /// The wanted visibility per type, kept apart from the banner so a load that finishes later
        /// follows the latest request.
        /// </summary>
        private bool[] mIsShowBanners = new bool[(int)eTYPE.max];

        private InterstitialAd mInterstitial = null;

        public void Init(string _appId, string _bannerId, string _interstitialId, string _middleId)
        {
            mBannerId = _bannerId;
            mInterstitialId = _interstitialId;
            mMiddleId = _middleId;

            // The ids are read only when an ad is built, so a banner made before Init keeps its
            // old id.
            MobileAds.Initialize(_appId);
        }

        public void RequestBanner(eTYPE _type, bool _isShow)
        {
            int index = (int)_type;
            // Recorded first so both the existing-banner path and the OnAdLoaded handler see the
            // latest wish.
            mIsShowBanners[index] = _isShow;

            // An existing banner is reused: only shown or hidden, never reloaded.
            if (mBanners[index] != null)
            {
                if (_isShow) mBanners[index].Show();
                else mBanners[index].Hide();
                return;
            }

            BannerView banner;
            if (_type == eTYPE.Banner)
                banner = new BannerView(mBannerId, AdSize.Banner, AdPosition.Bottom);
            else
                banner = new BannerView(mMiddleId, AdSize.MediumRectangle, AdPosition.Center);

            banner.OnAdLoaded += (object _sender, EventArgs _args) =>
            {
                if (mIsShowBanners[index]) banner.Show();
                else banner.Hide();
            };
            // Destroying clears the slot and the show flag, so the next RequestBanner builds a
            // fresh banner.
            banner.OnAdFailedToLoad += (object _sender, AdFailedToLoadEventArgs _args) =>
            {
                DestroyBanner(_type);
            };

            // Stored before LoadAd because the load events can fire inside LoadAd, and the failure
            // handler must find this banner in its slot.
            mBanners[index] = banner;
            banner.LoadAd(new AdRequest.Builder().Build());
        }

        public void HideBanner(eTYPE _type)
        {
            int index = (int)_type;
            mIsShowBanners[index] = false;

            if (mBanners[index] != null)
            {
                mBanners[index].Hide();
            }
        }

        public void DestroyBanner(eTYPE _type)
        {
            int index = (int)_type;
            mIsShowBanners[index] = false;

            if (mBanners[index] != null)
            {
                mBanners[index].Destroy();
                mBanners[index] = null;
            }
        }

        private Action<bool> mOnInterstitialLoaded = null;

        /// <summary>
        /// A loaded ad is reused and the callback gets true at once; otherwise the old ad and any
        /// waiting load callback are dropped.
        /// </summary>
        public void RequestInterstitial(Action<bool> _onLoaded)
        {
            if (mInterstitial != null && mInterstitial.IsLoaded())
            {
                if (_onLoaded != null)
                {
                    _onLoaded(true);
                }
                return;
            }

            DestroyInterstitial();

            // Set before LoadAd, since the load events can fire during it.
            mOnInterstitialLoaded = _onLoaded;

            mInterstitial = new InterstitialAd(mInterstitialId);
            mInterstitial.OnAdLoaded += (object _sender, EventArgs _args) =>
            {
                OnInterstitialLoaded(true);
            };
            mInterstitial.OnAdFailedToLoad += (object _sender, AdFailedToLoadEventArgs _args) =>
            {
                OnInterstitialLoaded(false);
            };
            mInterstitial.OnAdClosed += (object _sender, EventArgs _args) =>
            {
                if (mOnInterstitialFinish != null)
                {
                    // Copied and cleared before the call, so a callback that shows another ad can
                    // set a new finish without it being wiped.
                    Action on_finish = mOnInterstitialFinish;
                    mOnInterstitialFinish = null;
                    on_finish();
                }
            };
            mInterstitial.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Reports the load result once; a later event finds the callback null.
        /// </summary>
        private void OnInterstitialLoaded(bool _success)
        {
            if (mOnInterstitialLoaded != null)
            {
                Action<bool> on_loaded = mOnInterstitialLoaded;
                mOnInterstitialLoaded = null;
                on_loaded(_success);
            }
        }

        private Action mOnInterstitialFinish = null;

        /// <summary>
        /// Returns true when the ad is shown; otherwise calls _onFinish at once and returns false,
        /// so the caller's flow goes on either way.
        /// </summary>
        public bool ShowInterstitial(Action _onFinish)
        {
            if (mInterstitial != null && mInterstitial.IsLoaded())
            {
                mOnInterstitialFinish = _onFinish;

                mInterstitial.Show();

                return true;
            }

            if (_onFinish != null)
            {
                _onFinish();
            }

            // Drops any finish callback left from an earlier show.
            mOnInterstitialFinish = null;

            return false;
        }

        public void DestroyInterstitial()
        {
            if (mInterstitial != null)
            {
                mInterstitial.Destroy();
                mInterstitial = null;
            }

            // Clearing the load callback keeps it from firing for a destroyed ad; a pending finish
            // callback is left as it is.
            mOnInterstitialLoaded = null;
        }
    }	// class GoogleAdsMgr
}
