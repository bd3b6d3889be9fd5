/*
 * Builds a scrolling help page with one row per entry in TEXT_IDS. Each row pairs the same-index
 * icon from mIcons with the looked-up text and is stacked downward under the story text. The extra
 * help text is slotted in after the first row, and the scroll content is sized to fit everything
 * before the template row is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class PopupHelp : Popup
    {
        [SerializeField] RectTransform[] mIcons;
        [SerializeField] ScrollRect mScrollRect;
        [SerializeField] RectTransform mPrefab;
        [SerializeField] Text mTextStory;
        [SerializeField] Text mTextHelp;

        private const float LINE_OFFSET_Y = 100f;

        private readonly int[] TEXT_IDS = new int[] {
            83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 222, 223, 224, 225, 226 };

        private List<HelpItem> mHelpItems = new List<HelpItem>();

        private void OnDestroy()
        {
            if (mHelpItems != null) mHelpItems.Clear();
            mHelpItems = null;
        }

        public override void Show(RectTransform _parent)
        {
            base.Show(_parent);

            RectTransform _rect = mPrefab;
            Transform _parentRect = mPrefab.parent;

            // Layout runs downward in negative y, starting 5 units below the story text; e.g. a
            // story height of 200 starts the rows at -205.
            float _y = -mTextStory.preferredHeight - 5f;

            for (int i = 0; i < TEXT_IDS.Length; i++)
            {
                _rect = Instantiate(mPrefab);

                _rect.SetParent(_parentRect, false);
                _rect.localScale = Vector3.one;
                _rect.anchoredPosition = mPrefab.anchoredPosition;

                Vector3 _v3 = _rect.anchoredPosition;
                _v3.y = _y;
                _rect.anchoredPosition = _v3;

                mHelpItems.Add(_rect.GetComponent<HelpItem>());

                string _s = TextData.GetText(TEXT_IDS[i]);
                int _i = _s.IndexOf(']');
                // The first entry drops everything up to and including the closing bracket; the
                // others keep it and break the line after it.
                if (_i >= 0)
                {
                    if (i == 0) _s = _s.Substring(_i + 1);
                    else _s = _s.Insert(_i + 1, "\n");
                }

                // Set returns the row's height, so a row 80 high moves the next row 180 lower.
                _y -= (mHelpItems[i].Set(mIcons[i], _s) + LINE_OFFSET_Y);
                if (i == 0)
                {
                    _v3 = mTextHelp.rectTransform.anchoredPosition;
                    _v3.y = _y;
                    mTextHelp.rectTransform.anchoredPosition = _v3;

                    _y -= mTextHelp.preferredHeight + LINE_OFFSET_Y;
                }
            }

            Vector2 _v2 = mScrollRect.content.sizeDelta;
            // Negating the final y gives the used height, and one more gap is added as padding.
            _v2.y = -_y + LINE_OFFSET_Y;
            mScrollRect.content.sizeDelta = _v2;

            mPrefab.gameObject.SetActive(false);
        }
    }
}
