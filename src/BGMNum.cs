// BGM 번호
public enum BGMNum
{
    BGM01,
    BGM02,

    /// <summary>
    /// BGMMax equals 2, the count of the tracks above it.
    /// </summary>
    BGMMax
}
