/*
 * Options popup built on the pause popup. Besides the inherited sound toggles, it shows the app
 * version, the last cloud save time, the stored user ID and either a login or a logout button, and
 * it handles language, help, support and cloud save or load. Cloud save and load each log in
 * through User.LoginGameCenter first, show an activity indicator until the GameCenter callback
 * arrives, and report the result with a toast. The three Refresh methods re-read User.SAVE_DATA
 * and GameCenter.Authenticated, so they are called again after each step that may change them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class PopupOption : PopupPause {
		[SerializeField] private UITextFont mTextLastSaveTime = null;
		[SerializeField] private GameObject mButtonLogin = null;
		[SerializeField] private GameObject mButtonLogout = null;
		[SerializeField] private Text mTextUserID = null;
		[SerializeField] private Text mTextVer = null;

		/// <summary>
		/// Every UITextFont under this popup, gathered in Show. The language popup's close callback
		/// refreshes each one so its text redraws in the new language.
		/// </summary>
		private UITextFont[] mUITextFonts;

		/// <summary>
		/// Set while WaitForSupport runs, so repeated taps do not start a second coroutine; it is
		/// cleared only at the end of that coroutine.
		/// </summary>
		private bool IsClickSupport;

		private void OnDestroy() {
			mUITextFonts = null;
		}

		public override void Show(RectTransform _parent, Action _onClose) {
			// Passes null as the exit callback, so ClickExit on this popup closes with no
			// callback.
			base.Show(_parent, null, _onClose);

			mUITextFonts = GetComponentsInChildren<UITextFont>();

			mTextVer.text = string.Format("Android ver {0}", Application.version);

			IsClickSupport = false;
			
			RefreshLastSaveTime();
			RefreshUserID();
			RefreshLoginState();
		}

		public void ClickLanguage() {
            PopupLanguage popup = Popup.Make<PopupLanguage>("PopupLanguage");
			popup.Show(PARENT
				, () => {
					if(mUITextFonts != null) {
						for(int i = 0; i < mUITextFonts.Length; ++i) {
							mUITextFonts[i].Refresh();
						}
					}
				});
		}

		public void ClickHelp() {
            PopupHelp popup = Popup.Make<PopupHelp>("PopupHelp");
			popup.Show(PARENT);
		}

		public void ClickSave() {
			Menu.ShowActivityIndicator(PARENT);

			User.LoginGameCenter(_login => {
				if(_login) {
					// 저장 전 저장시간 백업
					long prev_save_time = User.SAVE_DATA.cloud_save_time;
					// The local DateTime.Now ticks are stamped before SaveDataToCloudData is
					// called, so the new time is in place when the cloud data is built.
					User.SAVE_DATA.cloud_save_time = DateTime.Now.Ticks;

					GameCenter.SaveGame("cloud_save.dat", SaveDataMgr.SaveDataToCloudData(), _success => {
						Menu.HideActivityIndicator();

						if(_success) {
							// Saves locally only after the upload succeeds, keeping the new time;
							// on failure the time is restored below without a local save.
							User.Save();

							RefreshLastSaveTime();

							ToastMsg.Instance.Show(PARENT, TextData.GetText(58), 1f);
						} else {
							// 저장 실패시 저장시간 되돌림
							User.SAVE_DATA.cloud_save_time = prev_save_time;
							ToastMsg.Instance.Show(PARENT, TextData.GetText(59), 1f);
						}
					});
				} else {
					Menu.HideActivityIndicator();
					ToastMsg.Instance.Show(PARENT, TextData.GetText(59), 1f);
				}
			});
		}

		public void ClickLoad() {
            PopupYesNo popupYesNo = Popup.Make<PopupYesNo>("PopupYesNo");
            // Yes-hide is true, so the confirm popup hands LoadCloud to its close callback; No
            // passes nothing.
            popupYesNo.Show(PARENT, true, TextData.GetText(20), TextData.GetText(62), LoadCloud, null);
		}

		private void LoadCloud() {
			Menu.ShowActivityIndicator(PARENT);

			User.LoginGameCenter(_login => {
				if(_login) {
					GameCenter.LoadGame("cloud_save.dat", _datas => {
						Menu.HideActivityIndicator();

						// A null or empty result counts as a failed load.
						if(!string.IsNullOrEmpty(_datas)) {
							SaveDataMgr.CloudDataToSaveData(_datas);

							RefreshLastSaveTime();
							RefreshUserID();

							ToastMsg.Instance.Show(PARENT, TextData.GetText(60), 1f);
						} else {
							ToastMsg.Instance.Show(PARENT, TextData.GetText(61), 1f);
						}
					});

					// Reached once login succeeded, right after LoadGame is started.
					RefreshLoginState();
				} else {
					Menu.HideActivityIndicator();
					ToastMsg.Instance.Show(PARENT, TextData.GetText(61), 1f);
				}
			});
		}

		public void ClickSupport() {
			if(IsClickSupport) {
				return;
			}

			IsClickSupport = true;
			StartCoroutine(WaitForSupport());
		}

		IEnumerator WaitForSupport() {
			// The user ID is fetched through GameBoost only when none is stored, and the support
			// popup opens afterwards even if that fetch reports an error.
			if(string.IsNullOrEmpty(User.SAVE_DATA.id)) {
				yield return StartCoroutine(GameBoost.Instance.GetCS());

				if(!GameBoost.IsError) {
					RefreshUserID();
				}
			}

            PopupCSCenter popup = Popup.Make<PopupCSCenter>("PopupCSCenter");
			popup.Show(PARENT);
			
			IsClickSupport = false;
		}

		private void RefreshUserID() {
			// The label is hidden first and shown again only when an ID exists, so it never keeps
			// showing an ID that was cleared.
			mTextUserID.gameObject.SetActive(false);
			if(!string.IsNullOrEmpty(User.SAVE_DATA.id)) {
				mTextUserID.gameObject.SetActive(true);
				mTextUserID.text = string.Format("USER ID({0})", User.SAVE_DATA.id);
			}
		}

		public void ClickLogin() {
			Menu.ShowActivityIndicator(PARENT);

			User.LoginGameCenter(_success => {
				Menu.HideActivityIndicator();

				RefreshLoginState();
			});
		}

		public void ClickLogout() {
			GameCenter.Logout();
			// Besides signing out of GameCenter, clears the saved login flag and saves at once.
			User.SAVE_DATA.is_login = false;
			User.Save();

			RefreshLoginState();
		}

		private void RefreshLoginState() {
			// Shows exactly one of the two buttons, chosen by GameCenter.Authenticated rather than
			// the saved is_login flag.
			if(GameCenter.Authenticated) {
				mButtonLogin.SetActive(false);
				mButtonLogout.SetActive(true);
			} else {
				mButtonLogin.SetActive(true);
				mButtonLogout.SetActive(false);
			}
		}

		private void RefreshLastSaveTime() {
			long ticks = User.SAVE_DATA.cloud_save_time;
			// Zero or negative ticks mean there has been no cloud save yet, and the whole row (the
			// text's parent) is hidden.
			if(ticks <= 0) {
				mTextLastSaveTime.transform.parent.gameObject.SetActive(false);
			} else {
				mTextLastSaveTime.transform.parent.gameObject.SetActive(true);
				DateTime time = new DateTime(ticks);
				// Month, day, hour, minute and second are zero-padded to two digits, so month 3
				// prints as 03.
				mTextLastSaveTime.TEXT = string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}"
					, time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
			}
		}
	}
}
