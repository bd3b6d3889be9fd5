/*
 * Stage-clear result popup. Show records a better score, grants the stage's gold reward for a
 * first scoring clear, updates the star-total achievement, reports the leaderboard and
 * achievements, may open the review popup, and then starts ShowRoutine. ShowRoutine slides the
 * panel up, starts the shark bobbing in Update and the firework loops, and then reveals the stars
 * one at a time; SkipTouch sets a flag that cuts the slide and the reveal short. Menu, Retry and
 * Next each stop the fireworks and close with their own callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX {
	public class PopupStageClear : Popup {
		[SerializeField] private Transform mEffLight = null;
		[SerializeField] private Animator mAnimShark = null;
		[SerializeField] private GameObject mObjShark = null;
		[SerializeField] private GameObject[] mFailStars = null;
		[SerializeField] private GameObject[] mSuccessStars = null;
		[SerializeField] private Text mTextScore = null;
		[SerializeField] private GameObject mGoldGroup = null;
		[SerializeField] private Text mTextGold = null;

		private Action mOnMenu;
		private Action mOnRetry;
		private Action mOnNext;

		private bool bParticleOn;
		private bool bSkipTouch;

		private int nSharkWave;
		/// <summary>
		/// Holds the stage as it was passed in; the clamped copy in Show is the one used for scores
		/// and rewards.
		/// </summary>
		private int mStage;

		public void Show(RectTransform _parent, int _stage, int _score, Action _onMenu, Action _onRetry, Action _onNext) {
			base.Show(_parent);

			mStage = _stage;
            User.UseFreeContinueCnt = 0;

			mOnMenu = _onMenu;
			mOnRetry = _onRetry;
			mOnNext = _onNext;

			// Clamped to the range 1 to Stage.MAX_CNT before any score lookup, so 0 becomes 1.
			if(_stage < 1) {
				_stage = 1;
			} else if(_stage > Stage.MAX_CNT) {
				_stage = Stage.MAX_CNT;
			}

			int prev_score = Stage.GetScore(_stage);
			mTextScore.text = _score.ToString("#,#0");

			if(_score > prev_score) {
				Stage.SetScore(_stage, _score);
				Stage.Save();
			}

			if(_score > 0) {
				// Gold is granted only when the previous best was not above zero; a repeat clear
				// shows x0.
				if(prev_score > 0) {
					int add_gold = 0;
					mTextGold.text = $"x{add_gold}";
				} else {
					mGoldGroup.SetActive(true);
					int add_gold = Stage.GetBook(_stage).REWARD;
					mTextGold.text = $"x{add_gold}";
					User.GOLD += add_gold;
					User.Save();
				}
			} else {
				mGoldGroup.SetActive(false);
			}

			mAnimShark.Play("cha_shark_clear01", -1);

			Flurry.SendEvent("STAGE_SUCCESS", "stage", _stage.ToString());

			int curr_stage = Stage.GetCurrStage();
			int achievement_val01 = 0;

			// Sums the stars of stages 1 to curr_stage - 1; with curr_stage 4, that is stages 1, 2
			// and 3.
			for(int i = 1; i < curr_stage; ++i) {
				achievement_val01 += Stage.GetStar(i);
			}

			if(Achievement.SetProgress(Achievement.eAcvType.TYPE_01, achievement_val01)) {
				Achievement.Save();
			}

			User.ReportLeaderboard();
			User.ReportAchievements();

            // The review popup appears on stage 15 only, and only until a review has been
            // accepted.
            if(_stage == 15 && User.SAVE_DATA.is_review == false) {
                var popup = Popup.Make<PopupReview>("PopupReview");
                popup.Show(PARENT);
            }

            StartCoroutine(ShowRoutine(_stage, _score));
		}

		private void Update() {
			mEffLight.Rotate(Vector3.back, 1f);

			// A value of 0 leaves the shark still. A value of 1 moves it up and 2 moves it down,
			// at 100 units per second between y 30 and y 90, flipping direction at each end.
			if(nSharkWave == 1) {
				float newPos = mObjShark.transform.localPosition.y;
				newPos += Time.deltaTime * 100;

				if(newPos > 90f) {
					newPos = 90f;
					nSharkWave = 2;
				}

				mObjShark.transform.localPosition = new Vector3(mObjShark.transform.localPosition.x, newPos, mObjShark.transform.localPosition.z);
			} else if(nSharkWave == 2) {
				float newPos = mObjShark.transform.localPosition.y;
				newPos -= Time.deltaTime * 100;

				if(newPos < 30f) {
					newPos = 30f;
					nSharkWave = 1;
				}

				mObjShark.transform.localPosition = new Vector3(mObjShark.transform.localPosition.x, newPos, mObjShark.transform.localPosition.z);
			}
		}

		/// <summary>
		/// Back acts as Menu.
		/// </summary>
		public override void ClickBack() {
			ClickMenu();
		}

		public void ClickMenu() {
			bParticleOn = false;
			mOnClose = mOnMenu;
			base.ClickBack();
		}

		public void ClickRetry() {
			bParticleOn = false;
			mOnClose = mOnRetry;
			base.ClickBack();
		}

		public void ClickNext() {
			if(mStage < Stage.MAX_CNT) {
				bParticleOn = false;
				mOnClose = mOnNext;
				base.ClickBack();
			} else {
				bParticleOn = false;
                Hide();

                PopupComingSoon popup = Popup.Make<PopupComingSoon>("PopupComingSoon");
                popup.Show(PARENT, mOnMenu);
			}
		}

		IEnumerator ShowRoutine(int _stage, int _score) {
			nSharkWave = 0;

			Sound.PlayBgm(Sound.eType.BG_RESULT_SUCCESS);

			ResetTouch();

			RectTransform _r = GetComponent<RectTransform>();
			// The panel starts 1280 units below and rises at 1000 units per second, taking about
			// 1.3 s; a skip tap or an overshoot snaps it to zero.
			_r.localPosition = new Vector3(0f, -1280f, 0f);

			GameObject _goGamma = transform.Find("gamma").gameObject;
			_goGamma.SetActive(false);

			bParticleOn = true;
			StartCoroutine(PlayerCharactorFadeout());

			while(_r.localPosition.y < 0f) {
				_r.localPosition = new Vector3(0f, _r.localPosition.y + Time.deltaTime * 1000, 0f);

				if(_r.localPosition.y > 0f || bSkipTouch) {
					_r.localPosition = Vector3.zero;
				}

				yield return null;
			}

			// Clears the tap used to skip the slide, so that it does not also skip the stars.
			ResetTouch();

			nSharkWave = 1;

			yield return new WaitForSeconds(0.5f);

			StartCoroutine(ShowParticle1());
			StartCoroutine(ShowParticle2());

			int star = Stage.GetStarByScore(_stage, _score);

			// Reveals one star every 0.5 s. With star 2, stars 0 and 1 light up and star 2 stays
			// empty; a skip sets all three at once and ends the loop.
			for(int i = 0; i < 3; ++i) {
				if(i < star) {
					mFailStars[i].SetActive(false);
					mSuccessStars[i].SetActive(true);

					Sound.PlayEff(Sound.eType.FX_PLUS_BUBBLE);
				} else {
					mFailStars[i].SetActive(true);
					mSuccessStars[i].SetActive(false);
				}

				float delayTime = 0f;

				while(delayTime < 0.5f) {
					delayTime += Time.deltaTime;

					if(bSkipTouch) {
						break;
					}

					yield return null;
				}

				if(bSkipTouch) {
					for(int j = 0; j < 3; ++j) {
						if(j < star) {
							mFailStars[j].SetActive(false);
							mSuccessStars[j].SetActive(true);

							Sound.PlayEff(Sound.eType.FX_PLUS_BUBBLE);
						} else {
							mFailStars[j].SetActive(true);
							mSuccessStars[j].SetActive(false);
						}
					}

					break;
				}
			}
		}

		IEnumerator PlayerCharactorFadeout() {
			Transform _objCharactorParent_ = GlobalData.objPlayerCharactor.transform.Find("cha_shark");

			float _progress_ = 1f;
			float _alphaPer_ = 0.96f;
			// Each frame multiplies progress and every child image's alpha by 0.96. After about 57
			// frames, progress drops under 0.1 and the factor becomes 0, so that frame zeroes the
			// alpha and the loop ends.
			while(_progress_ > 0.1f) {
				_progress_ *= _alphaPer_;

				if(_progress_ < 0.1f) _alphaPer_ = 0;

				for(int _int_ = 0; _int_ < _objCharactorParent_.childCount; ++_int_) {
					Image _image_ = _objCharactorParent_.GetChild(_int_).GetComponent<Image>();
					_image_.color = new Color(_image_.color.r, _image_.color.g, _image_.color.b, _image_.color.a * _alphaPer_);
				}

				yield return null;
			}

			_objCharactorParent_.gameObject.SetActive(false);
		}

		IEnumerator ShowParticle1() {
			GameObject objPosition = transform.Find("Panel").Find("Panel").Find("ParticleRange1").gameObject;

			// Runs until a Menu, Retry or Next click clears bParticleOn, stopping after its
			// current wait.
			while(bParticleOn == true) {
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));

				Sound.PlayEff(Sound.eType.FX_FIRECRACKER);
				// Picks effect 0 to 3, since the integer Range excludes its maximum, at a random
				// offset within ±1 of the anchor, pushed to z -5.
				ParticleManager.Instance.ParticleUseResult(UnityEngine.Random.Range(0, 4), objPosition.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), -5f));
			}
		}

		IEnumerator ShowParticle2()
		{
			GameObject objPosition = transform.Find("Panel").Find("Panel").Find("ParticleRange2").gameObject;

			while (bParticleOn == true)
			{
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));

				Sound.PlayEff(Sound.eType.FX_FIRECRACKER);
				ParticleManager.Instance.ParticleUseResult(UnityEngine.Random.Range(0, 4), objPosition.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), -5f));
			}
		}

		public void SkipTouch() {
			bSkipTouch = true;
		}

		private void ResetTouch() {
			bSkipTouch = false;
		}
	}
}
