/*
 * Language picker laid out as a two-column grid of rows built from a template, one row per
 * language TextData knows. Clicking a row only marks it selected and records the pending language.
 * ClickBack commits the choice, saving it and reloading the text data if it differs from the saved
 * language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX
{
    public class PopupLanguage : Popup
    {
        private const float LIST_X = 142f;
        private const float LIST_SY = 235f;
        private const float LIST_OFFSET_Y = 95f;

        [SerializeField] RectTransform mPrefab;

        /// <summary>
        /// Pending choice, seeded from the saved language each time Show runs.
        /// </summary>
        private SystemLanguage mSystemLanguage = SystemLanguage.Unknown;

        //--------------------------------------------------------------------------------------------------
        private List<LanguageItem> mLanguageItems = new List<LanguageItem>();

        //--------------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------------
        private void OnDestroy()
        {
            if (mLanguageItems != null) mLanguageItems.Clear();
            mLanguageItems = null;
        }

        //--------------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------------
        public override void Show(RectTransform _parent, System.Action _onClose)
        {
            base.Show(_parent, _onClose);

            mSystemLanguage = User.SAVE_DATA.language;

            RectTransform _rect = mPrefab;
            Transform _parentRect = mPrefab.parent;

            int _CNT = TextData.LANGUAGE_CNT;

            for (int i = 0; i < _CNT; ++i)
            {
                // The template is reused as row 0, so only rows 1 and up are new copies.
                if (i > 0) _rect = Instantiate(mPrefab);

                _rect.SetParent(_parentRect);
                _rect.localScale = mPrefab.localScale;
                // Even indexes go left and odd ones right, two per row; e.g. index 3 lands at
                // (142, 140).
                _rect.localPosition = new Vector3((i % 2 == 0) ? -LIST_X : LIST_X, LIST_SY - (i / 2) * LIST_OFFSET_Y);

                mLanguageItems.Add(_rect.GetComponent<LanguageItem>());
                mLanguageItems[i].Set(TextData.GetIDX(User.SAVE_DATA.language) == i ? true : false, i, (_idx) =>
                {
                    ClickButton(_idx);
                });
            }
        }

        //--------------------------------------------------------------------------------------------------
        public override void ClickBack()
        {
            // Nothing is saved or reloaded when the pending choice equals the saved language.
            if (User.SAVE_DATA.language != mSystemLanguage)
            {
                User.SAVE_DATA.language = mSystemLanguage;
                User.Save();

                TextData.Load(User.SAVE_DATA.language);
            }

            base.ClickBack();
        }

        //--------------------------------------------------------------------------------------------------
        private void ClickButton(int _idx)
        {
            for (int i = 0; i < mLanguageItems.Count; ++i)
            {
                mLanguageItems[i].IsSelect = (i == _idx) ? true : false;
            }

            // Maps the row index back to a language for ClickBack to commit.
            mSystemLanguage = TextData.GetSystemLanguage(_idx);
        }
    }
}
