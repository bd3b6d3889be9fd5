// BG 번호
public enum BGNum
{
    BG00,
    BG01,
    BG02,
    BG03,
    BG04,
    BG05,
    BG06,
    BG07,
    BG08,
    BG09,

    /// <summary>
    /// BGMax equals 10, the count of backgrounds BG00 to BG09.
    /// </summary>
    BGMax
}
