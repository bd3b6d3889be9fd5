/*
 * The menu scene and the popups it opens, as the editor built them.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Scenes
    {
        private static void MenuScene()
        {
            Camera();
            UI("Menu", Canvas(), typeof(Menu));
        }
    }

    public static partial class Prefabs
    {
        private static void MenuPrefabs()
        {
        }
    }
}
