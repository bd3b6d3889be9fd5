/*
 * Popup windows are instantiated from prefabs under Resources/Prefabs/Menu, stretched over a
 * parent RectTransform, and can open with a short bounce of their inner panel. Show registers
 * ClickBack with the back-key manager, and Hide unregisters it, destroys the object and then runs
 * the close callback that Show received. Subclasses can override Show, Hide and ClickBack, and
 * they can read mOnClose.
 */
using UnityEngine;
using System.Collections;

namespace SOLVITIX
{
    public class Popup : MonoBehaviour
    {
        [SerializeField]
        private RectTransform mPanel;

        protected System.Action mOnClose;

        public RectTransform PARENT { get; private set; }

        private RectTransform mRectTransformPanel;

        // 0 => 1 => 2 => 3 => .....
        private int State;

        public bool IsAni = true;

        /// <summary>
        /// This holds the panel's scale as it was authored. Show captures it so the bounce is
        /// relative to that scale and ends on it.
        /// </summary>
        private Vector3 SrcScale = Vector3.one;

        /// <summary>
        /// Instantiates the prefab with this name from Resources/Prefabs/Menu. If no prefab has
        /// that name, obj is null and the GetComponent call throws.
        /// </summary>
        public static T Make<T>(string _name)
        {
            GameObject obj = Instantiate(Resources.Load("Prefabs/Menu/" + _name)) as GameObject;
            return obj.GetComponent<T>();
        }

        public virtual void Show(RectTransform _parent)
        {
            Show(_parent, null);
        }

        public virtual void Show(RectTransform _parent, System.Action _onClose)
        {
            gameObject.SetActive(true);

            if (mPanel != null)
            {
                mRectTransformPanel = mPanel;
                SrcScale = mRectTransformPanel.localScale;
            }

            mOnClose = _onClose;

            PARENT = _parent;
            RectTransform rt = GetComponent<RectTransform>();
            rt.SetParent(_parent);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
            // Sizes the popup to the parent's rect, so it covers the same area as the parent.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _parent.rect.width);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _parent.rect.height);
            Singleton<AndroidKeyMgr>.Instance.AddBackKeyEvent(ClickBack);

            // The bounce needs mPanel, because UpdateShow scales mRectTransformPanel and Show
            // assigns that field only when mPanel is set.
            if (IsAni && mPanel != null)
            {
                StartCoroutine(UpdateShow());
            }
        }

        public virtual void Hide()
        {
            Singleton<AndroidKeyMgr>.Instance.RemoveBackKeyEvent(ClickBack);
            // The object is destroyed before the callback runs, so the callback must not use this
            // popup's components.
            DestroyImmediate(this.gameObject);
            if (mOnClose != null)
            {
                mOnClose();
            }
            mOnClose = null;
        }

        public virtual void ClickBack()
        {
            Sound.PlayEff(Sound.eType.FX_CLICK, false);
            Hide();
        }

        private IEnumerator UpdateShow()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            Vector3[] arr_scales = new Vector3[4];
            arr_scales[0] = SrcScale * 0.9f;
            arr_scales[1] = SrcScale * 1.05f;
            arr_scales[2] = SrcScale * 0.95f;
            arr_scales[3] = SrcScale;
            float t = 0f;
            // The three segments last 0.5 / 4 = 0.125 s each, about 0.375 s in total. Unscaled
            // time keeps the bounce running while Time.timeScale is 0. The scale goes 0.9, then
            // 1.05, then 0.95, then 1.0 times SrcScale.
            float max_t = 0.5f / arr_scales.Length;
            while (true)
            {
                yield return wait;
                mRectTransformPanel.localScale = Vector3.Slerp(arr_scales[State], arr_scales[State + 1], t / max_t);
                t += Time.unscaledDeltaTime;
                // When a segment's time runs out, the next segment starts. The loop ends once
                // State reaches 3, the last index.
                if (t > max_t)
                {
                    t = 0f;
                    State++;
                    if (State >= arr_scales.Length - 1)
                    {
                        break;
                    }
                }
            }
            // Snaps the panel to the exact source scale, because the last interpolated frame can
            // stop short of it.
            mRectTransformPanel.localScale = SrcScale;
        }
    }
}
