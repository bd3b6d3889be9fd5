/*
 * The prefabs that Resources.Load finds, as the editor built them. Art-only prefabs (effects,
 * particles) are not listed: Resources gives a blank placeholder for them.
 */
using UnityEngine;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Prefabs
    {
        public static void Register()
        {
            MenuPrefabs();
            GamePrefabs();
            SpecialPrefabs();
        }
    }
}
