/*
 * The game scene, as the editor built it. Two canvases share the camera's scale (0.01 world units a
 * pixel, 720x1280): the map holds the background, the bubble grid, the walls and the catapult; the
 * UI holds the score, the move count, the skill and item buttons and the shell box. The grid's top
 * left corner sits under the top bar; the catapult sits above the bottom bar.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Setup;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary> The grid's top edge and left edge on the map canvas, in pixels. </summary>
        private const float GRID_TOP = 530f;
        private const float GRID_LEFT = -360f;
        /// <summary> Where the walls stop a bubble's centre: a bubble radius inside the 8-pixel margins. </summary>
        private const float WALL_X = 320f;
        private const float CATAPULT_Y = -440f;

        private static void GameScene()
        {
            Camera();
            Add("-Manager", null, typeof(GameManager), typeof(BubbleManager), typeof(SkillManager), typeof(ButtonManager),
                typeof(PlayerManager), typeof(ComboManager), typeof(ScoreManager), typeof(SkillProcess), typeof(SharkBabyMananger),
                typeof(ParticleManager), typeof(TutorialManager), typeof(SADataTable))
                .Len("sprBackgroundImage", (int)BGNum.BGMax).Len("sprComboText", 9).Len("sprNumber", 11)
                .Set("imgScore", GameSetup.Sprites("score_", 10)).Set("ListSA", GameSetup.SpriteAnimations())
                .Empty("objPopupPause");
            GameMap();
            GameUI();
        }

        private static void GameMap()
        {
            GameObject map = Canvas("-GameUI_Map", 0.01f);
            UI("-Background", UI("-Map_Background", map), typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 1280f);

            // The grid scrolls up with -Map; its layers share one origin, the grid's top left corner.
            GameObject grid = UI("-Map", map);
            foreach (string layer in new[] { "-BubbleBack", "-Box", "-Bubble", "-BubbleFront" })
            {
                UI(layer, grid).At(GRID_LEFT, GRID_TOP);
            }
            // The ceiling: a shot that reaches it sticks in the top row; the guide line ends at the top row's centres.
            GameSetup.Wall("Ceiling", grid, "Bouncer", 0f, GRID_TOP + 100f, 800f, 200f);
            GameSetup.Wall("CeilingRay", grid, "RayBouncer", 0f, GRID_TOP - 32f + 100f, 800f, 200f);

            // The side walls: a shot near one (SideBouncer) turns back where its centre meets the ray wall.
            GameObject walls = UI("-Map_Fixed", map);
            GameSetup.Wall("SideBouncerLeft", walls, "SideBouncer", -(WALL_X + 32f) - 100f, 0f, 200f, 4000f);
            GameSetup.Wall("SideBouncerRight", walls, "SideBouncer", WALL_X + 32f + 100f, 0f, 200f, 4000f);
            GameSetup.Wall("SideRayBouncerLeft", walls, "SideRayBouncer", -WALL_X - 100f, 0f, 200f, 4000f);
            GameSetup.Wall("SideRayBouncerRight", walls, "SideRayBouncer", WALL_X + 100f, 0f, 200f, 4000f);
            // The turtle skill's shot bounces under the top bar and above the catapult.
            GameSetup.Wall("TopReflect", walls, "TopReflect", 0f, GRID_TOP + 100f, 800f, 200f);
            GameSetup.Wall("BottomReflect", walls, "BottomReflect", 0f, CATAPULT_Y + 40f - 100f, 800f, 200f);

            foreach (string layer in new[] { "-PopBubble", "-DropBubble", "-SkillBubble", "-BubbleEffect1", "-BubbleEffect2",
                "-Particle_Map", "-SharkUIBack", "-SharkUIFront", "-JellyfishUI", "-TutorialCover", "-BubbleTutorial" })
            {
                UI(layer, map);
            }

            CatapultArea(map);
            GameObject character = UI("-Character", map, typeof(Animator), typeof(CharacterManager)).At(150f, CATAPULT_Y - 10f);
            character.Set("animCharacter", character.GetComponent<Animator>());
            // The shark's parts fade out when the stage-clear popup opens.
            GameObject shark = UI("cha_shark", character);
            UI("body", shark, typeof(Image));
            UI("fin", shark, typeof(Image));
            // A press anywhere on the map aims: nothing on it takes touches.
            map.NoTouch();
        }

        /// <summary> The catapult: the loaded bubble's place, the two extra places, the swap curve's bends, the guide dots and the cannon. </summary>
        private static void CatapultArea(GameObject map)
        {
            GameObject catapult = UI("-Catapult", map, typeof(Catapult), typeof(UIUpdaterCatapult)).At(0f, CATAPULT_Y)
                .Len("sprLinePointer", 6).Len("sprLineSuperPointer", 6)
                .Empty("objCatapultBubble").Empty("objCatapultExtraBubble").Empty("objCatapultExtraBubble2").Empty("LastTargetBubble");
            GameObject cannon = UI("Cannon", catapult, typeof(Image), typeof(Animator));
            GameObject shot = UI("ShootBubbleParent", cannon);
            for (int i = 0; i < 3; ++i) UI("cannon0" + i, cannon, typeof(Image));
            UI("CatapultBubblePosition", catapult);
            UI("ExtraBubblePosition", catapult).At(-110f, -30f);
            UI("ExtraBubblePosition2", catapult).At(-180f, -30f);
            UI("SwapPosition1", catapult).At(-50f, 60f);
            UI("SwapPosition2", catapult).At(-60f, -90f);
            UI("LinePointers", catapult);
            GameObject count = UI("Img_Count", catapult, typeof(Image)).At(0f, -85f);
            catapult.Set("objCatapultImage", cannon).Set("objShootBubbleParent", shot)
                .Set("textShootCount", UI("Text_Count", count, typeof(Text)).GetComponent<Text>());
        }

        private static void GameUI()
        {
            GameObject ui = Canvas("-GameUI_UI", 0.01f);

            GameObject top = UI("-TopUI", ui, typeof(UIUpdaterTop)).At(0f, 590f);
            GameObject rescue = UI("Rescue", top, typeof(Image)).At(-290f, 0f);
            GameObject bar = UI("ScoreBar", top, typeof(Image)).At(-15f, -25f);
            RectTransform[] stars = new RectTransform[3];
            for (int i = 0; i < 3; ++i)
            {
                stars[i] = UI("Star" + i, top).At(135f, -25f).GetComponent<RectTransform>();
                UI("Star", stars[i].gameObject, typeof(Image));
            }
            top.Set("textRescue", UI("Text_Rescue", rescue, typeof(Text)).GetComponent<Text>())
                .Set("textScore", UI("Text_Score", top, typeof(Text)).At(-15f, 15f).GetComponent<Text>())
                .Set("imgScoreBar", bar.GetComponent<Image>()).Set("rectStar", stars);

            // Skills on the left, items on the right; each skill's charged look is an inactive template.
            GameObject bottom = UI("-BottomUI", ui, typeof(UIUpdaterBottom)).At(0f, -600f);
            GameObject[] charged = new GameObject[4];
            for (int i = 0; i < 4; ++i)
            {
                GameObject skill = UI("-Skill0" + i, bottom).At(-300f + i * 75f, 0f);
                UI("-SkillGage", UI("-Button", skill, typeof(Image), typeof(Button)), typeof(Image));
                charged[i] = UI("SkillCharged0" + i, bottom, typeof(Image), typeof(Animator)).Off();
            }
            for (int i = 0; i < 3; ++i)
            {
                GameObject item = UI("-Item0" + i, bottom, typeof(Image), typeof(Button)).At(130f + i * 80f, 0f);
                UI("Text", UI("CountBoard", item, typeof(Image)), typeof(Text));
            }
            bottom.Set("objSkill", charged).Set("txtStage", UI("Text_Stage", bottom, typeof(Text)).At(0f, -20f).GetComponent<Text>());

            GameObject shell = UI("ShellBox", ui, typeof(ShellBox)).At(290f, CATAPULT_Y);
            GameObject back = UI("BG", shell, typeof(Image), typeof(Animator));
            GameObject effects = UI("Effects", shell);
            shell.Set("imgShellBoxBG", back.GetComponent<Image>()).Set("animatorShellBoxBG", back.GetComponent<Animator>())
                .Set("imgShellBoxCover", UI("Cover", shell, typeof(Image)).GetComponent<Image>())
                .Set("objShellBoxEffectParent", effects.transform)
                .Set("objShellBoxEffect", UI("ShellBoxEffect", shell, typeof(Animator)).Off())
                .Set("objTouchButtonPrefab", Resources.Load<GameObject>(Prefabs.ShellBoxTouch));

            foreach (string layer in new[] { "-ComboEffectUI", "-ScoreEffectUI", "-SkillEffectUI", "-TutorialBoxUI", "-Particle_UI" })
            {
                UI(layer, ui);
            }
        }
    }
}
