/*
 * Popup that ignores the back button; OK runs the stored close callback at most once, then clears
 * it.
 */
namespace SOLVITIX
{
    public class PopupComingSoon : Popup
    {
        public override void ClickBack()
        {
        }

        public void ClickOK()
        {
            if (mOnClose != null)
            {
                mOnClose();
            }
            mOnClose = null;
        }
    }
}
