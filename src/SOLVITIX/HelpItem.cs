/*
 * One row of the help popup: the icon it is given, moved into the row, and its text. Set returns the row's height so the popup can
 * place the next row below it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class HelpItem : MonoBehaviour
    {
        [SerializeField]
        private Text mText;

        public float Set(RectTransform _icon, string _text)
        {
            _icon.SetParent(transform, false);
            _icon.anchoredPosition = Vector2.zero;
            mText.text = _text;
            return mText.preferredHeight;
        }
    }
}
