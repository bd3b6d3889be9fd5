/*
 * Process-wide static settings for the bubble game, read and written directly by other code such
 * as ShellBox. Field initializers hold defaults. Once called, Init caches scene objects found by
 * name, loads a box prefab and overwrites most tuning values from the SOLVITIX.Balance table. Any
 * read before Init sees the defaults and null object references. Fields that Init does not assign
 * keep their initializer values unless other code writes them, among them the drop gravity range,
 * swap time, hippocampus values and bClearStage.
 */
using UnityEngine;

//! @class GlobalData
//! @brief some static variables, objects
public class GlobalData
{
    /// <summary>
    /// Pixel size of one bubble cell; fRadius and fWorldRadius are derived from nBubbleWidth.
    /// </summary>
    public static int nBubbleWidth = 64;
    public static int nBubbleHeight = 56;
    public static int nSpaceWidth = 8;
    /// <summary>
    /// Computed once at type initialization (64 / 2f = 32). Later changes to nBubbleWidth do not
    /// update it, and Init never reassigns it.
    /// </summary>
    public static float fRadius = nBubbleWidth / 2f;
    /// <summary>
    /// This default holds only until Init replaces it with the balance value, and Init derives
    /// fCollWorldSizeRadius from the replaced value.
    /// </summary>
    public static float fCollSizeRadius = 16f;  // bubble coll size

    public static float fDropCheckLine = -1.7f;
    /// <summary>
    /// ShellBox.ClickShellBox compares this against 14 to decide which gift indices may be drawn.
    /// </summary>
    public static int nCurrentLevel = 0;

    public static int nMoveSpeed = 15;
    public static float fDropBubbleGravityMin = 8.5f;
    public static float fDropBubbleGravityMax = 11.0f;
    public static float fDropBubbleForce = 4.0f;
    public static float fScrollStartUpSpeed = 800f;
    public static float fScrollSpeed = 500.0f;
    public static float fExtraBubbleSize = 0.75f;
    public static float fSwapTime = 0.25f;
    public static float fLowAngle = 0.3f;

    // skill balance
    public static int nOctopusRange = 4;
    public static int nOctopusCount = 5;
    public static int nStarfishBreedCount = 2;
    public static int nStarfishBreedMaxTurn = 3;

    public static int nSkillGageMax = 20;
    public static int nSkillRangeBomb = 1;
    public static int nSkillRangeMarlin = 5;
    public static int nSkillRangeEel = 11;
    public static int nSkillRangeMarlin2 = 4;

    /// <summary>
    /// Init loads each reflect value here, and each Effect variant below, from the balance entry
    /// with the same suffix; the suffixes serve only as names.
    /// </summary>
    public static int nSkillReflect10010 = 10;
    public static int nSkillReflect11010 = 5;
    public static int nSkillReflect10110 = 5;
    public static int nSkillReflect10011 = 5;
    public static int nSkillReflect11110 = 3;
    public static int nSkillReflect11011 = 3;
    public static int nSkillReflect10111 = 3;
    
    public static int nSkillReflectEffect10010 = 3;
    public static int nSkillReflectEffect11010 = 3;
    public static int nSkillReflectEffect10110 = 3;
    public static int nSkillReflectEffect10011 = 3;
    public static int nSkillReflectEffect11110 = 3;
    public static int nSkillReflectEffect11011 = 3;
    public static int nSkillReflectEffect10111 = 3;
    public static bool bGreenReflectCircle = false;

	/// <summary>
	/// Init replaces all six score values below from the balance table.
	/// </summary>
	public static int nBubblePopScore = 10;
    public static int nBubbleDropScore = 20;
	public static int nBubbleSettlingScore = 50;
    public static int nComboBonusScore = 30;
    public static int nSkillScore = 500;
    public static int nWhaleBonusScore = 1000;

    public static int nSameBubbleCountMax = 2;

    public static int nColorRevisionStage = 100;
    public static int nPointerCount = 100;
    public static float fPointGap = 0.25f;
    public static int nGuideNormalSize = 20;
    public static int nGuildNormalSize2 = 3;
    public static float fGuildMoveOffsetSpeed = 0.01f;

    public static int nBubbleCountDanger = 5;
    /// <summary>
    /// Init does not touch these two timer bounds.
    /// </summary>
    public static float fClearPopTimerMin = 0.70f;
    public static float fClearPopTimerMax = 1.8f;

    public static float fBubbleColorMinusPointX = 15f;
    public static float fBubbleColorMinusPointY = 10f;

    public static float fTouchReception = 0.030f;

    /// <summary>
    /// Init replaces the three jellyfish integers and fJellyfishMoveSpeed, but not the hippocampus
    /// values that follow.
    /// </summary>
    public static int nJellyfishProbability = 5;
    public static int nJellyfishAddBubble = 3;
    public static int nJellyfishMinBubble = 10;

    public static float fJellyfishMoveSpeed = 100.0f;

    public static int nHippocampusProbability = 5;
    public static int nHippocampusGoldMin = 10;
    public static int nHippocampusGoldMax = 25;

    public static float fHippocampusMoveSpeed = 100.0f;
    public static float fHippocampusPopupTurn = 66.0f;

    // shell box
    public static int nShellBoxNum = 200;
    /// <summary>
    /// Init does not set this. While it is true, ShellBox.AddShellBox adds no shells.
    /// </summary>
    public static bool bClearStage = false;

    /// <summary>
    /// Both world radii stay 0 until Init multiplies the map's x scale by the pixel sizes.
    /// </summary>
    public static float fWorldRadius;
    public static float fCollWorldSizeRadius;

    public static GameObject objGameUIMap;
    public static GameObject objGameUIMapFixed;
    public static GameObject objGameUIBubbleBack;
    public static GameObject objGameUIBubble;
    public static GameObject objGameUIBubbleFront;
    public static GameObject objGameUIPopBubble;
    public static GameObject objGameUIDropBubble;
    public static GameObject objGameUISkillBubble;
	public static GameObject objGameUIBubbleEffect1;
	public static GameObject objGameUIBubbleEffect2;
    public static GameObject objGameUIBox;
    public static GameObject objGameUISkillEffect;
    public static GameObject objGameUIScoreEffect;
    public static GameObject objGameUICombo;
    public static GameObject objGameUIBubbleTutorial;
    public static GameObject objGameUICatapult;
    public static GameObject objTutorialBoxUI;
    public static GameObject objPlayerCharactor;
    public static GameObject objJellyfishUI;
    public static GameObject canvasGameUI;
    public static GameObject objBox;
    /// <summary>
    /// Init does not assign this, so it stays null until other code sets it.
    /// </summary>
    public static LevelData dataLevelDatas;



	/// <summary>
	/// Must run after the scene objects exist. GameObject.Find returns only active objects and
	/// gives null for a missing name. A missing -GameUI_Map throws at the end of this method.
	/// </summary>
	public static void Init()
	{
		// Each lookup scans the scene by name. A failed lookup stores null rather than keeping any
		// earlier reference.
		objGameUIMap            = GameObject.Find("-Map");
        objGameUIMapFixed       = GameObject.Find("-Map_Fixed");
        objGameUIBubbleBack     = GameObject.Find("-BubbleBack");
		objGameUIBubble         = GameObject.Find("-Bubble");
        objGameUIBubbleFront    = GameObject.Find("-BubbleFront");
		objGameUIPopBubble      = GameObject.Find("-PopBubble");
        objGameUIDropBubble     = GameObject.Find("-DropBubble");
        objGameUIBox            = GameObject.Find("-Box");
        objGameUISkillBubble    = GameObject.Find("-SkillBubble");
		objGameUIBubbleEffect1  = GameObject.Find("-BubbleEffect1");
		objGameUIBubbleEffect2  = GameObject.Find("-BubbleEffect2");
		objGameUISkillEffect  = GameObject.Find("-SkillEffectUI");
		objGameUICombo  = GameObject.Find("-ComboEffectUI");
        objGameUIScoreEffect    = GameObject.Find("-ScoreEffectUI");
        objGameUIBubbleTutorial = GameObject.Find("-BubbleTutorial");
        objTutorialBoxUI        = GameObject.Find("-TutorialBoxUI");
        objPlayerCharactor      = GameObject.Find("-Character");
        objGameUICatapult       = GameObject.Find("-Catapult");
        objJellyfishUI          = GameObject.Find("-JellyfishUI");
        canvasGameUI            = GameObject.Find("-GameUI_UI");
        // Resources.Load returns null when no asset exists at the path, and the as-cast also gives
        // null if the asset is not a GameObject.
        objBox                  = Resources.Load("Prefabs/Box", typeof(GameObject)) as GameObject;


        // The explicit int cast truncates toward zero, so a balance value of 15.9 becomes 15.
        nMoveSpeed              = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_SHOT_SPD);
        nBubblePopScore         = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_SCORE);
        nBubbleDropScore        = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_DROP_SCORE);
        nBubbleSettlingScore    = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SETTLING_BONUS);
        nComboBonusScore        = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.COMBO_BONUS);
        nSkillScore             = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_BONUS);
        nSkillGageMax           = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_GAUGE_NUM);
        nSameBubbleCountMax     = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.LAUNCHER_SAME_BB);
        nGuideNormalSize        = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.GUIDE_LINE_L);
        nGuildNormalSize2       = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.GUILD_LINE_NEW);

        nOctopusRange           = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SQUID_INK_RANGE);
        nOctopusCount           = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SQUID_INK_NUM);

        nStarfishBreedCount     = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.STARFISH_BREED_NUM);
        nStarfishBreedMaxTurn   = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.STARFISH_BREED_TURN);

        nSkillRangeBomb         = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_RANGE_BOMB);
        nSkillRangeMarlin       = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_RANGE_MARLIN);
        nSkillRangeMarlin2      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_RANGE_MARLIN2);

        // The field is a float, but the int cast drops the fraction first, so 16.5 is stored as
        // 16. This line must stay before the fCollWorldSizeRadius line at the end.
        fCollSizeRadius         = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_COLL_RADIUS);

        nSkillReflect10010      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_10010);
        nSkillReflect11010      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_11010);
        nSkillReflect10110      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_10110);
        nSkillReflect10011      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_10011);
        nSkillReflect11110      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_11110);
        nSkillReflect11011      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_11011);
        nSkillReflect10111      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_10111);

        nSkillReflectEffect10010 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_10010);
        nSkillReflectEffect11010 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_11010);
        nSkillReflectEffect10110 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_10110);
        nSkillReflectEffect10011 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_10011);
        nSkillReflectEffect11110 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_11110);
        nSkillReflectEffect11011 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_11011);
        nSkillReflectEffect10111 = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_REFLECT_E_10111);

        nBubbleCountDanger      = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_COUNT_DANGER);

        // Float fields take the balance value unchanged, with no cast.
        fScrollStartUpSpeed     = SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.START_SCROLL_SPEED);
        nWhaleBonusScore        = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.WHALE_BONUS);

        fBubbleColorMinusPointX  = SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_COLOR_POINT_X);
        fBubbleColorMinusPointY  = SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.BUBBLE_COLOR_POINT_Y);

        // Scaled by 0.001, so a balance value of 30 gives 0.030, the same as the default.
        fTouchReception = SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.TOUCH_RECEPTION) * 0.001f;

        nJellyfishProbability = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.JELLYFISH_PROBABILITY);
        nJellyfishAddBubble = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.JELLYFISH_ADD_BUBBLE);
        nJellyfishMinBubble = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.JELLYFISH_MIN_BUBBLE);

        fJellyfishMoveSpeed     = SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.JELLYFISH_MOVE_SPEED);
        
        nShellBoxNum            = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SHELLBOX_NUM);


        // A fixed value, not read from the balance table, that overrides the 0.01f initializer.
        fGuildMoveOffsetSpeed = 0.010000001f;

        // Converts half the bubble width into world units using the map's x scale. With a scale of
        // 0.01 the result is 0.01 * 32 = 0.32. Only x is read, so a non-uniform scale is not
        // reflected.
        fWorldRadius = GameObject.Find("-GameUI_Map").GetComponent<RectTransform>().localScale.x * (nBubbleWidth / 2.0f);
        // Applies the same conversion to the collision radius just loaded; with scale 0.01 and a
        // radius of 16 it gives 0.16. -GameUI_Map is looked up a second time here.
        fCollWorldSizeRadius = GameObject.Find("-GameUI_Map").GetComponent<RectTransform>().localScale.x * fCollSizeRadius;
    }
}
