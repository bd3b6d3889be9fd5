/*
 * Maps a LevelData XML document onto public int fields and a grid of bubble colors stored as rows
 * of column ints.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("LevelData")]
public partial class LevelData
{
    [XmlElement("MoveCount")]
    public int nMoveCount;

    [XmlElement("StarScore1")]
    public int nStarScore1;

    [XmlElement("StarScore2")]
    public int nStarScore2;

    [XmlElement("StarScore3")]
    public int nStarScore3;

    [XmlElement("Skill0")]
    public int nSkill0;

    [XmlElement("Skill1")]
    public int nSkill1;

    [XmlElement("Skill2")]
    public int nSkill2;

    [XmlElement("Skill3")]
    public int nSkill3;

    /// <summary>
    /// Each Row element inside BubbleColors becomes one entry of Rows.
    /// </summary>
    [XmlArray("BubbleColors"), XmlArrayItem("Row")]
    public Row[] Rows;

    public static int GetCount()
    {
        // Reads the shared GlobalData.dataLevelDatas instance rather than any particular instance.
        return GlobalData.dataLevelDatas.nMoveCount;
    }
}

[XmlRoot("Row")]
public class Row
{
    /// <summary>
    /// Repeated Col elements fill Cols in document order.
    /// </summary>
    [XmlElement("Col")]
    public int[] Cols;
}
