/*
 * The prefabs of the special bubbles, the skills, the boosts and the tutorial, as the editor built them.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;
using static Host.Setup;

namespace Host
{
    public static partial class Prefabs
    {
        private static void SpecialPrefabs()
        {
        }
    }
}
