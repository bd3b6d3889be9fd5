// Stand-in for the AdColony SDK: configuring zones, requesting and showing ads, and the events it
// raises. A requested ad for a configured zone loads at once; showing it plays it to the end at
// once: the zone's reward is granted and the ad closes. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace AdColony
{
    public class AppOptions
    {
        public AdOrientationType AdOrientation { get; set; }
    }

    public class AdOptions
    {
        public bool ShowPrePopup { get; set; }
        public bool ShowPostPopup { get; set; }
    }

    public class Zone
    {
        public Zone(string identifier) { Identifier = identifier; }

        public string Identifier { get; private set; }
    }

    public class InterstitialAd
    {
        internal bool mShown;

        public InterstitialAd(string zoneId) { ZoneId = zoneId; }

        public string ZoneId { get; private set; }
    }

    public static class Ads
    {
        private static readonly List<Zone> sZones = new List<Zone>();

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnClosed;
        // Ads here never expire; the event is there for the game to listen to.
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            sZones.Clear();
            if (!string.IsNullOrEmpty(appId) && zoneIds != null)
            {
                foreach (string id in zoneIds)
                {
                    if (!string.IsNullOrEmpty(id)) sZones.Add(new Zone(id));
                }
            }
            if (OnConfigurationCompleted != null) OnConfigurationCompleted(new List<Zone>(sZones));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions = null)
        {
            if (sZones.Exists(z => z.Identifier == zoneId))
            {
                if (OnRequestInterstitial != null) OnRequestInterstitial(new InterstitialAd(zoneId));
            }
            else if (OnRequestInterstitialFailedWithZone != null)
            {
                OnRequestInterstitialFailedWithZone(zoneId);
            }
        }

        /// <summary> Plays the ad to the end: every ad watched through reports its zone's reward. </summary>
        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.mShown) return;
            ad.mShown = true;
            UnityEngine.Debug.Log("[Ad] AdColony " + ad.ZoneId + " shown");
            if (OnRewardGranted != null) OnRewardGranted(ad.ZoneId, true, "reward", 1);
            if (OnClosed != null) OnClosed(ad);
        }
    }
}
