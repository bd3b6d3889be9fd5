/*
 * The menu scene and the popups of Prefabs/Menu (the menu's and the game's), as the editor built them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the menu canvas, a full 720x1280 rect, with the two top buttons, a scrolling
        /// stage list and a gold display. It then writes the Menu component's fields by name.
        /// </summary>
        private static void MenuScene()
        {
            Camera();
            GameObject menu = UI("Menu", Canvas(), typeof(Menu));
            menu.GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 1280f);

            UI("ButtonLeaderboard", menu, typeof(Image), typeof(Button)).At(-280f, 580f);
            UI("ButtonAchievement", menu, typeof(Image), typeof(Button)).At(-180f, 580f);
            GameObject list = UI("StageList", menu, typeof(ScrollRect)).At(0f, -100f);
            GameObject content = UI("Content", list).At(0f, 400f);
            // Points the ScrollRect at Content, the rect it moves, which starts 400 pixels up.
            list.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();

            // mPrefab is a StageItem built inside Content, and mGoldDisplayer is the gold display
            // placed at top right (200, 580).
            menu.Set("mScrollRect", list.GetComponent<ScrollRect>())
                .Set("mPrefab", Prefabs.StageItem(content).GetComponent<RectTransform>())
                .Set("mGoldDisplayer", Prefabs.Gold(menu).At(200f, 580f).GetComponent<GoldDisplayer>());
        }
    }

    public static partial class Prefabs
    {
        /// <summary>
        /// Registers factories only. Each popup is built, BG first and then its own parts, only
        /// when its Prefabs/Menu/ path is loaded.
        /// </summary>
        private static void MenuPrefabs()
        {
            Popup<PopupOption>("PopupOption", p =>
            {
                // Labels with text IDs 12 and 29 show fixed texts. The Time label uses ID 0 and is
                // the text mTextLastSaveTime refers to.
                Label(p, "Title", 12);
                GameObject save = UI("LastSave", p);
                Label(save, "Label", 29);
                p.Set("mTextLastSaveTime", Label(save, "Time", 0).GetComponent<UITextFont>());
            });
            Popup<PopupLanguage>("PopupLanguage", p =>
                p.Set("mPrefab", UI("LanguageItem", UI("List", p), typeof(LanguageItem)).GetComponent<RectTransform>()));
            Popup<PopupHelp>("PopupHelp", p =>
            {
                p.Len("mIcons", 29);
                ScrollRect scroll = UI("Scroll", p, typeof(ScrollRect)).GetComponent<ScrollRect>();
                scroll.content = UI("Content", scroll.gameObject).GetComponent<RectTransform>();
                p.Set("mScrollRect", scroll).Set("mPrefab", UI("HelpItem", scroll.content.gameObject, typeof(HelpItem)).GetComponent<RectTransform>());
            });
            Popup<PopupCSCenter>("PopupCSCenter", p => p.Len("mIconItems", 3).Len("mInfos", 3));
            // A null build leaves the popup with only its component and the BG.
            Popup<PopupYesNo>("PopupYesNo", null);
            Popup<PopupIndicator>("PopupIndicator", null);
            Popup<PopupDailyBonus>("PopupDailyBonus", p => p.Len("mIcons", 4));
            Popup<PopupExit>("PopupExit", null);
            Popup<PopupGoldShop>("PopupGoldShop", p =>
            {
                // The tag sprites are kept in the order free, hot, best.
                p.Set("mGoldDisplayer", Gold(p).GetComponent<GoldDisplayer>())
                    .Set("mImgTags", new[] { Resources.Load<Sprite>("tag_free"), Resources.Load<Sprite>("tag_hot"), Resources.Load<Sprite>("tag_best") })
                    .Set("mPrefab", UI("GoldShopItem", UI("List", p), typeof(GoldShopItem)).GetComponent<RectTransform>());
            });
            Popup<PopupItemShop>("PopupItemShop", p => p.Len("mSprites", 3));
            Popup<PopupPause>("PopupPause", null);
            Popup<PopupReview>("PopupReview", null);
            Popup<PopupComingSoon>("PopupComingSoon", null);
            Popup<PopupContinue>("PopupContinue", p => p.Set("mGoldDisplayer", Gold(p).GetComponent<GoldDisplayer>()));
            Popup<PopupSkillCharge>("PopupSkillCharge", p => p.Len("mSprites", 4).Set("mGoldDisplayer", Gold(p).GetComponent<GoldDisplayer>()));
            Popup<PopupStageClear>("PopupStageClear", p =>
            {
                p.Len("mFailStars", 3).Len("mSuccessStars", 3);
                UI("gamma", p);
                GameObject panel = UI("Panel", p);
                // Two objects are both named "Panel". mPanel is the outer one, and the particle
                // ranges sit in the inner one.
                GameObject inner = UI("Panel", panel);
                UI("ParticleRange1", inner);
                UI("ParticleRange2", inner);
                p.Set("mPanel", panel.GetComponent<RectTransform>());
            });
            Popup<PopupGameOver>("PopupGameOver", p =>
            {
                p.Len("mFailStars", 3).Len("mSuccessStars", 3);
                UI("gamma", p);
                // The boss is built with no parent, unlike the popup's other parts, and only the
                // field refers to it.
                p.Set("mChaBoss", UI("cha_boss", null, typeof(Animator)));
            });

            // Registered directly rather than through Popup, so the toast has no full-screen BG.
            Resources.RegisterPrefab("Prefabs/Menu/ToastMsg", () =>
            {
                GameObject toast = UI("ToastMsg", null, typeof(ToastMsg));
                return toast.Set("mUITextFont", Label(toast, "Text", 0).GetComponent<UITextFont>());
            });
        }

        /// <summary>
        /// Each load builds a new object: the root with T, then BG, then build's parts. Because BG
        /// is made before build runs, build may add more under the popup but cannot skip it.
        /// </summary>
        private static void Popup<T>(string name, System.Action<GameObject> build) where T : Popup
        {
            Resources.RegisterPrefab("Prefabs/Menu/" + name, () =>
            {
                GameObject popup = UI(name, null, typeof(T));
                // A full-screen background takes the touches under the popup.
                UI("BG", popup, typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 1280f);
                if (build != null) build(popup);
                return popup;
            });
        }

        /// <summary> A text the game fills, or with a text ID a label in the player's language. </summary>
        private static GameObject Label(GameObject parent, string name, int textId)
        {
            // Writes the text ID into m_LocalizingTextID. Callers pass 0 for texts the game fills
            // itself.
            return UI(name, parent, typeof(Text), typeof(UITextFont)).Set("m_LocalizingTextID", textId);
        }

        /// <summary>
        /// Used by the menu, the gold shop, the continue popup and the skill-charge popup. mText is
        /// the Text child, and the caller places the object.
        /// </summary>
        internal static GameObject Gold(GameObject parent)
        {
            GameObject gold = UI("Gold", parent, typeof(GoldDisplayer));
            return gold.Set("mText", UI("Text", gold, typeof(Text)).GetComponent<Text>());
        }

        /// <summary> One stage of the menu's list: locked and open buttons, its number and stars. </summary>
        internal static GameObject StageItem(GameObject parent)
        {
            // mSpriteStars holds star_off at index 0 and star_on at index 1. mButtons keeps the
            // order Locked, then Open. Num's mPrefab is one Digit image.
            GameObject item = UI("StageItem", parent, typeof(StageItem)).Len("mImgStars", 3)
                .Set("mSpriteStars", new[] { Resources.Load<Sprite>("star_off"), Resources.Load<Sprite>("star_on") });
            GameObject num = UI("Num", item, typeof(UIImgNum)).Len("mSpriteNums", 10);
            num.Set("mPrefab", UI("Digit", num, typeof(Image)).GetComponent<RectTransform>());
            return item.Set("mButtons", new[] { UI("Locked", item), UI("Open", item) })
                .Set("mStageNum", num.GetComponent<UIImgNum>());
        }
    }
}
