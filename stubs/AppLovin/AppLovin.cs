// Stand-in for the AppLovin SDK: interstitials and rewarded videos load at once once the SDK is
// initialized, and showing one plays it to the end at once. Its events go, as in the SDK, as
// strings to onAppLovinEventReceived on the listener object named by SetUnityAdListener.
// Nothing is drawn.
using UnityEngine;

public static class AppLovin
{
    private static bool sInitialized;
    private static string sListener;
    private static bool sInterstitialLoaded;
    private static bool sRewardedLoaded;

    public static void InitializeSdk()
    {
        sInitialized = true;
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        sListener = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        sInterstitialLoaded = sInitialized;
        Send(sInterstitialLoaded ? "LOADEDINTER" : "LOADINTERFAILED");
    }

    public static bool HasPreloadedInterstitial()
    {
        return sInterstitialLoaded;
    }

    public static void ShowInterstitial()
    {
        if (!sInterstitialLoaded) return;
        sInterstitialLoaded = false;
        Debug.Log("[Ad] AppLovin interstitial shown");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        sRewardedLoaded = sInitialized;
        Send(sRewardedLoaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
    }

    public static bool IsIncentInterstitialReady()
    {
        return sRewardedLoaded;
    }

    /// <summary> Plays the rewarded video to the end, so the reward is earned, then hides it. </summary>
    public static void ShowRewardedInterstitial()
    {
        if (!sRewardedLoaded) return;
        sRewardedLoaded = false;
        Debug.Log("[Ad] AppLovin rewarded video shown");
        Send("DISPLAYEDREWARDED");
        Send("HIDDENREWARDED");
    }

    private static void Send(string ev)
    {
        if (string.IsNullOrEmpty(sListener)) return;
        GameObject listener = GameObject.Find(sListener);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
