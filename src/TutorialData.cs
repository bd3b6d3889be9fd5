/*
 * Runs one in-game tutorial whose steps are loaded from XML. SetTutorialData deserializes a
 * TutorialDatas resource and resets the talk index. TutorialInit then dims the screen, shows the
 * talk box, lifts the focused bubbles into a tutorial layer and places touch arrows. Each
 * TutorialNext advances the index and swaps the arrows; after the last talk it calls TutorialExit,
 * which returns the bubbles to their usual layers. While a tutorial runs, the IsTutorial* queries
 * and IsTutorialComplet check what the talk at EventText allows or requires. Init must run before
 * TutorialInit so that the cover parent and the arrow prefab exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using System.Xml.Serialization;
public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// Set only by InitInstance; Instance returns null until some component calls it.
    /// </summary>
    private static TutorialManager s_Instance = null;


    GameObject objTutorialCover;
    GameObject objCover;
    GameObject objTutorial;
    GameObject objTouch;
    TutorialDatas dataTutorial;

    /// <summary>
    /// Index of the talk being shown. It is compared with EventText to gate actions and with each
    /// arrow's ArrowTurn to place arrows.
    /// </summary>
    int nTextNum;

    /// <summary>
    /// Set only by SetSwapTutorial; IsTutorialComplet reads it to satisfy a step that requires a
    /// swap.
    /// </summary>
    bool bSwapTutorial;

    /// <summary>
    /// True from SetTutorialData until TutorialExit.
    /// </summary>
    bool bIsTutorial;
    bool bEndTutorial;

    public static TutorialManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        // Uses Unity's object truthiness, so a destroyed instance also reports false.
        return s_Instance ? true : false;
    }

    /// <summary>
    /// The first caller becomes the shared instance; any later component destroys its own
    /// GameObject.
    /// </summary>
    public void InitInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else

        {
            GameObject.Destroy(gameObject);
        }

    }

    /// <summary>
    /// Finds the cover parent by name and loads the touch-arrow prefab that SetArrow instantiates.
    /// </summary>
    public void Init()
    {
        objTutorialCover = GameObject.Find("-TutorialCover");
        objTouch = Resources.Load("Prefabs/Ingame/tutorial_touch", typeof(GameObject)) as GameObject;
    }

    public int GetTutorialXMLID(int _nStage, int _nMove)
    {
        return SOLVITIX.Tutorial.GetTutorialXMLID(_nStage, _nMove);
    }

    /// <summary>
    /// Loads the text asset at Parameters/Tutorial/&lt;id&gt;; for example, id 12 reads
    /// Parameters/Tutorial/12. The text is converted to ASCII bytes and deserialized as
    /// TutorialDatas. The tutorial is then flagged active and restarted at talk 0.
    /// </summary>
    public void SetTutorialData(int _nXMLID)
    {
        TextAsset asset =
            Resources.Load("Parameters/Tutorial/" + _nXMLID) as TextAsset;

        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TutorialDatas));
        byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(asset.text);
        MemoryStream stream = new MemoryStream(byteArray);
        System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);

        dataTutorial = serializer.Deserialize(reader) as TutorialDatas;
        bIsTutorial = true;
        nTextNum = 0;
    }

    public bool IsTutorial()
    {
        return bIsTutorial;
    }

    /// <summary>
    /// True only when the data enables Swap and the current talk is the event talk.
    /// </summary>
    public bool IsTutorialSwap()
    {
        if (dataTutorial.Swap)
        {
            if (dataTutorial.EventText == nTextNum)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Red, Yellow, Green and Blue map to Skill0 to Skill3. Any other colour, or any talk other
    /// than EventText, gives false.
    /// </summary>
    public bool IsTutorialSkill(SkillManager.SkillColor _SkillColor)
    {
        if (dataTutorial.EventText == nTextNum)
        {
            switch (_SkillColor)
            {
                case SkillManager.SkillColor.Red:
                    if (dataTutorial.Skill0)
                    {
                        return true;
                    }
                    break;
                case SkillManager.SkillColor.Yellow:
                    if (dataTutorial.Skill1)
                    {
                        return true;
                    }
                    break;
                case SkillManager.SkillColor.Green:
                    if (dataTutorial.Skill2)
                    {
                        return true;
                    }
                    break;
                case SkillManager.SkillColor.Blue:
                    if (dataTutorial.Skill3)
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Item queries use the same gate: the flag must be set and the current talk must equal
    /// EventText.
    /// </summary>
    public bool IsTutorialItem0()
    {
        if (dataTutorial.EventText == nTextNum &&
            dataTutorial.Item0)
        {
            return true;
        }

        return false;
    }

    public bool IsTutorialItem1()
    {
        if (dataTutorial.EventText == nTextNum &&
            dataTutorial.Item1)
        {
            return true;
        }

        return false;
    }

    public bool IsTutorialItem2()
    {
        if (dataTutorial.EventText == nTextNum &&
            dataTutorial.Item2)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Builds the cover at alpha 0 so that CoverFadeIn can fade it in. Shows Talks[0], so Talks
    /// needs at least one entry. With AllBubble, every object tagged Bubble moves to the tutorial
    /// layer. Otherwise each listed cell maps to grid index Row * nMaxCol + Col; if nMaxCol were
    /// 10, Row 2 Col 3 would give 23. Cells with no linked bubble are skipped.
    /// </summary>
    public void TutorialInit()
    {
        objCover = GameObject.Instantiate(Resources.Load("Prefabs/Ingame/Cover", typeof(GameObject)) as GameObject, objTutorialCover.transform);
        objCover.transform.localScale = Vector3.one;
        objCover.transform.position = Vector3.zero;
        objCover.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
        objCover.SetActive(true);

        StartCoroutine(CoverFadeIn());

        objTutorial = GameObject.Instantiate(Resources.Load("Prefabs/Ingame/object_tutorial", typeof(GameObject)) as GameObject, GlobalData.objTutorialBoxUI.transform);
        objTutorial.transform.localScale = Vector3.one;
        objTutorial.transform.position = Vector3.zero;
        objTutorial.transform.Find("text").GetComponent<UnityEngine.UI.Text>().text = SOLVITIX.TextData.GetText(dataTutorial.Talks[0]);

        if (dataTutorial.AllBubble)
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("Bubble");

            foreach (GameObject obj in objects)
            {
                obj.transform.SetParent(GlobalData.objGameUIBubbleTutorial.transform);
            }
        }
        else
        {
            for (int k = 0; k < dataTutorial.Bubbles.Count; k++)
            {
                int index = dataTutorial.Bubbles[k].Row * BubbleManager.nMaxCol + dataTutorial.Bubbles[k].Col;
                Bubble _bubble = BubbleManager.listBoxGrid[index].GetBubbleLink();
                if (_bubble != null)
                {
                    _bubble.transform.SetParent(GlobalData.objGameUIBubbleTutorial.transform);
                }
            }
        }

        // The talk box's own arrow is hidden when touch arrows were placed for this talk, and
        // shown when none were.
        if (SetArrow())
        {
            objTutorial.transform.Find("tutorial_arrow").gameObject.SetActive(false);
        }
        else
        {
            objTutorial.transform.Find("tutorial_arrow").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the active flag, removes the cover and talk box, and marks the tutorial ended. Each
    /// bubble still in the tutorial layer goes back by type: the Anchor range and the three
    /// Blackhole types to the back layer, Urchin to the front layer, and all others to the normal
    /// bubble layer.
    /// </summary>
    public void TutorialExit()
    {
        bIsTutorial = false;
        GameObject.Destroy(objCover.gameObject);
        GameObject.Destroy(objTutorial.gameObject);

        TutorialManager.Instance.SetEndTutorial(true);

        GameObject[] bubbleArray = GameObject.FindGameObjectsWithTag("Bubble");
        foreach (GameObject obj in bubbleArray)
        {
            if (obj.transform.parent == GlobalData.objGameUIBubbleTutorial.transform)
            {
                BubbleType _bubble_type = obj.GetComponent<Bubble>().GetBubbleType();
                if (_bubble_type >= BubbleType.Anchor && _bubble_type < BubbleType.AnchorMax ||
                    _bubble_type == BubbleType.Blackhole1 ||
                    _bubble_type == BubbleType.Blackhole2 ||
                    _bubble_type == BubbleType.Blackhole3)
                {
                    obj.transform.SetParent(GlobalData.objGameUIBubbleBack.transform);
                }
                else if (_bubble_type == BubbleType.Urchin)
                {
                    obj.transform.SetParent(GlobalData.objGameUIBubbleFront.transform);
                }
                else
                {
                    obj.transform.SetParent(GlobalData.objGameUIBubble.transform);
                }
            }
        }
    }

    /// <summary>
    /// The index is advanced first so that ResetArrow and SetArrow act on the new talk. With 3
    /// talks, a call at index 2 makes it 3, which is not below 3, so the tutorial exits.
    /// </summary>
    public void TutorialNext()
    {
        nTextNum++;
        ResetArrow();

        if (nTextNum < dataTutorial.Talks.Length)
        {
            objTutorial.transform.Find("text").GetComponent<UnityEngine.UI.Text>().text = SOLVITIX.TextData.GetText(dataTutorial.Talks[nTextNum]);

            if (SetArrow())
            {
                objTutorial.transform.Find("tutorial_arrow").gameObject.SetActive(false);
            }
            else
            {
                objTutorial.transform.Find("tutorial_arrow").gameObject.SetActive(true);
            }
        }
        else
        {
            TutorialExit();
        }
    }

    /// <summary>
    /// True at index Length - 1, which means the next TutorialNext will exit.
    /// </summary>
    public bool IsLastText()
    {
        if (nTextNum == dataTutorial.Talks.Length - 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates one TouchArrow from the prefab loaded in Init for each Arrow entry whose ArrowTurn
    /// equals the current index; several entries may match. Each arrow keeps its skill flags and
    /// turn so that IsTutorialComplet can remove it. Returns whether any arrow was placed.
    /// </summary>
    public bool SetArrow()
    {
        bool bReturn = false;

        for (int i = 0; i < dataTutorial.Arrows.Count; i++)
        {
            if (dataTutorial.Arrows[i].ArrowTurn == nTextNum)
            {
                GameObject obj = GameObject.Instantiate(objTouch, GlobalData.objTutorialBoxUI.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(dataTutorial.Arrows[i].ArrowX, dataTutorial.Arrows[i].ArrowY, 0);
                obj.name = "TouchArrow";
                TutorialArrow tutorialArrow = obj.GetComponent<TutorialArrow>();
                tutorialArrow.bSkillArrow0 = dataTutorial.Arrows[i].SkillArrow0;
                tutorialArrow.bSkillArrow1 = dataTutorial.Arrows[i].SkillArrow1;
                tutorialArrow.bSkillArrow2 = dataTutorial.Arrows[i].SkillArrow2;
                tutorialArrow.bSkillArrow3 = dataTutorial.Arrows[i].SkillArrow3;
                tutorialArrow.nEventTurn = dataTutorial.Arrows[i].ArrowTurn;

                bReturn = true;
            }
        }
        return bReturn;
    }

    /// <summary>
    /// Each destroy is delayed, so the children stay in place during the loop and the indexes
    /// remain valid.
    /// </summary>
    public void ResetArrow()
    {
        for (int i = 0; i < GlobalData.objTutorialBoxUI.transform.childCount; i++)
        {
            if (GlobalData.objTutorialBoxUI.transform.GetChild(i).name == "TouchArrow")
            {
                GameObject.Destroy(GlobalData.objTutorialBoxUI.transform.GetChild(i).gameObject, 0.01f);
            }
        }
    }


    /// <summary>
    /// Alpha rises by 1 per second and is capped at 0.4, so the fade lasts about 0.4 s. The null
    /// check covers a cover that TutorialExit destroyed mid-fade.
    /// </summary>
    IEnumerator CoverFadeIn()
    {
        float fAlpha = 0.0f;

        while (fAlpha < 0.4f)
        {
            fAlpha += Time.deltaTime;
            if (fAlpha > 0.4f)
            {
                fAlpha = 0.4f;
            }
            if (objCover != null)
            {
                objCover.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, fAlpha);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Scale grows by 2.5 per second from 0 to 1, so the effect lasts about 0.4 s.
    /// </summary>
    IEnumerator TutorialFadeIn()
    {
        float fScale = 0.0f;

        while (fScale < 1.0f)
        {
            fScale += Time.deltaTime * 2.5f;
            if (fScale > 1.0f)
            {
                fScale = 1.0f;
            }
            if (objTutorial != null)
            {
                objTutorial.transform.localScale = new Vector3(fScale, fScale, fScale);
            }

            yield return null;
        }
    }


    /// <summary>
    /// Returns true when no data is loaded or the current talk is not EventText. Otherwise every
    /// enabled requirement must hold, and any one that is unmet makes the result false. For each
    /// required skill whose colour is active, the first TouchArrow for that skill at the event turn
    /// is destroyed, even if another requirement still fails.
    /// </summary>
    public bool IsTutorialComplet()
    {
        bool bReturn = true;

        if (dataTutorial == null)
        {
            return bReturn;
        }

        if (dataTutorial.EventText == nTextNum)
        {
            if (dataTutorial.Swap)
            {
                if (!bSwapTutorial)
                {
                    bReturn = false;
                }
            }

            if (dataTutorial.Item0)
            {
                if (!PlayerManager.Instance.GetItemSuperGuide())
                {
                    bReturn = false;
                }
            }

            if (dataTutorial.Item1)
            {
                if (!PlayerManager.Instance.GetItemExtraBubble())
                {
                    bReturn = false;
                }
            }

            if (dataTutorial.Item2)
            {
                // Item2 is met only when the current skill code equals this fixed value.
                if (SkillManager.Instance.GetSkillCode() != 11111)
                {
                    bReturn = false;
                }
            }

            if (dataTutorial.Skill0)
            {
                if (!SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Red))
                {
                    bReturn = false;
                }
                else
                {
                    for (int i = 0; i < GlobalData.objTutorialBoxUI.transform.childCount; i++)
                    {
                        GameObject _cur = GlobalData.objTutorialBoxUI.transform.GetChild(i).gameObject;
                        TutorialArrow arrow = _cur.GetComponent<TutorialArrow>();

                        if (_cur.name == "TouchArrow"
                            && arrow.bSkillArrow0 == true
                            && arrow.nEventTurn == dataTutorial.EventText)
                        {
                            GameObject.Destroy(_cur);
                            break;
                        }
                    }
                }
            }
            if (dataTutorial.Skill1)
            {
                if (!SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Yellow))
                {
                    bReturn = false;
                }
                else
                {
                    for (int i = 0; i < GlobalData.objTutorialBoxUI.transform.childCount; i++)
                    {
                        GameObject _cur = GlobalData.objTutorialBoxUI.transform.GetChild(i).gameObject;
                        TutorialArrow arrow = _cur.GetComponent<TutorialArrow>();

                        if (_cur.name == "TouchArrow"
                            && arrow.bSkillArrow1 == true
                            && arrow.nEventTurn == dataTutorial.EventText)
                        {
                            GameObject.Destroy(_cur);
                            break;
                        }
                    }
                }
            }
            if (dataTutorial.Skill2)
            {
                if (!SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    bReturn = false;
                }
                else
                {
                    for (int i = 0; i < GlobalData.objTutorialBoxUI.transform.childCount; i++)
                    {
                        GameObject _cur = GlobalData.objTutorialBoxUI.transform.GetChild(i).gameObject;
                        TutorialArrow arrow = _cur.GetComponent<TutorialArrow>();

                        if (_cur.name == "TouchArrow"
                            && arrow.bSkillArrow2 == true
                            && arrow.nEventTurn == dataTutorial.EventText)
                        {
                            GameObject.Destroy(_cur);
                            break;
                        }
                    }
                }
            }
            if (dataTutorial.Skill3)
            {
                if (!SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Blue))
                {
                    bReturn = false;
                }
                else
                {
                    for (int i = 0; i < GlobalData.objTutorialBoxUI.transform.childCount; i++)
                    {
                        GameObject _cur = GlobalData.objTutorialBoxUI.transform.GetChild(i).gameObject;
                        TutorialArrow arrow = _cur.GetComponent<TutorialArrow>();

                        if (_cur.name == "TouchArrow"
                            && arrow.bSkillArrow3 == true
                            && arrow.nEventTurn == dataTutorial.EventText)
                        {
                            GameObject.Destroy(_cur);
                            break;
                        }
                    }
                }
            }

        }

        return bReturn;
    }

    /// <summary>
    /// Reads dataTutorial directly, so SetTutorialData must have run first; the same holds for
    /// IsTutorialTargetAllBubble and IsTutorialTargetBubble.
    /// </summary>
    public bool IsTutorialShoot()
    {
        return dataTutorial.Shoot;
    }


    public void SetSwapTutorial()
    {
        bSwapTutorial = true;
    }

    public void SetEndTutorial(bool _bEnd)
    {
        bEndTutorial = _bEnd;
    }

    public bool GetEndTutorial()
    {
        return bEndTutorial;
    }

    public bool IsTutorialTargetAllBubble()
    {
        return dataTutorial.TargetAllBubble;
    }

    /// <summary>
    /// Linear search; true if any entry in TargetBubbles matches both row and column.
    /// </summary>
    public bool IsTutorialTargetBubble(int _nRow, int _nCol)
    {
        for (int i = 0; i < dataTutorial.TargetBubbles.Count; i++)
        {
            if (dataTutorial.TargetBubbles[i].Row == _nRow &&
                dataTutorial.TargetBubbles[i].Col == _nCol)
            {
                return true;
            }
        }

        return false;
    }
}


/// <summary>
/// The XML shape of one tutorial. EventText defaults to -1 when the element is absent. Because
/// nTextNum starts at 0 and only increases, no talk then matches: the gated queries return false
/// and IsTutorialComplet returns true.
/// </summary>
[XmlRoot("TutorialDatas")]
public class TutorialDatas
{
    [XmlArray("Talks"), XmlArrayItem("Talk")]
    public int[] Talks;
    [XmlElement("Swap")]
    public bool Swap;
    [XmlElement("Item0")]
    public bool Item0;
    [XmlElement("Item1")]
    public bool Item1;
    [XmlElement("Item2")]
    public bool Item2;
    [XmlElement("Skill0")]
    public bool Skill0;
    [XmlElement("Skill1")]
    public bool Skill1;
    [XmlElement("Skill2")]
    public bool Skill2;
    [XmlElement("Skill3")]
    public bool Skill3;
    [XmlArray("Arrows"), XmlArrayItem("Arrow")]
    public List<UseArrow> Arrows;
    [XmlElement("Shoot")]
    public bool Shoot;
    [XmlElement("AllBubble")]
    public bool AllBubble;
    [XmlArray("Bubbles"), XmlArrayItem("Bubble")]
    public List<FocusBubble> Bubbles;
    [XmlElement("TargetAllBubble")]
    public bool TargetAllBubble;
    [XmlArray("TargetBubbles"), XmlArrayItem("TargetBubble")]
    public List<FocusBubble> TargetBubbles;
    [XmlElement("EventText")]
    public int EventText = -1;
}


/// <summary>
/// A grid cell, used both for bubbles lifted into focus and for target bubbles.
/// </summary>
public class FocusBubble
{
    [XmlElement("Row")]
    public int Row;
    [XmlElement("Col")]
    public int Col;
}

/// <summary>
/// ArrowTurn is the talk index at which the arrow appears, and ArrowX and ArrowY give its local
/// position in the tutorial box. The SkillArrow flags tie the arrow to a skill colour so that
/// IsTutorialComplet can remove it.
/// </summary>
public class UseArrow
{
    [XmlElement("SkillArrow0")]
    public bool SkillArrow0;
    [XmlElement("SkillArrow1")]
    public bool SkillArrow1;
    [XmlElement("SkillArrow2")]
    public bool SkillArrow2;
    [XmlElement("SkillArrow3")]
    public bool SkillArrow3;
    [XmlElement("ArrowTurn")]
    public int ArrowTurn;
    [XmlElement("ArrowX")]
    public int ArrowX;
    [XmlElement("ArrowY")]
    public int ArrowY;
}
