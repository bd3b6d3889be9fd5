using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("LevelData")]
public class LevelData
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

    [XmlArray("BubbleColors"), XmlArrayItem("Row")]
    public Row[] Rows;

    public static int GetCount()
    {
        return GlobalData.dataLevelDatas.nMoveCount;
    }

    public static int GetStarScore(int _nStar)
    {
        switch (_nStar)
        {
            case 0:
                return GlobalData.dataLevelDatas.nStarScore1;
            case 1:
                return GlobalData.dataLevelDatas.nStarScore2;
            case 2:
                return GlobalData.dataLevelDatas.nStarScore3;
        }

        return 0;
    }

    public static bool GetSkill(int _nSkill)
    {
        switch (_nSkill)
        {
            case 0:
                return GlobalData.dataLevelDatas.nSkill0 == 10000 ? true : false;
            case 1:
                return GlobalData.dataLevelDatas.nSkill1 == 10000 ? true : false;
            case 2:
                return GlobalData.dataLevelDatas.nSkill2 == 10000 ? true : false;
            case 3:
                return GlobalData.dataLevelDatas.nSkill3 == 10000 ? true : false;
        }

        return false;
    }
}

[XmlRoot("Row")]
public class Row
{
    [XmlElement("Col")]
    public int[] Cols;
}
