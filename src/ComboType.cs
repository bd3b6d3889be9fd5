// 콤보 상태
public enum ComboType
{
    /// <summary>
    /// FALSE is 0, TRUE 1 and CONTINUE 2, in declaration order.
    /// </summary>
    FALSE,
    TRUE,
    CONTINUE,
}
