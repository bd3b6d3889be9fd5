/*
 * A single toast message, created lazily from a Resources prefab. Show moves it under the given
 * parent on top of its siblings, sizes the background around the text, and restarts the fade
 * routine, so a new message replaces the previous one's timing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class ToastMsg : MonoBehaviour {
		private static ToastMsg mInst = null;

		public static ToastMsg Instance {
			get {
				if(mInst == null) {
					var obj = (GameObject)Instantiate(Resources.Load("Prefabs/Menu/ToastMsg"));
					mInst = obj.GetComponent<ToastMsg>();
				}

				return mInst;
			}
		}

		private const float BG_MAX_ALPHA = 0.5f;

		[SerializeField] private Image mBG = null;
		[SerializeField] private UITextFont mUITextFont = null;

		private void Awake() {
			mInst = this;
		}

		private void OnDestroy() {
			mInst = null;
		}

		public void Show(RectTransform _parent, string _msg, float _delay = 1f) {
			gameObject.SetActive(true);

			var rt = GetComponent<RectTransform>();
			rt.SetParent(_parent);
			rt.localScale = Vector3.one;
			rt.localPosition = Vector3.zero;
			rt.SetAsLastSibling();

			mUITextFont.TEXT = _msg;
			// The background is padded 100 wider and 50 taller than the text.
			mBG.rectTransform.sizeDelta = new Vector2(mUITextFont.WIDTH + 100, mUITextFont.HEIGHT + 50);

			// Stopping first keeps an older toast's fade-out from hiding this message.
			StopAllCoroutines();
			StartCoroutine(UpdateShow(_delay));
		}

		private IEnumerator UpdateShow(float _delay) {
			SetAlpha(0f);

			var t = 0f;
			float max_t = 0.1f;

			var color = Color.white;
			var endOfFrame = new WaitForEndOfFrame();

			// Fades in over 0.1 s, holds for _delay, then fades out over 0.1 s, all in unscaled
			// time so it also runs while timeScale is 0.
			while(t < max_t) {
				yield return endOfFrame;

				t += Time.unscaledDeltaTime;
				SetAlpha(Mathf.Lerp(0f, 1f, t / max_t));
			}

			yield return new WaitForSecondsRealtime(_delay);

			t = 0f;
			while(t < max_t) {
				yield return endOfFrame;

				t += Time.unscaledDeltaTime;
				SetAlpha(Mathf.Lerp(1f, 0f, t / max_t));
			}

			gameObject.SetActive(false);
		}

		private void SetAlpha(float _a) {
			var color = mBG.color;
			// Background alpha is capped at 0.5 while the text follows _a, so _a 0.8 gives 0.5 and
			// 0.8.
			color.a = _a < BG_MAX_ALPHA ? _a : BG_MAX_ALPHA;
			mBG.color = color;
			mUITextFont.ALPHA = _a;
		}
	}
}
