// 버블 터짐 타입
public enum BubblePopType
{
    /// <summary>
    /// Values follow declaration order, from Pop at 0 to ClearShootSkill at 5.
    /// </summary>
    Pop,
    Drop,
    ClearShoot,
    Skill,
    ObjectPop,
    ClearShootSkill,
}
