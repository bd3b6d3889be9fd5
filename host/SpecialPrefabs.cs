/*
 * The prefabs of the special bubbles, the skills, the boosts and the tutorial, as the editor built them.
 * Only the parts the game finds by name are listed; the rest of each effect is art.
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
            // The whale shark swims across the map; the bubbles it swallows fly to its mouth.
            Resources.RegisterPrefab("Prefabs/character/skill_whale_move", () =>
            {
                GameObject whale = UI("skill_whale_move", null, typeof(Animator));
                UI("skill_whale_popposition", whale);
                return whale;
            });
            Effect("ef_whale_score", e =>
            {
                GameObject texts = UI("Text_WhaleScore", e);
                UI("Text_Score1", texts, typeof(Text));
                UI("Text_Score3", texts, typeof(Text));
            }, typeof(Animator));
            // The turtle's light follows the shot while it bounces.
            Resources.RegisterPrefab("particle/ef_skill_green_light", () => Add("ef_skill_green_light", null, typeof(ParticleSystem), typeof(GreenSkillParticle)));
            // The octopus that shows when a popped octopus sprays its ink.
            Resources.RegisterPrefab("Prefabs/character/cha_octo2", () =>
            {
                GameObject octopus = UI("cha_octo2", null);
                UI("cha_octo", octopus, typeof(Image), typeof(Animator));
                return octopus;
            });
        }
    }
}
