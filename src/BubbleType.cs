// 버블 타입
public enum BubbleType
{
    NONE = -1,

    // 색버블
    Red = BubbleColor.ColorRed,
    /// <summary>
    /// The plain types reuse BubbleColor values, so Red to Purple are 0 to 4 in both enums and a
    /// cast between them keeps the colour.
    /// </summary>
    Yellow = BubbleColor.ColorYellow,
    Green = BubbleColor.ColorGreen,
    Blue = BubbleColor.ColorBlue,
    Purple = BubbleColor.ColorPurple,
    ColorMax = BubbleColor.ColorMax,

    // 구출버블
    RescueRed = 11,
    /// <summary>
    /// Rescue values are the plain value plus 11, so Yellow 1 gives RescueYellow 12.
    /// </summary>
    RescueYellow = 12,
    RescueGreen = 13,
    RescueBlue = 14,
    RescuePurple = 15,
    RescueMax = 16,

    // 그레이 버블
    Gray = 21,

    // 돌 버블
    Stone = 25,

    // 색변환 버블
    Change = 30,

    // 블랙홀 버블
    Blackhole3 = 31,
    Blackhole2 = 32,
    Blackhole1 = 33,

    // 별버블
    Star = 34,
    
    // 성게 버블
    Urchin = 35,

    // 스킬 버블
    SkillRed = 36,
    SkillYellow = 37,
    SkillBlue = 38,

    // 앵커
    Anchor = 39,
    /// <summary>
    /// Anchor colours continue from Anchor 39, so AnchorRed is 40 and AnchorMax 45.
    /// </summary>
    AnchorRed,
    AnchorYellow,
    AnchorGreen,
    AnchorBlue,
    AnchorPurple,
    AnchorMax,

    // 먹물
    InkRed = 50,
    /// <summary>
    /// Each coloured family from Ink to Minus starts on a multiple of ten and adds the plain value,
    /// so OctopusGreen is 60 + 2 = 62; Max ends at 96.
    /// </summary>
    InkYellow,
    InkGreen,
    InkBlue,
    InkPurple,
    InkMax,

    // 문어
    OctopusRed = 60,
    OctopusYellow,
    OctopusGreen,
    OctopusBlue,
    OctopusPurple,
    OctopusMax,

    // 불가사리
    StarfishRed = 70,
    StarfishYellow,
    StarfishGreen,
    StarfishBlue,
    StarfishPurple,
    StarfishMax,

    // 플러스
    PlusRed = 80,
    PlusYellow,
    PlusGreen,
    PlusBlue,
    PlusPurple,
    PlusMax,

    // 마이너스
    MinusRed = 90,
    MinusYellow,
    MinusGreen,
    MinusBlue,
    MinusPurple,
    MinusMax,

    Max,
}
