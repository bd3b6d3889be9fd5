/*
 * One stage button on the stage map. Set shows the stage number, fills the stars and switches
 * between the enabled and the disabled button, and Click reports the stage to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class StageItem : MonoBehaviour {
		[SerializeField] private GameObject[] mButtons = null;
		[SerializeField] private Image mImgDisable = null;
		[SerializeField] private Sprite[] mSpriteStars = null;
		[SerializeField] private UIImgNum mStageNum = null;
		[SerializeField] private Image[] mImgStars = null;

		private GameObject mGo;
		private RectTransform mRectTransform;

		public int mStage;
		private Action<int> mOnClick;

		/// <summary>
		/// mGo is assigned in Set, so this setter needs Set to have run first.
		/// </summary>
		public bool IsActive { set { mGo.SetActive(value); } }

		private void OnDestroy() {
			mRectTransform = null;
			mOnClick = null;
		}

		public void Set(int _stage, int _star, bool _enable, Action<int> _onClick) {
			if(mGo == null) {
				mGo = gameObject;
			}

			if(mRectTransform == null) {
				mRectTransform = GetComponent<RectTransform>();
			}

			mStage = _stage;
			mOnClick = _onClick;

			mStageNum.Set(_stage);

			// Images below _star get the filled sprite (index 1) and the rest get the empty one;
			// _star 2 with three images fills the first two.
			for(int i = 0; i < mImgStars.Length; ++i) {
				if(i < _star) {
					mImgStars[i].sprite = mSpriteStars[1];
				} else {
					mImgStars[i].sprite = mSpriteStars[0];
				}
			}

			// Enabled shows mButtons[1] in white, and disabled shows mButtons[0] with a gray
			// number.
			if(_enable) {
				mButtons[0].SetActive(false);
				mButtons[1].SetActive(true);
				mStageNum.COLOR = Color.white;
			} else {
				mButtons[0].SetActive(true);
				mButtons[1].SetActive(false);
				mImgDisable.raycastTarget = false;
				mStageNum.COLOR = Color.gray;
			}
		}

		public void SetPos(Vector3 _pos) {
			if(mRectTransform == null) {
				mRectTransform = GetComponent<RectTransform>();
			}

			mRectTransform.localPosition = _pos;
		}

		public void Click() {
			if(mOnClick != null) {
				Sound.PlayEff(Sound.eType.FX_CLICK);
				// Only runs when a callback was given, and the click sound plays before the stage
				// is passed on.
				mOnClick(mStage);
			}
		}
	}
}
