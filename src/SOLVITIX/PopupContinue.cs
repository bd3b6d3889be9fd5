/*
 * Offers to continue a failed stage either by paying gold or by watching a rewarded video. Show
 * fills the turn and cost labels and locks the free option while User.UseFreeContinueCnt is above
 * zero. Both paths replace the close callback with the continue callback before closing, so the
 * base close receives the continue callback instead of the original close callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class PopupContinue : Popup
    {
        [SerializeField] GoldDisplayer mGoldDisplayer;

        [SerializeField] private Text mTextAddCnt;
        [SerializeField] private Text mTextCost;

        [SerializeField] private Button mFreeButton;
        [SerializeField] private GameObject mFreeLock;

        private int mNeedGold;
        private System.Action mOnContinue;

        public void Show(RectTransform _parent, int _addCnt, int _cost, System.Action _onContinue, System.Action _onClose)
        {
            base.Show(_parent, _onClose);

            mOnContinue = _onContinue;
            mTextAddCnt.text = string.Format("x{0}", _addCnt.ToString());
            mTextCost.text = _cost.ToString("#,#0");
            mNeedGold = _cost;

            if (User.UseFreeContinueCnt > 0)
            {
                // Disabling the Button component blocks clicks, and ClickFree checks the same
                // count again before doing anything.
                mFreeButton.enabled = false;
                mFreeLock.SetActive(true);
            }
            else
            {
                mFreeButton.enabled = true;
                mFreeLock.SetActive(false);
            }
        }

        public void ClickContinue()
        {
            // If the player is short on gold, this opens the gold shop and keeps this popup open.
            // The balance shown here is refreshed after each purchase so the player can try again.
            if (User.GOLD < mNeedGold)
            {
                Popup.Make<PopupGoldShop>("PopupGoldShop").Show(PARENT, () =>
                {
                    mGoldDisplayer.Refresh();
                },
                null);

                return;
            }

            User.GOLD -= mNeedGold;
            User.Save();

            // Counts only gold continues; PopupGameOver uses this count to pick the next price
            // tier.
            PopupGameOver.AddContiueCount();

            Flurry.SendEvent("STAGE_CONTINUE_GOLD", "stage", GlobalData.nCurrentLevel.ToString());

            mOnClose = mOnContinue;
            ClickBack();
        }

        public void ClickFree()
        {
            if (User.UseFreeContinueCnt > 0) return;

            User.ShowVideoAds(PARENT, (_b) =>
            {
                if (_b)
                {
                    // Incremented only after a completed video, which locks the free option until
                    // PopupGameOver resets the count to zero.
                    User.UseFreeContinueCnt++;

                    Flurry.SendEvent("STAGE_CONTINUE_FREE", "stage", GlobalData.nCurrentLevel.ToString());

                    mOnClose = mOnContinue;
                    ClickBack();
                }
            });
        }
    }
}
