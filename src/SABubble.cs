// 버블에 의한 SA 발생
public enum SABubble
{
    /// <summary>
    /// Values are set explicitly with gaps rather than by declaration order.
    /// </summary>
    BubblePop = 10,
    BubbleRecuse = 20,
    BreedStar = 50,
    UrchinCollision = 55,
}
