/*
 * Busy indicator popup reached through a single lazily created instance, with a static flag other
 * code can read to see whether it is up. Its image spins one degree each frame, and the back
 * button closes it only after it has been shown for at least TermTime seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class PopupIndicator : Popup
    {
        static PopupIndicator mInst = null;
        DateTime timePopup;
        static bool mIsShow = false;
        int TermTime = 5;
        [SerializeField] Transform mImg;      //인디게이터

        //--------------------------------------------------------------------------------------------------
        public static PopupIndicator Instance
        {
            get
            {
                if (mInst == null)
                    mInst = Popup.Make<PopupIndicator>("PopupIndicator");
                return mInst;
            }
        }
        //--------------------------------------------------------------------------------------------------
        public static bool IsShowing
        {
            get { return mIsShow; }
        }
        //--------------------------------------------------------------------------------------------------
        public override void Show(RectTransform _parent)
        {
            // The flag is raised before showing and cleared only in Hide.
            mIsShow = true;
            Show(_parent, null);
            // Timestamp taken after showing, which starts the back-button delay.
            timePopup = DateTime.Now;
        }
        private void OnDestroy()
        {
            // Clears the cached instance so the next Instance access makes a new one.
            mInst = null;
        }
        //--------------------------------------------------------------------------------------------------
        public override void ClickBack()
        {
            int _nSecond_ = (int)(DateTime.Now - timePopup).TotalSeconds;
            // With TermTime 5, back at 3 seconds is ignored and back at 5 seconds or later closes.
            if (_nSecond_ >= TermTime)
            {
                base.ClickBack();
            }
        }
        //--------------------------------------------------------------------------------------------------
        public override void Hide()
        {
            mIsShow = false;
            base.Hide();
        }

        void Update()
        {
            mImg.Rotate(Vector3.back, 1f);
        }

    }
}
