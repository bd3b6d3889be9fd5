/*
 * Confirms buying a skill charge. It shows the skill's picture and gold cost; a purchase deducts
 * the gold, saves, and closes with the charge callback, and with too little gold it opens the gold
 * shop instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class PopupSkillCharge : Popup {
		[SerializeField] private GoldDisplayer mGoldDisplayer = null;
		[SerializeField] private Sprite[] mSprites = null;
		[SerializeField] private Image mImg = null;
		[SerializeField] private Text mTextCost = null;
		[SerializeField] private GameObject mObjTouchArrow = null;

		/// <summary>
		/// Static, so a tutorial mode set through SetTutorial applies to every later Show until it
		/// is cleared.
		/// </summary>
		private static bool bIsTutorial = false;

		private int mID;
		private int mNeedGold;
		private Action mOnCharge;

		public void Show(RectTransform _parent, int _id, Action _onCharge) {
			base.Show(_parent);

			mID = _id;
			mOnCharge = _onCharge;

			var book = Skill.GetBook(_id);

			// Sprites are indexed from skill ID 1, so ID 1 uses mSprites[0].
			mImg.sprite = mSprites[_id -1];
			mTextCost.text = book.NEED_GOLD.ToString("#,#0");
			mNeedGold = book.NEED_GOLD;

			if(bIsTutorial)
			{
				mTextCost.text = "0";
				mNeedGold = 0;
				mObjTouchArrow.SetActive(true);
			}
			else
				mObjTouchArrow.SetActive(false);
		}

		public void ClickBuy() {
			if(User.GOLD < mNeedGold) {
                PopupGoldShop popup = Popup.Make<PopupGoldShop>("PopupGoldShop");
				// This popup stays open, and the gold display refreshes when the shop closes.
				popup.Show(PARENT, () => { mGoldDisplayer.Refresh(); }, null);
				return;
			}

			User.GOLD -= mNeedGold;
			User.Save();

			// Tutorial purchases cost 0 and send no analytics event.
			if(!bIsTutorial) Flurry.SendEvent("SKILL_CHARGE_" + mID, "stage", GlobalData.nCurrentLevel.ToString());

			mOnClose = mOnCharge;
			ClickBack();
		}

		public static void SetTutorial(bool _bIsTutorial)
		{
			bIsTutorial = _bIsTutorial;
		}
	}
}
