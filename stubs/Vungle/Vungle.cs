// Stand-in for the Vungle SDK: after init, a placement asked to load becomes playable at once, and
// playing it plays it to the end at once (a completed view). Nothing is drawn.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    private static bool sInitialized;
    private static readonly HashSet<string> sLoaded = new HashSet<string>();

    public static event Action onInitializeEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appId)
    {
        if (string.IsNullOrEmpty(appId)) return;
        sInitialized = true;
        if (onInitializeEvent != null) onInitializeEvent();
    }

    public static void loadAd(string placementId)
    {
        bool playable = sInitialized && !string.IsNullOrEmpty(placementId);
        if (playable) sLoaded.Add(placementId);
        if (adPlayableEvent != null) adPlayableEvent(placementId, playable);
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return placementId != null && sLoaded.Contains(placementId);
    }

    public static void playAd(string placementId)
    {
        if (placementId == null || !sLoaded.Remove(placementId)) return;
        UnityEngine.Debug.Log("[Ad] Vungle " + placementId + " shown");
        if (onAdFinishedEvent != null) onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = true });
    }
}
