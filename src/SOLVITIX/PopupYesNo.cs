/*
 * Yes/no popup. No closes with _onNo as the close callback. Yes either closes with _onYes as the
 * close callback or, when _clickYesHide is false, runs _onYes and leaves the popup open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class PopupYesNo : Popup {
		[SerializeField] private Text mTextMsg = null;

		private bool mIsClickYesHide;
		private Action mOnYes;

		private void OnDestroy() {
			mOnYes = null;
		}

		public void Show(RectTransform _parent, bool _clickYesHide, string _title, string _msg, Action _onYes, Action _onNo) {
			base.Show(_parent, _onNo);

			mIsClickYesHide = _clickYesHide;
			mTextMsg.text = _msg;
			mOnYes = _onYes;
		}

		public void ClickYes() {
			if(mIsClickYesHide) {
				mOnClose = mOnYes;
				base.ClickBack();
			} else {
				mOnYes?.Invoke();
			}
		}
	}
}
