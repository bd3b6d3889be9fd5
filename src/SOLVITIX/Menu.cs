/*
 * Runs the menu scene. IsWillShowInterstitial asks the menu to show an interstitial ad when it
 * opens. The activity indicator is a popup shown over a parent while a request is running.
 */
using UnityEngine;

namespace SOLVITIX
{
    public class Menu : MonoBehaviour
    {
        public static bool IsWillShowInterstitial = false;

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
