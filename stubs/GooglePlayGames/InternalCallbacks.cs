/*
 * Declares a delegate that reports a progress value for an ID and answers through a bool callback.
 */
namespace GooglePlayGames
{
    using UnityEngine;

    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
