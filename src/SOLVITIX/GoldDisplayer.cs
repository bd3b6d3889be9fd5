/*
 * Shows the player's gold. Refresh redraws it after the gold changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
    public class GoldDisplayer : MonoBehaviour
    {
        [SerializeField]
        private Text mText;

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            mText.text = User.GOLD.ToString();
        }
    }
}
