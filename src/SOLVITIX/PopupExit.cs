/*
 * Exit confirmation popup that plays a click sound on open, shows a middle banner ad while it is
 * up, and quits the app on Yes.
 */
using UnityEngine;

namespace SOLVITIX
{
	public class PopupExit : Popup
	{
		//--------------------------------------------------------------------------------------------------
		public override void Show(RectTransform _parent, System.Action _onClose)
		{
			Sound.PlayEff(Sound.eType.FX_CLICK);

			base.Show(_parent, _onClose);

			AdsMgr.Instance.RequestBanner(AdsMgr.eBANNER_TYPE.middle, true);
		}

		//--------------------------------------------------------------------------------------------------
		public override void ClickBack()
		{
			// Hides the middle banner before closing so it does not stay on screen after the popup
			// is gone.
			AdsMgr.Instance.HideBanner(AdsMgr.eBANNER_TYPE.middle);

			base.ClickBack();
		}

		//--------------------------------------------------------------------------------------------------
		public void ClickYes()
		{
			Util.Exit();
		}

		//--------------------------------------------------------------------------------------------------
		public void ClickMoreGame()
		{
			Application.OpenURL("\u200Bhttps://play.google.com/store/apps/dev?id=DEVELOPER_ID".Trim('\u200B'));
		}
	}
}
