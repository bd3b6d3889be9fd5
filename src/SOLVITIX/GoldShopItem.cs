/*
 * One product of the gold shop: its tag icon, the gold it gives with its bonus, whether it is the
 * free video offer, and a click that reports its IAP ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class GoldShopItem : MonoBehaviour
    {
        [SerializeField]
        private Image mTag;
        [SerializeField]
        private Text mTextGold;
        [SerializeField]
        private Text mTextBonus;
        [SerializeField]
        private GameObject mFree;

        private int mId;
        private Action<int> mOnClick;

        public void Set(int _id, Sprite _tag, int _qty, int _bonus, bool _isFree, Action<int> _onClick)
        {
            mId = _id;
            mOnClick = _onClick;
            mTag.gameObject.SetActive(_tag != null);
            mTag.sprite = _tag;
            mTextGold.text = _qty.ToString();
            mTextBonus.text = _bonus > 0 ? "+" + _bonus + "%" : string.Empty;
            mFree.SetActive(_isFree);
        }

        public void ClickButton()
        {
            if (mOnClick != null) mOnClick(mId);
        }
    }
}
