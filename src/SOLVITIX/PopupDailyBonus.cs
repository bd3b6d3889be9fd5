/*
 * Displays a daily gift's icon and its count as "x{n}" over the base popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
	public class PopupDailyBonus : Popup
	{
		[SerializeField] private Sprite[] mIcons;
		[SerializeField] private Image mImgIcon;
		[SerializeField] private Text mTextCnt;

		//--------------------------------------------------------------------------------------------------
		public void Show(RectTransform _parent, DailyGift.eType _gift_type, int _cnt, Action _onClose)
		{
			base.Show(_parent, _onClose);

			int _i = (int)_gift_type;
			// A gift type whose value is 1 picks mIcons[0], value 2 picks mIcons[1], and so on.
			mImgIcon.sprite = mIcons[_i - 1];
			mTextCnt.text = string.Format("x{0}", _cnt);
		}
	}
}
