// Star 번호
public enum StarNum
{
    Star1,
    Star2,
    Star3,

    /// <summary>
    /// Max equals 3, the count of Star1 to Star3.
    /// </summary>
    Max
}
