/*
 * Draws a number as a centered row of digit sprites. Set adds child images from mPrefab until
 * there is one per digit, scales each digit to mFontSize tall, places them side by side and hides
 * the rest. Zero or negative values show a single 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	[ExecuteInEditMode]
	public class UIImgNum : MonoBehaviour {
		[SerializeField] private Sprite[] mSpriteNums = null;
		[SerializeField] private RectTransform mPrefab = null;
		[SerializeField] private SpriteAlignment mAlign = SpriteAlignment.Center;
		[SerializeField] private int mXOffset = 0;
		[SerializeField] private long mNum = 0;
		[SerializeField] private int mFontSize = 38;
		[SerializeField] private Color mColor = Color.white;

		private Transform mTransform;
		private Image[] mImgs;

		/// <summary>
		/// Only reaches images gathered by an earlier Set, so it has to be called after Set.
		/// </summary>
		public virtual Color COLOR { set {
				if(mImgs != null) {
					for(int i = 0; i < mImgs.Length; ++i) {
						mImgs[i].color = value;
					}
				}
			}
		}

		public void Set(long _n) {
			Set(_n, mXOffset);
		}

		public void Set(long _n, int _xoffset) {
			if(mTransform == null) {
				ResetComponent();
			}

			if(_n <= 0L) {
				SetZero();
				return;
			}

			string _num = string.Empty;
			_num = _n.ToString();

			int _len = _num.Length;

			Vector3 posOrigin = Vector3.zero;
			RectTransform _go = mPrefab;

			// Children are only ever added, never removed; spare ones are hidden at the end.
			if(mTransform.childCount < _len) {
				int _createCnt = _len - mTransform.childCount;

				for(int i = 0; i < _createCnt; ++i) {
					_go = Instantiate(mPrefab, mTransform);
					_go.SetParent(mTransform);
					_go.localScale = mPrefab.localScale;
					_go.localPosition = mPrefab.localPosition;
					_go.SetAsLastSibling();
				}
			}

			ResetComponent();

			// Treats the sprite bounds times 100 as the pixel height. A digit 0.5 units tall
			// counts as 50, so font size 38 gives a scale of 0.76, and a 0.4-unit width then spans
			// 30.4.
			float _fScale = (((float)mFontSize) / (mSpriteNums[0].bounds.size.y * 100f));
			float _width = (mSpriteNums[0].bounds.size.x * 100f) * _fScale;

			// Centers the row: three digits 30.4 wide with offset 0 start at -30.4, followed by 0
			// and 30.4.
			float _x = -((_len - 1) * (_width + _xoffset)) / 2f;
			float _xply = _width + _xoffset;

			for(int i = 0; i < _len; ++i) {
				// mSpriteNums must hold the digits 0 to 9 in order.
				int _num_ = _num[i] - '0';

				_go = mImgs[i].rectTransform;
				_go.gameObject.SetActive(true);

				_go.localScale = Vector3.one * _fScale;

				posOrigin = _go.anchoredPosition;
				posOrigin.x = _x;
				_go.anchoredPosition = posOrigin;

				mImgs[i].sprite = mSpriteNums[_num_];

				_x += _xply;
			}

			for(int i = _len; i < mImgs.Length; ++i) {
				mImgs[i].gameObject.SetActive(false);
			}
		}

		public void SetFontSize(int _size)
		{
			mFontSize = _size;
		}

		private void SetZero() {
			mImgs[0].gameObject.SetActive(true);
			mImgs[0].sprite = mSpriteNums[0];
			mImgs[0].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

			for(int i = 1; i < mImgs.Length; ++i) {
				mImgs[i].gameObject.SetActive(false);
			}
		}

		private void ResetComponent() {
			if(mTransform == null) {
				mTransform = transform;
			}

			mImgs = GetComponentsInChildren<Image>(true);
		}
	}
}
