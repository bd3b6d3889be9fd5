/*
 * The game scene and the prefabs its scripts load, as the editor built them.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Scenes
    {
        private static void GameScene()
        {
            Camera();
        }
    }

    public static partial class Prefabs
    {
        private static void GamePrefabs()
        {
        }
    }
}
