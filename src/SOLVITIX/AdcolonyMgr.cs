/*
 * Wraps the AdColony SDK for one interstitial zone and one rewarded video zone. It keeps a loaded
 * ad per zone in mAds and an in-flight request flag per zone in mIsRequests. Init must run first:
 * it resets both tables, attaches the SDK event handlers and starts configuration, and IsUseable
 * turns true only after configuration reports at least one zone. RequestInterstitial and PlayAd
 * start loads and store one pending callback each, and the SDK handlers fill or clear the zone
 * slots, fire those callbacks once and then drop them. A loaded video is shown as soon as it
 * loads, while a loaded interstitial waits for ShowInterstitial.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{	// class AdcolonyMgr
    /// <summary>
    /// Ad state lives in static fields, so the tables and pending callbacks are shared by every
    /// instance, while the two configuration flags belong to each instance.
    /// </summary>
    public class AdcolonyMgr : Singleton<AdcolonyMgr>
    {
        /// <summary>
        /// True only after configuration completed with a non-empty zone list. Init sets it back to
        /// false, and RequestInterstitial and PlayAd report failure at once while it is false.
        /// </summary>
        public static bool IsUseable { get; private set; }

        public const string APP_ID = "YOUR_ADCOLONY_APP_ID";
        public const string INTERSTITIAL_ID = "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";
        public const string VIDEO_ID = "YOUR_ADCOLONY_VIDEO_ZONE_ID";

        /// <summary>
        /// Maps each zone id to its loaded ad, or to null when none is ready. The close, expiring
        /// and failure handlers set the entry back to null.
        /// </summary>
        private static Dictionary<string, AdColony.InterstitialAd> mAds = new Dictionary<string, AdColony.InterstitialAd>();

        /// <summary>
        /// With IsConfigurating this lets Init run its body at most once per instance:
        /// IsConfigurating blocks re-entry while the SDK configures, and this flag blocks it
        /// afterwards, so the event handlers are attached only once.
        /// </summary>
        private bool IsConfigurationCompleted;
        private bool IsConfigurating;

        public void Init()
        {
            if (IsConfigurationCompleted || IsConfigurating)
                return;

            // The same two zones seed both tables and are passed to Configure, so the handlers can
            // index mIsRequests by either id without a missing key.
            string[] zone_ids = { INTERSTITIAL_ID, VIDEO_ID };

            for (int i = 0; i < zone_ids.Length; i++)
            {
                // Overwriting instead of adding keeps a repeated seeding from throwing on an
                // existing key and clears any earlier ad or request flag.
                if (mAds.ContainsKey(zone_ids[i])) mAds[zone_ids[i]] = null;
                else mAds.Add(zone_ids[i], null);

                if (mIsRequests.ContainsKey(zone_ids[i])) mIsRequests[zone_ids[i]] = false;
                else mIsRequests.Add(zone_ids[i], false);
            }

            IsUseable = false;
            IsConfigurating = true;

            // Handlers are attached before Configure so the configuration handler is in place when
            // configuration completes.
            this.RegisterForAdsCallbacks();

            AdColony.AppOptions options = new AdColony.AppOptions();
            options.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationPortrait;

            AdColony.Ads.Configure(APP_ID, options, zone_ids);
        }

        private void RegisterForAdsCallbacks()
        {
            AdColony.Ads.OnConfigurationCompleted += (List<AdColony.Zone> zones) =>
            {
                this.IsConfigurating = false;
                this.IsConfigurationCompleted = true;

                // A null or empty zone list still ends configuration, but it leaves the manager
                // unusable.
                if (zones == null || zones != null && zones.Count <= 0)
                {
                    IsUseable = false;
                    return;
                }

                IsUseable = true;
            };

            AdColony.Ads.OnRequestInterstitial += (AdColony.InterstitialAd ad) =>
            {
                // The pending flags are the fallback, and the loaded ad's zone id overrides them
                // when it is known. Example: with both requests pending, a VIDEO_ID ad takes the
                // video branch, and with a null ad the interstitial branch wins because it is
                // tested first.
                bool is_interstitial_request = mIsRequests[INTERSTITIAL_ID];
                bool is_video_request = mIsRequests[VIDEO_ID];

                if (ad != null)
                {
                    string ad_id = ad.ZoneId;

                    if (!string.IsNullOrEmpty(ad_id))
                    {
                        if (ad_id.Equals(INTERSTITIAL_ID))
                            is_interstitial_request = true;
                        else if (ad_id.Equals(VIDEO_ID))
                        {
                            is_interstitial_request = false;
                            is_video_request = true;
                        }
                    }
                }

                if (is_interstitial_request)
                {
                    mAds[INTERSTITIAL_ID] = ad;
                    mIsRequests[INTERSTITIAL_ID] = false;

                    // The loaded callback is invoked once with true and then cleared, so a later
                    // load does not call it again.
                    if (mOnInterstitialLoaded != null)
                    {
                        mOnInterstitialLoaded(true);
                    }

                    mOnInterstitialLoaded = null;
                }
                else if (is_video_request)
                {
                    mAds[VIDEO_ID] = ad;
                    mIsRequests[VIDEO_ID] = false;

                    // StartCoroutine runs the coroutine up to its first yield at once, so a
                    // non-null video ad is shown within this call, and a null slot is polled every
                    // frame.
                    StartCoroutine(WaitForShowRewardedInterstitial());
                }
            };

            AdColony.Ads.OnRequestInterstitialFailedWithZone += (string _id) =>
            {
                // Picks the branch the same way as the load handler, using the zone id of the
                // failed request.
                bool is_interstitial_request = mIsRequests[INTERSTITIAL_ID];
                bool is_video_request = mIsRequests[VIDEO_ID];

                if (!string.IsNullOrEmpty(_id))
                {
                    if (_id.Equals(INTERSTITIAL_ID))
                        is_interstitial_request = true;
                    else if (_id.Equals(VIDEO_ID))
                    {
                        is_interstitial_request = false;
                        is_video_request = true;
                    }
                }

                if (is_interstitial_request)
                {
                    mAds[INTERSTITIAL_ID] = null;
                    mIsRequests[INTERSTITIAL_ID] = false;

                    if (mOnInterstitialLoaded != null)
                    {
                        mOnInterstitialLoaded(false);
                    }

                    mOnInterstitialLoaded = null;
                }
                else if (is_video_request)
                {
                    mAds[VIDEO_ID] = null;
                    mIsRequests[VIDEO_ID] = false;

                    if (mOnVideoFinish != null)
                    {
                        // -1 tells the caller that the video failed to load, which is distinct
                        // from 0 (closed without reward) and 1 (rewarded).
                        mOnVideoFinish(-1);
                    }

                    mOnVideoFinish = null;
                }
            };

            AdColony.Ads.OnClosed += (AdColony.InterstitialAd ad) =>
            {
                // Clearing the slot on close means the next ShowInterstitial finds no ad until a
                // new load stores one.
                string ad_id = ad.ZoneId;

                if (mAds.ContainsKey(ad_id))
                    mAds[ad_id] = null;

                if (ad_id.Equals(INTERSTITIAL_ID))
                {
                    if (mOnInterstitialFinish != null)
                    {
                        mOnInterstitialFinish();
                    }

                    mOnInterstitialFinish = null;
                }
                else if (ad_id.Equals(VIDEO_ID))
                {
                    if (mOnVideoFinish != null)
                    {
                        // PlayAd reset mIsReward and OnRewardGranted sets it only for the video
                        // zone, so a close without a granted reward reports 0.
                        mOnVideoFinish(mIsReward ? 1 : 0);
                    }

                    mOnVideoFinish = null;
                }
            };

            AdColony.Ads.OnExpiring += (AdColony.InterstitialAd ad) =>
            {
                // An expiring ad is dropped from its slot so that ShowInterstitial will not try to
                // show it.
                string ad_id = ad.ZoneId;

                if (mAds.ContainsKey(ad_id))
                    mAds[ad_id] = null;
            };

            AdColony.Ads.OnRewardGranted += (string zone, bool success, string reward, int quantity) =>
            {
                if (zone.Equals(VIDEO_ID))
                    mIsReward = success;
            };
        }

        /// <summary>
        /// Only one interstitial load callback is held, and a newer RequestInterstitial replaces
        /// it.
        /// </summary>
        private static Action<bool> mOnInterstitialLoaded = null;

        /// <summary>
        /// If a load is already in flight, only the callback is replaced and no second request is
        /// sent, so the in-flight result reaches the newest callback.
        /// </summary>
        public void RequestInterstitial(Action<bool> _onLoaded)
        {
            if (IsUseable)
            {
                mOnInterstitialLoaded = _onLoaded;

                if (mIsRequests[INTERSTITIAL_ID] == false)
                {
                    mIsRequests[INTERSTITIAL_ID] = true;
                    AdColony.Ads.RequestInterstitialAd(INTERSTITIAL_ID);
                }
            }
            else
            {
                if (_onLoaded != null)
                {
                    _onLoaded(false);
                }

                mOnInterstitialLoaded = null;
            }
        }

        private static Action mOnInterstitialFinish = null;

        /// <summary>
        /// Returns true when a cached ad was handed to the SDK, with _onFinish deferred to the
        /// close handler. Otherwise it calls _onFinish at once and returns false, so the caller's
        /// finish path runs either way.
        /// </summary>
        public bool ShowInterstitial(Action _onFinish)
        {
            if (mAds[INTERSTITIAL_ID] != null)
            {
                mOnInterstitialFinish = _onFinish;

                AdColony.Ads.ShowAd(mAds[INTERSTITIAL_ID]);

                return true;
            }

            if (_onFinish != null)
            {
                _onFinish();
            }

            mOnInterstitialFinish = null;

            return false;
        }

        private static bool mIsReward = false;
        private static Action<int> mOnVideoFinish = null;

        /// <summary>
        /// Loads the rewarded video, which plays as soon as it loads. The return value only says
        /// whether the manager was usable, and the outcome reaches _onFinish later as -1, 0 or 1.
        /// </summary>
        public bool PlayAd(Action<int> _onFinish)
        {
            // Reset before each play so that a reward from an earlier video cannot make this one
            // report 1.
            mIsReward = false;

            if (IsUseable)
            {
                mOnVideoFinish = _onFinish;

                if (mIsRequests[VIDEO_ID] == false)
                {
                    mIsRequests[VIDEO_ID] = true;
                    AdColony.AdOptions adOptions = new AdColony.AdOptions();
                    adOptions.ShowPrePopup = false;
                    adOptions.ShowPostPopup = false;
                    AdColony.Ads.RequestInterstitialAd(VIDEO_ID, adOptions);
                }

                return true;
            }
            else
            {
                if (_onFinish != null)
                {
                    _onFinish(-1);
                }

                mOnVideoFinish = null;

                return false;
            }
        }

        /// <summary>
        /// Maps a zone id to whether a load request is in flight. The request methods set it and
        /// the load and failure handlers clear it. As a static initializer it is ready before Init,
        /// even though it is declared later.
        /// </summary>
        private static Dictionary<string, bool> mIsRequests = new Dictionary<string, bool>();

        IEnumerator WaitForShowRewardedInterstitial()
        {
            while (mAds[VIDEO_ID] == null)
            {
                yield return null;
            }

            AdColony.Ads.ShowAd(mAds[VIDEO_ID]);
        }

    }	// class AdcolonyMgr
}
