/*
 * Pause popup with BGM and effect toggles that are written straight into User.SAVE_DATA. Resume
 * closes with the _onResume callback, while exit first swaps in _onExit as the close callback.
 * Both go through ClickBack, which saves user data before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class PopupPause : Popup {
		[SerializeField] private Image mBgm = null;
		[SerializeField] private Image mFx = null;

		private Action mOnExit;

		private void OnDestroy() {
			mOnExit = null;
		}

		public void Show(RectTransform _parent, Action _onExit, Action _onResume) {
			base.Show(_parent, _onResume);

			SetOnOff(User.SAVE_DATA.is_bgm, mBgm);
			SetOnOff(User.SAVE_DATA.is_fx, mFx);

			mOnExit = _onExit;
		}

		void SetOnOff(bool _b, Image _img) {
			if(_b) {
				_img.color = Color.white;
			} else {
				// Toggles that are off are tinted mid-gray; toggles that are on are white.
				_img.color = new Color(.5f, .5f, .5f);
			}
		}

		public void ClickBGM() {
			User.SAVE_DATA.is_bgm = !User.SAVE_DATA.is_bgm;
			SetOnOff(User.SAVE_DATA.is_bgm, mBgm);

			if(User.SAVE_DATA.is_bgm) {
				Sound.ResumeBgm(Sound.CURR_BGM);
			} else {
				Sound.PauseBgm(Sound.CURR_BGM);
			}
		}

		public void ClickFX() {
			User.SAVE_DATA.is_fx = !User.SAVE_DATA.is_fx;
			SetOnOff(User.SAVE_DATA.is_fx, mFx);

			if(User.SAVE_DATA.is_fx) {
				// Plays a sample effect only when effects have just been turned on.
				Sound.PlayEff(Sound.eType.FX_BUBBLE_FIRE, false);
			}
		}

		public override void ClickBack() {
			User.Save();
			base.ClickBack();
		}

		public void ClickExit() {
			mOnClose = mOnExit;
			ClickBack();
		}

		public void ClickResume() {
			ClickBack();
		}
	}
}
