/*
 * One language in the language popup: its name, a check mark when it is selected, and a click
 * that reports its index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class LanguageItem : MonoBehaviour
    {
        // Text ID of the first language name; the names follow in language index order.
        private const int NAME_TEXT_ID = 121;

        [SerializeField]
        private Text mText;
        [SerializeField]
        private GameObject mCheck;

        private int mIdx;
        private Action<int> mOnClick;

        public bool IsSelect
        {
            get { return mCheck.activeSelf; }
            set { mCheck.SetActive(value); }
        }

        public void Set(bool _select, int _idx, Action<int> _onClick)
        {
            mIdx = _idx;
            mOnClick = _onClick;
            mText.text = TextData.GetText(NAME_TEXT_ID + _idx);
            IsSelect = _select;
        }

        public void ClickButton()
        {
            if (mOnClick != null) mOnClick(mIdx);
        }
    }
}
