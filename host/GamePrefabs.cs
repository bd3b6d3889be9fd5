/*
 * The prefabs the game scene loads: one bubble per level code (Prefabs/Bubble/BubbleNNN) with the
 * bubble class that code implies, the clear-shoot bubbles, the grid cell (Box), the guide dot
 * (LinePointer), the skill marks shown on a loaded bubble, the effects whose parts the game finds
 * by name, the baby shark, the jellyfish, the shell box's touch button and the tutorial's text box
 * and touch mark. A bubble's sprite is blank and named after what it shows (bubble_red,
 * bubble_rescue_blue, bubble_stone...).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Host.Setup;

namespace Host
{
    public static partial class Prefabs
    {
        private static readonly string[] sColors = { "red", "yellow", "green", "blue", "purple" };

        /// <summary> The button the player taps to open the shell box's gift; the shell box makes one when it opens. </summary>
        internal const string ShellBoxTouch = "Prefabs/Ingame/clam_touch";

        private static void GamePrefabs()
        {
            for (int c = 0; c < 5; ++c)
            {
                BubbleColor color = (BubbleColor)c;
                Bubble<BubbleBase>(c, color, sColors[c]);
                Bubble<BubbleRescue>(11 + c, color, "rescue " + sColors[c], b => b.Set("imgRecuse", UI("Rescue", b, typeof(Image)).GetComponent<Image>()));
                Bubble<BubbleAnchor>(40 + c, BubbleColor.ColorUnbreakable, "anchor " + sColors[c]);
                Bubble<BubbleInk>(50 + c, color, "ink");
                Bubble<BubbleOctopus>(60 + c, color, "octopus " + sColors[c]);
                Bubble<BubbleStarfish>(70 + c, color, "starfish " + sColors[c], b => UI("Starfish", b, typeof(Image), typeof(Starfish)).Tag("BubbleStar"));
                Bubble<BubblePlus>(80 + c, color, "plus " + sColors[c]);
                Bubble<BubbleMinus>(90 + c, color, "minus " + sColors[c]);
            }
            // Skills break what has a plain or a breakable colour, never what has an unbreakable one.
            Bubble<BubbleGray>(21, BubbleColor.ColorBreakable, "gray");
            Bubble<BubbleStone>(25, BubbleColor.ColorUnbreakable, "stone");
            Bubble<BubbleChange>(30, BubbleColor.ColorBreakable, "change");
            Bubble<BubbleBlackhole>(31, BubbleColor.ColorUnbreakable, "blackhole", b => { UI("Blackhole01", b, typeof(Image)); UI("Blackhole02", b, typeof(Image)); });
            Bubble<BubbleBlackhole>(32, BubbleColor.ColorUnbreakable, "blackhole", b => UI("Blackhole01", b, typeof(Image)));
            Bubble<BubbleBlackhole>(33, BubbleColor.ColorUnbreakable, "blackhole");
            Bubble<BubbleStar>(34, BubbleColor.ColorBreakable, "star");
            Bubble<BubbleUrchin>(35, BubbleColor.ColorBreakable, "urchin");
            for (int s = 0; s < 3; ++s)
            {
                BubbleSkill.SkillBubbleActionType action = (BubbleSkill.SkillBubbleActionType)s;
                Bubble<BubbleSkill>(36 + s, BubbleColor.ColorBreakable, "skill " + action.ToString().ToLowerInvariant(), b => b.Set("ActionType", action));
            }
            Bubble<BubbleAnchor>(39, BubbleColor.ColorUnbreakable, "anchor");

            for (int c = 0; c < 4; ++c)
            {
                BubbleColor color = (BubbleColor)c;
                Resources.RegisterPrefab("Prefabs/Bubble/BubbleClearShootBubble" + c.ToString("000"), () => MakeBubble<BubbleClearShootSkill>("BubbleClearShootBubble", BubbleType.NONE, color, "clear " + sColors[(int)color]));
            }
            Resources.RegisterPrefab("Prefabs/Bubble/ShellBoxClearShoot", () => MakeBubble<BubbleClearShootShellBox>("ShellBoxClearShoot", BubbleType.NONE, BubbleColor.ColorYellow, "shell box"));

            Resources.RegisterPrefab("Prefabs/Box", () =>
            {
                GameObject box = UI("Box", null, typeof(CircleCollider2D), typeof(Box));
                GameSetup.Circle(box);
                return box;
            });
            Resources.RegisterPrefab("Prefabs/LinePointer", () => UI("LinePointer", null, typeof(Image), typeof(LinePointer)));
            for (int code = 1; code < 16; ++code)
            {
                string name = "SkillBubble1" + Convert.ToString(code, 2).PadLeft(4, '0');
                Resources.RegisterPrefab("Prefabs/SkillBubble/" + name, () => UI(name, null, typeof(Image)));
            }
            // The effects whose parts the game finds by name: the score and combo numbers, the move
            // count's plus and minus, hurry-up, the bought item's mark and the shell box's gift.
            Effect("ef_combo_string_new2", e => Parts(UI("ef_combo_string_new", e, typeof(Animator)), "ef_combo_string02", "ef_combo_string01"));
            Effect("ef_combo_string2", e => Parts(UI("ef_combo_string", e, typeof(Animator)), "ef_combo_string02", "ef_combo_string01", "ef_combo_string00"));
            Effect("ef_combo_text", e => Parts(e, "combo_text"), typeof(Animator));
            Effect("ef_combo_bigtext", e => Parts(e, "string_big00", "string_big01", "string_big02"), typeof(Animator));
            Effect("ef_plusminus2", e => Parts(UI("ef_plusminus", e, typeof(Animator)), "base", "number00", "number01", "number02"));
            Effect("ef_hurryup", e => UI("ef_hurry", e, typeof(Animator)));
            Effect("ef_plus_item", e => UI("ef_combo_text", e, typeof(Animator)));
            Effect("clam_result", e => UI("clam_result02", UI("clam_open", e), typeof(Image)), typeof(Animator));
            Effect("ef_shellbox_bonus", e => UI("Text_Score3", UI("Text_WhaleScore", e), typeof(Text)), typeof(Animator));

            // A rescued baby shark swims about the map; a jellyfish drifts across and gives moves when a shot touches it.
            Resources.RegisterPrefab("Prefabs/character/cha_baby", () => UI("cha_baby", null, typeof(Image), typeof(Animator), typeof(SharkBaby)).NoTouch());
            Resources.RegisterPrefab("Prefabs/character/jellyfish", () =>
            {
                GameObject jelly = UI("jellyfish", null, typeof(CircleCollider2D), typeof(Jellyfish)).Tag("JellyFish");
                CircleCollider2D circle = jelly.GetComponent<CircleCollider2D>();
                circle.radius = 50f;
                circle.isTrigger = true;
                return jelly;
            });

            Resources.RegisterPrefab(ShellBoxTouch, () => UI("TouchButton", null, typeof(Image), typeof(Button)));
            Resources.RegisterPrefab("Prefabs/Ingame/tutorial_touch", () => UI("tutorial_touch", null, typeof(Image), typeof(TutorialArrow)).NoTouch());
            Resources.RegisterPrefab("Prefabs/Ingame/object_tutorial", () =>
            {
                GameObject box = UI("object_tutorial", null, typeof(Image));
                UI("text", box, typeof(Text));
                UI("tutorial_arrow", box, typeof(Image));
                return box.NoTouch();
            });
        }

        private static void Effect(string name, Action<GameObject> parts, params Type[] components)
        {
            Resources.RegisterPrefab("Prefabs/Ingame/" + name, () =>
            {
                GameObject effect = UI(name, null, components);
                parts(effect);
                return effect.NoTouch();
            });
        }

        /// <summary> Image children of the effect, one a name. </summary>
        private static void Parts(GameObject parent, params string[] names)
        {
            foreach (string name in names) UI(name, parent, typeof(Image));
        }

        private static void Bubble<T>(int code, BubbleColor color, string art, Action<GameObject> parts = null) where T : Bubble
        {
            Resources.RegisterPrefab("Prefabs/Bubble/Bubble" + code.ToString("000"), () =>
            {
                GameObject bubble = MakeBubble<T>("Bubble", (BubbleType)code, color, art);
                if (parts != null) parts(bubble);
                return bubble.NoTouch();
            });
        }

        private static GameObject MakeBubble<T>(string name, BubbleType type, BubbleColor color, string art) where T : Bubble
        {
            GameObject go = UI(name + (type == BubbleType.NONE ? string.Empty : ((int)type).ToString("000")), null, typeof(Image), typeof(CircleCollider2D), typeof(T));
            GameSetup.Circle(go);
            Bubble bubble = go.GetComponent<Bubble>();
            bubble.eBubbleType = type;
            bubble.eColor = color;
            go.GetComponent<Image>().sprite = Resources.Load<Sprite>("bubble_" + art.Replace(' ', '_'));
            return go;
        }
    }

    /// <summary> What the editor sets on the game scene's objects beyond their names and places. </summary>
    internal static class GameSetup
    {
        /// <summary> A tagged box collider centred at x,y, w by h pixels. </summary>
        public static GameObject Wall(string name, GameObject parent, string tag, float x, float y, float w, float h)
        {
            GameObject wall = Add(name, parent, typeof(BoxCollider2D)).At(x, y).Tag(tag);
            wall.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
            return wall;
        }

        /// <summary> A 64-pixel bubble or cell: its rectangle and a trigger circle as wide. </summary>
        public static void Circle(GameObject go)
        {
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(GlobalData.nBubbleWidth, GlobalData.nBubbleWidth);
            CircleCollider2D circle = go.GetComponent<CircleCollider2D>();
            circle.radius = GlobalData.nBubbleWidth / 2f;
            circle.isTrigger = true;
        }

        public static Sprite[] Sprites(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; ++i) sprites[i] = Resources.Load<Sprite>(name + i);
            return sprites;
        }

        /// <summary> The frame animations of the bubbles: popping, the rescued one waving, a starfish breeding, an urchin hit. </summary>
        public static List<SpriteChunk> SpriteAnimations()
        {
            return new List<SpriteChunk>
            {
                Chunk(SABubble.BubblePop, "bubble_pop_", 5, 0.04f),
                Chunk(SABubble.BubbleRecuse, "bubble_rescue_", 8, 0.08f),
                Chunk(SABubble.BreedStar, "starfish_breed_", 6, 0.1f),
                Chunk(SABubble.UrchinCollision, "urchin_hit_", 4, 0.05f),
            };
        }

        private static SpriteChunk Chunk(SABubble name, string sprite, int frames, float delay)
        {
            SpriteChunk chunk = new SpriteChunk();
            Field(chunk, "animationName", name);
            Field(chunk, "delayTime", delay);
            Field(chunk, "animationList", new List<Sprite>(Sprites(sprite, frames)));
            return chunk;
        }

        private static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
