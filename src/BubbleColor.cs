// 버블 색상
public enum BubbleColor
{
    NONE = -1,

    // 일반 색상
    ColorRed = 0,
    ColorYellow,
    ColorGreen,
    ColorBlue,
    ColorPurple,
    /// <summary>
    /// ColorMax equals 5, the number of plain colours.
    /// </summary>
    ColorMax,

    // 깨지는 색상
    ColorBreakable = 19,
    /// <summary>
    /// Breakable colours are ColorBreakable plus one plus the plain value, so Yellow 1 gives 21;
    /// ColorBreakableMax is 25.
    /// </summary>
    ColorBreakableRed,
    ColorBreakableYellow,
    ColorBreakableGreen,
    ColorBreakableBlue,
    ColorBreakablePurple,
    ColorBreakableMax,

    // 깨지지 않는 색상
    ColorUnbreakable = 29,
    /// <summary>
    /// Unbreakable colours follow the same pattern, from 30 to 35.
    /// </summary>
    ColorUnbreakableRed,
    ColorUnbreakableYellow,
    ColorUnbreakableGreen,
    ColorUnbreakableBlue,
    ColorUnbreakablePurple,
    ColorUnbreakableMax,

    // 랜덤 색상
    ColorRandom = 50,
    ColorAllRandom,
}
