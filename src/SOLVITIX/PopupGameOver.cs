/*
 * Handles a failed stage. Show keeps the game-over panel hidden and first opens PopupContinue,
 * with a price that rises with a static count of gold continues shared by all instances. If the
 * player continues, this popup closes with the continue callback. Otherwise the panel is revealed
 * and slides up from below, a boss sprite drifts down-left, and earned stars appear one by one.
 * SkipTouch snaps the slide and the stars to their final state, and menu, retry and back each
 * close after swapping in the matching callback.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class PopupGameOver : Popup
    {
        [SerializeField] GameObject[] mFailStars;
        [SerializeField] GameObject[] mSuccessStars;

        [SerializeField] private Text mTextScore;

        [SerializeField] GameObject mChaBoss;
        [SerializeField] GameObject mBossObject;

        private Action mOnMenu;
        private Action mOnRetry;
        /// <summary>
        /// Set by SkipTouch and read by ShowRoutine to end the slide and the star animation early.
        /// </summary>
        private bool bSkipTouch = false;

        //--------------------------------------------------------------------------------------------------
        private static int s_nContinueCount = 0;

        //--------------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------------
        public void Show(RectTransform _parent, int _stage, int _score, Action _onMenu, Action _onRetry, Action _onContinue)
        {
            base.Show(_parent);

            mOnMenu = _onMenu;
            mOnRetry = _onRetry;

            // Clamps the stage to 1..Stage.MAX_CNT for logging and star lookup, e.g. 0 becomes 1.
            if (_stage < 1) _stage = 1;
            else if (_stage > Stage.MAX_CNT) _stage = Stage.MAX_CNT;

            mTextScore.text = _score.ToString("#,#0");
            // Stays hidden while the continue offer is up; the close callback below reactivates
            // it.
            gameObject.SetActive(false);

            Flurry.SendEvent("STAGE_FAIL", "stage", _stage.ToString());

            int _nGold = (int)Balance.GetVaule(Balance.eType.CONTINUE_NEED_GOLD);
            // Price tiers by count: 0 uses CONTINUE_NEED_GOLD, 1 to 3 use GOLD1 to GOLD3, and 4 or
            // more use GOLD4.
            if (GetContinueCount() == 1) _nGold = (int)Balance.GetVaule(Balance.eType.CONTINUE_NEED_GOLD1);
            else if (GetContinueCount() == 2) _nGold = (int)Balance.GetVaule(Balance.eType.CONTINUE_NEED_GOLD2);
            else if (GetContinueCount() == 3) _nGold = (int)Balance.GetVaule(Balance.eType.CONTINUE_NEED_GOLD3);
            else if (GetContinueCount() >= 4) _nGold = (int)Balance.GetVaule(Balance.eType.CONTINUE_NEED_GOLD4);

            Popup.Make<PopupContinue>("PopupContinue").Show(PARENT, (int)Balance.GetVaule(Balance.eType.CONTINUE_TURN_QTY), _nGold,
                        () =>
                        {
                            // Continuing closes this popup with the caller's continue callback.
                            // PopupContinue overwrites its own close callback with this one, so
                            // the second lambda is not handed to its close on that path.
                            mOnClose = _onContinue;
                            base.ClickBack();
                        },
                        () =>
                        {
                            // Declining re-enables the free continue for the next failure, then
                            // reveals this panel below the screen and starts the result animation.
                            User.UseFreeContinueCnt = 0;

                            this.gameObject.SetActive(true);
                            GetComponent<RectTransform>().localPosition = new Vector3(0f, -1280f, 0f);

                            StartCoroutine(ShowRoutine(_stage, _score));
                        });
        }

        //--------------------------------------------------------------------------------------------------
        public override void ClickBack()
        {
            ClickMenu();
        }

        //--------------------------------------------------------------------------------------------------
        public void ClickMenu()
        {
            mOnClose = mOnMenu;
            base.ClickBack();
        }

        //--------------------------------------------------------------------------------------------------
        public void ClickRetry()
        {
            mOnClose = mOnRetry;
            base.ClickBack();
        }

        //--------------------------------------------------------------------------------------------------
        private IEnumerator ShowRoutine(int _stage, int _score)
        {
            Sound.PlayBgm(Sound.eType.BG_RESULT_FAILED, false);

            var obj = GetComponent<RectTransform>();
            // At 1000 units per second the climb from -1280 takes about 1.28 seconds; an overshoot
            // or a skip snaps it to 0, which ends the loop.
            obj.localPosition = new Vector3(0f, -1280f, 0f);

            var objGamma = transform.Find("gamma").gameObject;
            objGamma.SetActive(false);


            while (obj.localPosition.y < 0f)
            {
                obj.localPosition = new Vector3(0f, obj.localPosition.y + Time.deltaTime * 1000f, 0f);
                if (obj.localPosition.y > 0f || bSkipTouch == true)
                {
                    obj.localPosition = Vector3.zero;
                }

                yield return null;
            }

            // Started without waiting, so the boss moves while the stars are revealed.
            StartCoroutine(MoveBoss());

            {
                yield return new WaitForSeconds(0.5f);

                // Stars earned for this score; three slots are shown, e.g. 2 lights stars 0 and 1
                // and leaves star 2 dark.
                int _star = Stage.GetStarByScore(_stage, _score);

                for (int i = 0; i < 3; ++i)
                {
                    if (i < _star)
                    {
                        mFailStars[i].SetActive(false);
                        mSuccessStars[i].SetActive(true);
                        Sound.PlayEff(Sound.eType.FX_OCTOPUS_INK);
                    }
                    else
                    {
                        mFailStars[i].SetActive(true);
                        mSuccessStars[i].SetActive(false);
                    }

                    float fDelayTime_ = 0;
                    // Half-second pause between stars, cut short by a skip.
                    while (fDelayTime_ < 0.5f)
                    {
                        fDelayTime_ += Time.deltaTime;

                        if (bSkipTouch == true)
                        {
                            break;
                        }

                        yield return null;
                    }

                    // On a skip, all three stars are set to their final state at once and the
                    // reveal stops.
                    if (bSkipTouch == true)
                    {
                        for (int j = 0; j < 3; ++j)
                        {
                            if (j < _star)
                            {
                                mFailStars[j].SetActive(false);
                                mSuccessStars[j].SetActive(true);
                                Sound.PlayEff(Sound.eType.FX_OCTOPUS_INK);
                            }
                            else
                            {
                                mFailStars[j].SetActive(true);
                                mSuccessStars[j].SetActive(false);
                            }
                        }

                        break;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------------
        private IEnumerator MoveBoss()
        {
            // A fresh boss copy is parented under mBossObject each time this runs.
            GameObject objBoss_ = GameObject.Instantiate(mChaBoss, mBossObject.transform);
            RectTransform objRectTransform_ = objBoss_.GetComponent<RectTransform>();

            objRectTransform_.localPosition = new Vector3(-150.0f, -400.0f, 0.0f);
            objBoss_.GetComponent<Animator>().enabled = true;

            // 챠 날라감.
            float fArrivePosX_ = -380.0f;
            float fArrivePosY_ = -630.0f;
            // Moves 150 units per second diagonally. From (-150, -400) both axes need 230 units,
            // so the loop stops after about 1.53 seconds, when either target is passed.
            while (objRectTransform_.localPosition.x > fArrivePosX_ && objRectTransform_.localPosition.y > fArrivePosY_)
            {
                float fOffset_ = Time.deltaTime * 150.0f;

                objRectTransform_.localPosition += new Vector3(-fOffset_, -fOffset_, 0.0f);

                yield return null;
            }


            yield break;
        }

        /// <summary>
        /// Called from outside this class to skip the result animation.
        /// </summary>
        public void SkipTouch()
        {
            bSkipTouch = true;
        }

        private void ResetTouch()
        {
            bSkipTouch = false;
        }
        //--------------------------------------------------------------------------------------------------
        public static void ResetContinueCount()
        {
            s_nContinueCount = 0;
        }

        //--------------------------------------------------------------------------------------------------
        public static void AddContiueCount()
        {
            // Called by PopupContinue after a paid continue; free continues do not bump it.
            s_nContinueCount++;
        }

        //--------------------------------------------------------------------------------------------------
        public static int GetContinueCount()
        {
            return s_nContinueCount;
        }
    }
}
