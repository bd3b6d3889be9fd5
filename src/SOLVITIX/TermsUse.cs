/*
 * Loads two terms texts, shows each one in two Text components, and sizes each scroll area to fit
 * its text. All checkboxes start unticked. Each click toggles one checkbox, and once all of them
 * are ticked, the agreement flag is set and the Title scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace SOLVITIX
{
    public class TermsUse : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect[] mScrollRects;
        [SerializeField]
        private Text[] mTexts;
        [SerializeField]
        private GameObject[] mCheckers;

        private void Awake()
        {
            TextAsset txt = Resources.Load("Data/Terms_Use.txt", typeof(TextAsset)) as TextAsset;
            mTexts[0].text = txt.text;
            mTexts[1].text = txt.text;

            Resources.UnloadAsset(txt);

            txt = Resources.Load("Data/Terms_Person.txt", typeof(TextAsset)) as TextAsset;
            mTexts[2].text = txt.text;
            mTexts[3].text = txt.text;

            Resources.UnloadAsset(txt);

            // Scroll area i takes its height from mTexts[i * 2], so area 0 fits the first text and
            // area 1 fits the second, plus a 10-unit margin.
            for (int i = 0; i < mScrollRects.Length; ++i)
            {
                Vector2 vec = mScrollRects[i].content.sizeDelta;
                vec.y = mTexts[i * 2].preferredHeight + 10f;
                mScrollRects[i].content.sizeDelta = vec;
            }

            for (int i = 0; i < mCheckers.Length; ++i)
            {
                mCheckers[i].SetActive(false);
            }
        }

        private void OnDestroy()
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// _idx indexes mCheckers, and unticking is allowed. The loop returns at the first unticked
        /// box, so the scene changes only on the click that completes the set.
        /// </summary>
        public void ClickButton(int _idx)
        {
            mCheckers[_idx].SetActive(!mCheckers[_idx].activeSelf);
            for (int i = 0; i < mCheckers.Length; ++i)
            {
                if (!mCheckers[i].activeSelf)
                {
                    return;
                }
            }
            User.IsTermsUse = true;
            SceneManager.LoadScene("Title");
        }
    }
}
