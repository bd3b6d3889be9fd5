/*
 * The scenes of the game, as the editor built them: each registered by name with the objects its
 * scripts find, get and read.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            PlayerLoop.RegisterScene("TermsUse", TermsUseScene);
            PlayerLoop.RegisterScene("Title", TitleScene);
            PlayerLoop.RegisterScene("Loading", LoadingScene);
            PlayerLoop.RegisterScene("Menu", MenuScene);
            PlayerLoop.RegisterScene("Game", GameScene);
        }

        /// <summary> A 720x1280 canvas; the game's, drawn by the camera, are 0.01 world units a pixel. </summary>
        internal static GameObject Canvas(string name = "Canvas", float scale = 1f)
        {
            GameObject canvas = UI(name, null);
            RectTransform rt = canvas.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(720f, 1280f);
            rt.localScale = new Vector3(scale, scale, 1f);
            return canvas;
        }

        internal static void Camera()
        {
            Add("MainCamera", null, typeof(UnityEngine.Camera)).Tag("MainCamera");
        }

        private static void TermsUseScene()
        {
            Camera();
            UI("TermsUse", Canvas(), typeof(TermsUse)).Len("mScrollRects", 2).Len("mTexts", 4).Len("mCheckers", 2);
        }

        private static void TitleScene()
        {
            Camera();
            UI("Title", Canvas(), typeof(Title));
            Add("AdsMgr", null, typeof(AdsMgr));
        }

        private static void LoadingScene()
        {
            Camera();
            UI("Loading", Canvas(), typeof(Loading));
        }
    }
}
