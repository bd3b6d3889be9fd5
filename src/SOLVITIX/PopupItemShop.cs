/*
 * Item purchase popup. Show fills the name, icon, description and package quantity for one item
 * type. Buy runs a store purchase and credits the package quantity, while Free plays a rewarded
 * video and then triggers the matching in-game item button, first adding one item unless the
 * checks below say otherwise. ButtonManager.bPurchaseCheck is true while either request is
 * pending. A completed paid purchase sets a static flag that other code reads and resets through
 * GetBuyClick and SetBuyClick.
 */
using UnityEngine;
using UnityEngine.UI;

using SOLVITIX;

namespace SOLVITIX
{
    public class PopupItemShop : Popup
    {
        /// <summary>
        /// Static, so it outlives this popup; it is set only after a successful paid purchase.
        /// </summary>
        static bool bClickBuy = false;

        [SerializeField] private Sprite[] mSprites;
        [SerializeField] private Text mTextItemName;
        [SerializeField] private Image mImg;
        [SerializeField] private Text mTextGainCnt;
        [SerializeField] private Text mTextItemDesc;

        //--------------------------------------------------------------------------------------------------
        Item.eItem mItemType;

        //--------------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------------
        public void Show(RectTransform _parent, Item.eItem _eitem, System.Action _onClose)
        {
            base.Show(_parent, _onClose);

            mItemType = _eitem;

            Item.Book _book = Item.GetBook(mItemType);

            mTextItemName.text = Item.GetName(_eitem);
            // Item value 1 maps to mSprites[0], 2 to mSprites[1], and so on.
            mImg.sprite = mSprites[((int)_eitem) - 1];
            mTextGainCnt.text = string.Format("x{0}", IAP.GetBook(_book.IAP_ID).IAP_QTY.ToString());
            mTextItemDesc.text = Item.GetDescription(_eitem);
        }

        //--------------------------------------------------------------------------------------------------
        public void ClickBuy()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);
            Item.Book _book = Item.GetBook(mItemType);
            // 인앱호출
            Menu.ShowActivityIndicator(PARENT);

            // Cleared in the callback whatever the result.
            ButtonManager.Instance.bPurchaseCheck = true;
            IAPMgr.Instance.Purchase(IAP.GetPID(IAP.GetBook(_book.IAP_ID)), (_result) =>
            {
                Menu.HideActivityIndicator();
                ButtonManager.Instance.bPurchaseCheck = false;
                if (_result)
                {
                    int _i = (int)mItemType;
                    Flurry.SendEvent("BUY_ITEM_" + _i, "stage", GlobalData.nCurrentLevel.ToString());

                    ApplyAddCnt(IAP.GetBook(_book.IAP_ID).IAP_QTY);

                    // Raised before Hide so a later GetBuyClick call sees the purchase.
                    bClickBuy = true;
                    Hide();
                }
            });
        }

        //--------------------------------------------------------------------------------------------------
        public void ClickFree()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK);

            ButtonManager.Instance.bPurchaseCheck = true;
            // No store purchase happens here; the video result alone decides the grant.
            User.ShowVideoAds(PARENT, (_b) =>
            {
                ButtonManager.Instance.bPurchaseCheck = false;
                if (_b)
                {
                    int _i = (int)mItemType;
                    Flurry.SendEvent("BUY_ITEM_FREE_" + _i, "stage", GlobalData.nCurrentLevel.ToString());

                    if (mItemType == Item.eItem.ITEM1)
                    {
                        // Adds one only when GetItemSuperGuide is false, then presses the item
                        // button either way.
                        if (PlayerManager.Instance.GetItemSuperGuide() == false)
                            ApplyAddCnt(1);
                        ButtonManager.Instance.ButtonItem0();
                    }
                    else if (mItemType == Item.eItem.ITEM2)
                    {
                        if (PlayerManager.Instance.GetItemExtraBubble() == false)
                            ApplyAddCnt(1);
                        ButtonManager.Instance.ButtonItem1();
                    }
                    else if (mItemType == Item.eItem.ITEM3)
                    {
                        // Adds one only when a SkillManager exists and its skill code differs from
                        // 11111. With no SkillManager nothing is added, but the button is still
                        // pressed.
                        if (SkillManager.Instance != null && SkillManager.Instance.GetSkillCode() != 11111)
                            ApplyAddCnt(1);
                        ButtonManager.Instance.ButtonItem2();
                    }

                    // Free grants do not raise bClickBuy.
                    Hide();
                }
            });
        }

        //--------------------------------------------------------------------------------------------------
        private void ApplyAddCnt(int _a)
        {
            // Saves right after every change in count.
            Item.AddCnt(mItemType, _a);
            Item.Save();
        }

        //--------------------------------------------------------------------------------------------------
        public static void SetBuyClick(bool _b)
        {
            bClickBuy = _b;
        }

        //--------------------------------------------------------------------------------------------------
        public static bool GetBuyClick()
        {
            return bClickBuy;
        }
    }
}
