/*
 * Opens a store page, marks the review as done, saves, then closes.
 */
using UnityEngine;

namespace SOLVITIX {
	public class PopupReview : Popup {
		public void ClickOK() {
			Application.OpenURL("\u200Bmarket://details?id=com.example.puzzlegame".Trim('\u200B'));
			User.SAVE_DATA.is_review = true;
			User.Save();

			ClickBack();
		}
	}
}
