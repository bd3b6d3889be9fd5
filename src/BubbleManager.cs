/*
 * Runs the bubble grid for one level: it loads the level's layout into static lists that line up
 * with each other, builds one Box per cell, and links each Box to the Bubble that sits in it.
 * Cells are stored row by row at index row * nMaxCol + col. Odd rows are shifted right by one
 * radius, and their last column is switched off. The class finds same-colour clusters and checks
 * which bubbles are still held up by row 0 or by anchors. It grows and scrolls the map as the
 * lowest anchored row moves, picks weighted random colours, and turns change, ink and starfish
 * bubbles into other types. Call InitInstance before BubbleInit, because AddBox and CreateBubble
 * read Instance, and call BubbleInit before anything else, because it sizes the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleManager : MonoBehaviour
{
    /// <summary>
    /// The single live manager. AddBox and CreateBubble use its transform's position as the spawn
    /// point and as the z value for every new object.
    /// </summary>
    private static BubbleManager s_Instance = null;

    /// <summary>
    /// The grid lists are static and shared by every caller. Each holds nMaxRow * nMaxCol entries
    /// at index row * nMaxCol + col. With 10 columns, for example, row 2 column 3 is entry 23.
    /// InitMap and ExtendBoxMap are the only places that add entries.
    /// </summary>
    public static List<Transform> listGrid = new List<Transform>();
    /// <summary>
    /// A visited mark used by both flood fills (ChainReaction and CheckAnchors). ResetChecked
    /// clears it before each new fill.
    /// </summary>
    public static List<bool> listCheckedGrid = new List<bool>();
    /// <summary>
    /// Starts true for every cell. CheckAnchorsStarter sets it false for cells that no fill
    /// reached, and CheckCurrentLastRow counts only cells still marked true.
    /// </summary>
    public static List<bool> listAnchoredGrid = new List<bool>();
    /// <summary>
    /// The colour of each cell, used by CheckColor and by the cluster fill. PopCluster sets entries
    /// back to NONE.
    /// </summary>
    public static List<BubbleColor> listColorGrid = new List<BubbleColor>();
    /// <summary>
    /// The Box object for each cell, holding the link to the Bubble currently in it. The neighbour
    /// searches read bubbles through this link rather than through listGrid.
    /// </summary>
    public static List<Box> listBoxGrid = new List<Box>();
    /// <summary>
    /// Bubbles next to the last cluster fill, collected by ChainReactionRecursion whatever their
    /// colour. InkOpenStart(true) turns the ink ones among them back to base colour and then
    /// empties the list.
    /// </summary>
    public static List<Bubble> listInkToColor = new List<Bubble>();

    /// <summary>
    /// The map container that the scroll coroutines move. BubbleInit puts it back at the origin.
    /// </summary>
    private RectTransform objMapRectTransform_;
    /// <summary>
    /// nClusterCount counts the cells marked by the current fill. bClusterFlag turns true once that
    /// count reaches nClusterMax, so with the default of 3 a group of three same-coloured bubbles
    /// can pop.
    /// </summary>
    public static int nClusterCount = 0;
    public static bool bClusterFlag = false;
    public static int nClusterMax = 3;
    /// <summary>
    /// The number of rows that may lie above the last anchored row before the map scrolls up. The
    /// scroll target is (lastRow - nLimitRow) rows' height.
    /// </summary>
    public static int nLimitRow = 8;
    /// <summary>
    /// ChainReaction sets this false when it starts, and each neighbour visit sets it true. It ends
    /// true once a fill returns, and PopCluster needs it true before it removes anything.
    /// </summary>
    public static bool bCheckClusterComplet = false;
    /// <summary>
    /// False while a scroll coroutine is moving the map, true once the map has settled or when no
    /// scroll was needed.
    /// </summary>
    public static bool bScrollReady = false;
    public static bool bCheckAnchorComplet = false;
    /// <summary>
    /// The last row that the map was last scrolled for. SetBubbleScroll does nothing while the
    /// current last row still equals it.
    /// </summary>
    public static int nPrevLastRow = 0;
    /// <summary>
    /// A cached result of CheckCurrentLastRow. GetCurrentLastRow returns this value without
    /// counting again, so it can be stale.
    /// </summary>
    public static int nCurrentLastRow = 0;
    public static int nMaxRow = 0;
    public static int nMaxCol = 0;
    /// <summary>
    /// The distinct base colours found on the board by the most recent CheckColor call.
    /// ServiceableColor, ServiceableColorChangeBubble and ContainColor all read it after calling
    /// CheckColor.
    /// </summary>
    public static System.Collections.ArrayList arrlistColor = new System.Collections.ArrayList();

    /// <summary>
    /// The weight of each colour in the colour draw, indexed by colour value. BubbleInit sets every
    /// entry to fBubbleColorDefault. ServiceableColor moves weight between colours in ways that
    /// keep the total the same.
    /// </summary>
    public static float[] fBubbleColorRandomValue = new float[(int)BubbleColor.ColorMax];
    private float fBubbleColorDefault = 20;
    public static int nSameBubbleCount = 0;
    public static int nClearShootCount = 0;
    public static bool bLastCollisionProcess = false;
    /// <summary>
    /// Counts down once per BreedStarfish call. Breeding happens when it reaches 0, and the count
    /// then starts again from GlobalData.nStarfishBreedMaxTurn.
    /// </summary>
    public static int nStarfishBreedTurn = 3;


    /// <summary>
    /// Maps each bubble type to its prefab. It is filled by DictionaryAddAllBubble and read by
    /// CreateBubble, which fails on any type that was not added.
    /// </summary>
    public static Dictionary<BubbleType, GameObject> dictBubble = new Dictionary<BubbleType, GameObject>();


    public static BubbleManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        if (s_Instance == null)
            return false;

        return true;
    }

    /// <summary>
    /// The first manager to call this becomes Instance, and any later one destroys its own
    /// GameObject, so only one stays alive.
    /// </summary>
    public void InitInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Order matters here. Prefabs must be loaded before CreateBubble runs. The lists must be sized
    /// by InitMap before InitBox writes boxes into them, and the boxes must exist before LoadMap
    /// links bubbles to them.
    /// </summary>
    public void BubbleInit()
    {
        DictionaryAddAllBubble();

        nMaxRow = LevelData.GetMaxRow();
        nMaxCol = LevelData.GetMaxCol();

        objMapRectTransform_ = GlobalData.objGameUIMap.GetComponent<RectTransform>();
        // Starts each level unscrolled, because the scroll routines measure their target from y =
        // 0.
        objMapRectTransform_.localPosition = new Vector3(0, 0, 0);

        InitMap();
        InitBox();
        LoadMap(LevelData.GetMapData());

        // Adds rows below the loaded map so there is room for bubbles to attach under the lowest
        // anchored row.
        UpdateBoxSize();

        nStarfishBreedTurn = GlobalData.nStarfishBreedMaxTurn;

        // Gives every colour the same starting weight, 20, so the first draws are even among the
        // colours present.
        for (int i = 0; i < fBubbleColorRandomValue.Length; i++)
        {
            fBubbleColorRandomValue[i] = fBubbleColorDefault;
        }
    }

    /// <summary>
    /// Clears the table first, because Dictionary.Add throws on a key that is already there, and a
    /// second BubbleInit would otherwise fail.
    /// </summary>
    void DictionaryAddAllBubble()
    {
        dictBubble.Clear();
        DictionaryAddBubble(BubbleType.Red);
        DictionaryAddBubble(BubbleType.Yellow);
        DictionaryAddBubble(BubbleType.Green);
        DictionaryAddBubble(BubbleType.Blue);
        DictionaryAddBubble(BubbleType.Purple);
        DictionaryAddBubble(BubbleType.RescueRed);
        DictionaryAddBubble(BubbleType.RescueYellow);
        DictionaryAddBubble(BubbleType.RescueGreen);
        DictionaryAddBubble(BubbleType.RescueBlue);
        DictionaryAddBubble(BubbleType.RescuePurple);
        DictionaryAddBubble(BubbleType.Gray);
        DictionaryAddBubble(BubbleType.Stone);
        DictionaryAddBubble(BubbleType.Change);
        DictionaryAddBubble(BubbleType.Blackhole3);
        DictionaryAddBubble(BubbleType.Blackhole2);
        DictionaryAddBubble(BubbleType.Blackhole1);
        DictionaryAddBubble(BubbleType.Star);
        DictionaryAddBubble(BubbleType.Urchin);
        DictionaryAddBubble(BubbleType.SkillRed);
        DictionaryAddBubble(BubbleType.SkillYellow);
        DictionaryAddBubble(BubbleType.SkillBlue);
        DictionaryAddBubble(BubbleType.Anchor);
        DictionaryAddBubble(BubbleType.AnchorRed);
        DictionaryAddBubble(BubbleType.AnchorYellow);
        DictionaryAddBubble(BubbleType.AnchorGreen);
        DictionaryAddBubble(BubbleType.AnchorBlue);
        DictionaryAddBubble(BubbleType.AnchorPurple);
        DictionaryAddBubble(BubbleType.InkRed);
        DictionaryAddBubble(BubbleType.InkYellow);
        DictionaryAddBubble(BubbleType.InkGreen);
        DictionaryAddBubble(BubbleType.InkBlue);
        DictionaryAddBubble(BubbleType.InkPurple);
        DictionaryAddBubble(BubbleType.OctopusRed);
        DictionaryAddBubble(BubbleType.OctopusYellow);
        DictionaryAddBubble(BubbleType.OctopusGreen);
        DictionaryAddBubble(BubbleType.OctopusBlue);
        DictionaryAddBubble(BubbleType.OctopusPurple);
        DictionaryAddBubble(BubbleType.StarfishRed);
        DictionaryAddBubble(BubbleType.StarfishYellow);
        DictionaryAddBubble(BubbleType.StarfishGreen);
        DictionaryAddBubble(BubbleType.StarfishBlue);
        DictionaryAddBubble(BubbleType.StarfishPurple);
        DictionaryAddBubble(BubbleType.PlusRed);
        DictionaryAddBubble(BubbleType.PlusYellow);
        DictionaryAddBubble(BubbleType.PlusGreen);
        DictionaryAddBubble(BubbleType.PlusBlue);
        DictionaryAddBubble(BubbleType.PlusPurple);
        DictionaryAddBubble(BubbleType.MinusRed);
        DictionaryAddBubble(BubbleType.MinusYellow);
        DictionaryAddBubble(BubbleType.MinusGreen);
        DictionaryAddBubble(BubbleType.MinusBlue);
        DictionaryAddBubble(BubbleType.MinusPurple);
    }

    /// <summary>
    /// The prefab path uses the type's number padded to three digits. A type with value 5, for
    /// example, loads "Prefabs/Bubble/Bubble005".
    /// </summary>
    void DictionaryAddBubble(BubbleType _Type)
    {
        dictBubble.Add(_Type, (GameObject)Resources.Load("Prefabs/Bubble/Bubble" + ((int)_Type).ToString("000")));
    }

    /// <summary>
    /// Fills every list with one default entry per cell: empty, unchecked, anchored, colourless and
    /// without a box. AddBox can then assign listBoxGrid by index.
    /// </summary>
    void InitMap()
    {
        listGrid.Clear();
        listCheckedGrid.Clear();
        listAnchoredGrid.Clear();
        listColorGrid.Clear();
        listBoxGrid.Clear();

        for (int row = 0; row < nMaxRow; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                listGrid.Add(null);
                listCheckedGrid.Add(false);
                listAnchoredGrid.Add(true);
                listColorGrid.Add(BubbleColor.NONE);
                listBoxGrid.Add(null);
            }
        }
    }

    /// <summary>
    /// Marks every odd row as offset, which shifts its boxes half a bubble to the right.
    /// </summary>
    void InitBox()
    {
        for (int row = 0; row < nMaxRow; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                bool bOffset = false;
                if (row % 2 != 0)
                {
                    bOffset = true;
                }

                AddBox(row, col, bOffset);
            }
        }   
    }

    /// <summary>
    /// Creates one Box, places it in the box layer at its cell position and records it in
    /// listBoxGrid. The list entry must already exist when this runs.
    /// </summary>
    void AddBox(int _nRow, int _nCol, bool _bOffset)
    {
        float offset = 0;

        if (_bOffset)
        {
            offset = GlobalData.fRadius;
        }

        // x = col * width + offset + spacing + radius, so odd rows sit one radius further right. y
        // = -(row * height + radius), so rows go down from the top of the map.
        Vector3 pos = new Vector3(_nCol * GlobalData.nBubbleWidth + offset + GlobalData.nSpaceWidth + GlobalData.fRadius, -(_nRow * GlobalData.nBubbleHeight + GlobalData.fRadius), Instance.transform.position.z);
        Box obj = Instantiate(GlobalData.objBox, Instance.transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<Box>();

        obj.transform.SetParent(GlobalData.objGameUIBox.transform);
        obj.transform.localPosition = pos;
        obj.transform.localScale = Vector3.one;
        obj.tag = "Box";

        // Stores the box at the cell's flat index. All neighbour lookups reach the bubble through
        // this entry.
        listBoxGrid[_nRow * nMaxCol + _nCol] = obj;

        obj.SetCol(_nCol);
        obj.SetRow(_nRow);
        // The name number is the count of active Box-tagged objects at this moment. This box is
        // tagged just before, so it is counted too.
        obj.name = obj.tag + (GameObject.FindGameObjectsWithTag("Box").Length).ToString();

        // An odd row shifted right has no room for its last column, so that box is switched off.
        // The neighbour code for odd rows treats nMaxCol - 2 as the right edge.
        if (_bOffset && _nCol == nMaxCol - 1)
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Links every cell's box to the bubble that CreateBubble builds from the level map data. Cells
    /// with type -1 get a null link.
    /// </summary>
    void LoadMap(int[] _pMap)
    {
        for (int row = 0; row < nMaxRow; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                listBoxGrid[row * nMaxCol + col].SetBubbleLink(CreateBubble(row, col, BubbleType.NONE));
            }
        }
    }

    /// <summary>
    /// Reads the bubble type from the level map when _Type is NONE and otherwise uses _Type. It
    /// returns null for -1, or else a new Bubble placed with the same formula as AddBox, so that it
    /// lines up with its box.
    /// </summary>
    Bubble CreateBubble(int _nRow, int _nCol, BubbleType _Type = BubbleType.NONE)
    {
        int nBubbleType = -1;
        if (_Type == BubbleType.NONE)
        {
            nBubbleType = LevelData.GetMapData()[_nRow * nMaxCol + _nCol];
        }
        else
        {
            nBubbleType = (int)_Type;
        }

        // A map value of -1 marks an empty cell, and the callers store the null as the box's link.
        if (nBubbleType == -1)
        {
            return null;
        }

        float fOffset = 0;
        if (_nRow % 2 == 0)
        {
            fOffset = 0;
        }
        else
        {
            fOffset = GlobalData.fRadius;
        }

        // This throws if the type is not in dictBubble, so any new type needs a
        // DictionaryAddBubble line.
        Bubble obj = Instantiate(dictBubble[(BubbleType)nBubbleType], Instance.transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<Bubble>();

        Vector3 pos = new Vector3(_nCol * GlobalData.nBubbleWidth + fOffset + GlobalData.nSpaceWidth + GlobalData.fRadius, -(_nRow * GlobalData.nBubbleHeight + GlobalData.fRadius), Instance.transform.position.z);

        obj.transform.SetParent(GlobalData.objGameUIBubble.transform);
        obj.transform.localPosition = pos;
        obj.transform.localScale = Vector3.one;
        obj.SetBubble(_nRow, _nCol, true);
        obj.tag = "Bubble";
        obj.name = obj.tag + (GameObject.FindGameObjectsWithTag("Bubble").Length).ToString();

        return obj;
    }

    /// <summary>
    /// Keeps at least three rows of boxes below the last anchored row. Each ExtendBoxMap call
    /// updates nMaxRow before the next test, so the tests build on each other. With nMaxRow 10 and
    /// last row 9, the first test adds two rows (up to 12) and the third test adds one more (up to
    /// 13). With last row 8, the second and third tests give 12. With last row 7, only the third
    /// test fires, giving 11. With last row 6 or less, nothing is added.
    /// </summary>
    public void UpdateBoxSize()
    {
        int nLastRow = CheckCurrentLastRow();

        if (nMaxRow - 1 <= nLastRow)
        {
            ExtendBoxMap(nMaxRow + 1);
            ExtendBoxMap(nMaxRow + 1);
        }
        if (nMaxRow - 2 <= nLastRow)
        {
            ExtendBoxMap(nMaxRow + 1);
        }
        if (nMaxRow - 3 <= nLastRow)
        {
            ExtendBoxMap(nMaxRow + 1);
        }
    }

    /// <summary>
    /// Returns the highest row among Bubble-tagged objects whose cell is still anchored and whose
    /// colour is not NONE, starting from 0. It also caches the result in nCurrentLastRow for
    /// GetCurrentLastRow and CheckColor.
    /// </summary>
    public int CheckCurrentLastRow()
    {
        nCurrentLastRow = 0;

        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject obj in objArr)
        {
            Bubble objBubble = obj.GetComponent<Bubble>();

            int nRow = objBubble.GetRow();
            if (nRow > nCurrentLastRow)
            {
                int nCol = objBubble.GetCol();
                // Only anchored, coloured bubbles count, so bubbles that are falling or colourless
                // do not push the last row down.
                if (listAnchoredGrid[nRow * nMaxCol + nCol] == true && objBubble.GetColor() != BubbleColor.NONE)
                {
                    nCurrentLastRow = nRow;
                }
            }
        }

        return nCurrentLastRow;
    }

    public int GetCurrentLastRow()
    {
        return nCurrentLastRow;
    }

    /// <summary>
    /// Adds rows up to _nNewRowSize, appending one list entry per column before AddBox writes into
    /// it. A size smaller than nMaxRow returns early, and a size equal to nMaxRow adds nothing.
    /// </summary>
    public void ExtendBoxMap(int _nNewRowSize)
    {
        if (_nNewRowSize < nMaxRow)
        {
            return;
        }

        // Starts at the old row count and updates nMaxRow only after the loop, so the rows inside
        // the loop use the old size for their row parity.
        for (int row = nMaxRow; row < _nNewRowSize; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                listGrid.Add(null);
                listCheckedGrid.Add(false);
                listAnchoredGrid.Add(true);
                listColorGrid.Add(BubbleColor.NONE);
                listBoxGrid.Add(null);

                bool bOffset = false;
                if (row % 2 != 0)
                {
                    bOffset = true;
                }

                AddBox(row, col, bOffset);
            }
        }

        nMaxRow = _nNewRowSize;
    }

    /// <summary>
    /// Scrolls only when the last row is below nLimitRow. Otherwise it marks the scroll as ready at
    /// once, so the caller can poll bScrollReady the same way in both cases.
    /// </summary>
    public void BubbleScrollUpStart()
    {
        bScrollReady = false;

        int nLastRow = CheckCurrentLastRow();

        if (nLastRow > nLimitRow)
        {
            StartCoroutine(BubbleScrollUpStartRoutine(nLastRow));
        }
        else
        {
            bScrollReady = true;
        }
    }

    /// <summary>
    /// After a 0.4 s pause, moves the map up at fScrollStartUpSpeed per second until it reaches the
    /// target height. For last row 12 with limit 8, the target is 4 * nBubbleHeight. There is no
    /// snap at the end, so the map can stop past the target by up to one frame's step.
    /// </summary>
    IEnumerator BubbleScrollUpStartRoutine(int _nLastRow)
    {
        yield return new WaitForSeconds(0.4f);

        float fLastRowPosition = (_nLastRow - nLimitRow) * GlobalData.nBubbleHeight;

        while (objMapRectTransform_.localPosition.y < fLastRowPosition)
        {
            objMapRectTransform_.localPosition = new Vector3(0, objMapRectTransform_.localPosition.y + GlobalData.fScrollStartUpSpeed * Time.deltaTime, 0);
            yield return null;
        }

        nPrevLastRow = _nLastRow;
        bScrollReady = true;
    }

    /// <summary>
    /// Rescrolls only when the last row has changed since the previous scroll, and bScrollReady
    /// stays as it is when nothing changes.
    /// </summary>
    public void SetBubbleScroll()
    {
        int nLastRow = CheckCurrentLastRow();

        if (nPrevLastRow == nLastRow)
        {
            return;
        }

        bScrollReady = false;

        StartCoroutine(BubbleScrollRoutine(nLastRow));
    }

    /// <summary>
    /// Moves the map up or down at fScrollSpeed until it reaches the height for the new last row,
    /// then snaps it exactly to that height. Colliders on every bubble and box are switched off
    /// while it moves and switched back on afterwards.
    /// </summary>
    IEnumerator BubbleScrollRoutine(int _nLastRow)
    {
        SetBubbleObjectCollider(false);
        SetBoxObjectCollider(false);

        // When the last row is within nLimitRow, the target is 0, which scrolls the map back to
        // its starting position.
        float fLastRowPosition = 0;
        if (_nLastRow > nLimitRow)
        {
            fLastRowPosition = (_nLastRow - nLimitRow) * GlobalData.nBubbleHeight;
        }
        else
        {
            fLastRowPosition = 0;
        }

        // The two branches cover moving up and moving down, and each ends with a snap that removes
        // the last frame's overshoot. If the map is already at the target, it does not move.
        if (objMapRectTransform_.localPosition.y < fLastRowPosition)
        {
            while (objMapRectTransform_.localPosition.y < fLastRowPosition)
            {
                objMapRectTransform_.localPosition = new Vector3(0, objMapRectTransform_.localPosition.y + GlobalData.fScrollSpeed * Time.deltaTime, 0);
                yield return null;
            }

            objMapRectTransform_.localPosition = new Vector3(0, fLastRowPosition, 0);
        }
        else if (objMapRectTransform_.localPosition.y > fLastRowPosition)
        {
            while (objMapRectTransform_.localPosition.y > fLastRowPosition)
            {
                objMapRectTransform_.localPosition = new Vector3(0, objMapRectTransform_.localPosition.y - GlobalData.fScrollSpeed * Time.deltaTime, 0);
                yield return null;
            }

            objMapRectTransform_.localPosition = new Vector3(0, fLastRowPosition, 0);
        }

        SetBubbleObjectCollider(true);
        SetBoxObjectCollider(true);

        nPrevLastRow = _nLastRow;
        bScrollReady = true;
    }

    /// <summary>
    /// Applies to every active Bubble-tagged object, including ones that are not linked to the
    /// grid.
    /// </summary>
    public void SetBubbleObjectCollider(bool _bEnable)
    {
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject obj in objArr)
        {
            obj.GetComponent<Bubble>().SetEnableCollider(_bEnable);
        }
    }

    public void SetBoxObjectCollider(bool _bEnable)
    {
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Box");

        foreach (GameObject obj in objArr)
        {
            obj.GetComponent<Box>().SetEnableCollider(_bEnable);
        }
    }

    /// <summary>
    /// Collects the distinct base colours found in listColorGrid. A partial check skips entries
    /// whose index divided by 11 is below the cached last row minus 10. NONE, ColorBreakable and
    /// ColorUnbreakable are skipped. Unbreakable colours are lowered by 30 and breakable colours by
    /// 20 before they are recorded.
    /// </summary>
    public void CheckColor(bool _bAllCheck)
    {
        arrlistColor.Clear();

        for (int i = 0; i < listColorGrid.Count; i++)
        {
            // The partial check reads the cached last row from GetCurrentLastRow, so it depends on
            // CheckCurrentLastRow having run recently.
            if (_bAllCheck == false && i / 11 < GetCurrentLastRow() - 10)
            {
                continue;
            }


            if (listColorGrid[i] == BubbleColor.NONE
                || listColorGrid[i] == BubbleColor.ColorBreakable
                || listColorGrid[i] == BubbleColor.ColorUnbreakable)
            {
                continue;
            }

            if ((int)listColorGrid[i] >= (int)BubbleColor.ColorRed
                && (int)listColorGrid[i] < (int)BubbleColor.ColorMax)
            {
                if (!arrlistColor.Contains(listColorGrid[i]))
                {
                    arrlistColor.Add(listColorGrid[i]);
                }
            }
            else if ((int)listColorGrid[i] >= (int)BubbleColor.ColorUnbreakableRed
                     && (int)listColorGrid[i] < (int)BubbleColor.ColorUnbreakableMax)
            {
                // Records the unbreakable colour minus 30, so it is counted with the base colours
                // that ServiceableColor uses as weight indices.
                BubbleColor _color = listColorGrid[i];
                _color -= 30;
                if (!arrlistColor.Contains(_color))
                {
                    arrlistColor.Add(_color);
                }
            }
            else if ((int)listColorGrid[i] >= (int)BubbleColor.ColorBreakableRed
                     && (int)listColorGrid[i] < (int)BubbleColor.ColorBreakableMax)
            {
                BubbleColor _color = listColorGrid[i];
                _color -= 20;
                if (!arrlistColor.Contains(_color))
                {
                    arrlistColor.Add(_color);
                }
            }
        }

        // If the partial check finds no colour, it runs the full check once. Because the full call
        // passes true, this cannot recurse again.
        if (arrlistColor.Count == 0 && _bAllCheck == false)
        {
            CheckColor(true);
        }
    }

    /// <summary>
    /// Picks a colour uniformly from the colours on the whole board, with ColorRed as the fallback
    /// when the board has none. The colour weights are neither read nor changed.
    /// </summary>
    public BubbleColor ServiceableColorChangeBubble()
    {
        CheckColor(true);

        if (arrlistColor.Count == 0)
        {
            return BubbleColor.ColorRed;
        }

        int nRandomIndex = Random.Range(0, arrlistColor.Count);
        BubbleColor color = (BubbleColor)arrlistColor[nRandomIndex];

        return color;
    }

    /// <summary>
    /// Picks the next colour by weighted random. Levels from nColorRevisionStage onward look at the
    /// whole board, and earlier levels look at the part near the last row. No colours gives
    /// ColorRed, and a single colour is returned directly. Otherwise the weights are adjusted so
    /// that absent colours cannot be drawn and the colour just drawn becomes less likely next time.
    /// </summary>
    public BubbleColor ServiceableColor()
    {
        if (GlobalData.nCurrentLevel >= GlobalData.nColorRevisionStage)
        {
            CheckColor(true);
        }
        else
        {
            CheckColor(false);
        }

        if (arrlistColor.Count == 0)
        {
            return BubbleColor.ColorRed;
        }
        else if (arrlistColor.Count == 1)
        {
            return (BubbleColor)arrlistColor[0];
        }

        // Hands each absent colour's weight out evenly to the present colours, then sets it to
        // zero, so the total stays the same. With five colours at 20 and three present, each
        // absent colour gives about 6.67 to each present one, and the three present colours end at
        // about 33.33.
        for (int nIndex = 0; nIndex < fBubbleColorRandomValue.Length; nIndex++)
        {
            if (!arrlistColor.Contains((BubbleColor)nIndex))
            {
                for (int nInnerIndex = 0; nInnerIndex < fBubbleColorRandomValue.Length; nInnerIndex++)
                {
                    if (arrlistColor.Contains((BubbleColor)nInnerIndex))
                    {
                        fBubbleColorRandomValue[nInnerIndex] += fBubbleColorRandomValue[nIndex] / arrlistColor.Count;
                    }
                }

                fBubbleColorRandomValue[nIndex] = 0;
            }
        }

        // Lists the present colours with non-negative weights, in colour order, and sums their
        // weights for the draw.
        float fSum = 0;
        List<BubbleColor> listColor = new List<BubbleColor>();
        List<float> listColorValue = new List<float>();
        for (int nIndex = 0; nIndex < fBubbleColorRandomValue.Length; nIndex++)
        {
            for (int nInnerIndex = 0; nInnerIndex < arrlistColor.Count; nInnerIndex++)
            {
                if (nIndex == (int)arrlistColor[nInnerIndex]
                    && fBubbleColorRandomValue[nIndex] >= 0)
                {
                    listColor.Add((BubbleColor)nIndex);
                    listColorValue.Add(fBubbleColorRandomValue[nIndex]);
                    fSum += fBubbleColorRandomValue[nIndex];
                }
            }
        }

        BubbleColor ServiceableColor = BubbleColor.ColorRed;
        // Unity's float Random.Range includes both ends. The first colour whose running total
        // reaches the drawn value wins. If no colour's total reaches it, the result stays
        // ColorRed.
        float fRandomValue = Random.Range(0, fSum);
        float _sumValue = 0;

        for (int nIndex = 0; nIndex < listColor.Count; nIndex++)
        {
            _sumValue += listColorValue[nIndex];

            if (fRandomValue <= _sumValue)
            {
                ServiceableColor = listColor[nIndex];
                break;
            }
        }

        // The penalty grows by fBubbleColorMinusPointY for each colour missing from the board,
        // starting from fBubbleColorMinusPointX.
        float fMinusValue = GlobalData.fBubbleColorMinusPointX + GlobalData.fBubbleColorMinusPointY * ((int)BubbleColor.ColorMax - arrlistColor.Count);

        // The drawn colour loses the penalty, or all of its weight if it has less than the
        // penalty, and that amount is shared evenly among the other present colours. If the
        // penalty were 10, with three colours at 33.33, the drawn colour would drop to 23.33 and
        // the other two would rise to 38.33. Count is at least 2 here, so the division is never by
        // zero.
        for (int nIndex = 0; nIndex < fBubbleColorRandomValue.Length; nIndex++)
        {
            if (arrlistColor.Contains((BubbleColor)nIndex) && (int)ServiceableColor != nIndex)
            {
                if (fBubbleColorRandomValue[(int)ServiceableColor] < fMinusValue)
                {
                    fBubbleColorRandomValue[nIndex] += fBubbleColorRandomValue[(int)ServiceableColor] / (arrlistColor.Count - 1);
                }
                else
                {
                    fBubbleColorRandomValue[nIndex] += fMinusValue / (arrlistColor.Count - 1);
                }
            }
        }

        if (fBubbleColorRandomValue[(int)ServiceableColor] < fMinusValue)
        {
            fBubbleColorRandomValue[(int)ServiceableColor] = 0;
        }
        else
        {
            fBubbleColorRandomValue[(int)ServiceableColor] -= fMinusValue;
        }

        return ServiceableColor;
    }

    /// <summary>
    /// Checks the whole board every time, so the answer does not depend on the last row.
    /// </summary>
    public bool ContainColor(BubbleColor _color)
    {
        CheckColor(true);

        if (arrlistColor.Contains(_color) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears the visited marks and the cluster counters. Both flood fills call it first, so a
    /// cluster search and an anchor check cannot run at the same time.
    /// </summary>
    public void ResetChecked()
    {
        for (int row = 0; row < nMaxRow; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                listCheckedGrid[row * nMaxCol + col] = false;
            }
        }
        nClusterCount = 0;
        bClusterFlag = false;
    }

    /// <summary>
    /// A same-colour flood fill. It marks this cell, counts it, and visits the up to six hex
    /// neighbours. Even rows look at columns c-1 and c in the rows above and below. Odd rows look
    /// at c and c+1, and their right edge is nMaxCol - 2. The row above is probed only when the row
    /// is not 0.
    /// </summary>
    public void ChainReaction(int _nRow, int _nCol, BubbleColor _color, int _nDepth)
    {
        listCheckedGrid[_nRow * nMaxCol + _nCol] = true;
        nClusterCount++;
        bCheckClusterComplet = false;
        int nDepth = _nDepth + 1;
        
        // The cluster can pop once three cells (by default) are marked. The flag stays set for the
        // rest of the fill.
        if (nClusterCount >= nClusterMax)
        {
            bClusterFlag = true;
        }

        if (_nRow % 2 == 0)
        {
            if (_nRow != 0)
            {
                if (_nCol != 0)
                {
                    FPSCounter.AddGizmoPos(_nRow, _nCol, -1, -1);
                    ChainReactionRecursion(_nRow - 1, _nCol - 1, _color, nDepth);
                }
                if (_nCol != nMaxCol - 1)
                {
                    FPSCounter.AddGizmoPos(_nRow, _nCol, -1, 0);
                    ChainReactionRecursion(_nRow - 1, _nCol, _color, nDepth);
                }
            }

            if (_nCol != 0)
            {
                FPSCounter.AddGizmoPos(_nRow, _nCol, 0, -1);
                ChainReactionRecursion(_nRow, _nCol - 1, _color, nDepth);
                FPSCounter.AddGizmoPos(_nRow, _nCol, 1, -1);
                ChainReactionRecursion(_nRow + 1, _nCol - 1, _color, nDepth);
            }
            if (_nCol != nMaxCol - 1)
            {
                FPSCounter.AddGizmoPos(_nRow, _nCol, 0, 1);
                ChainReactionRecursion(_nRow, _nCol + 1, _color, nDepth);
                FPSCounter.AddGizmoPos(_nRow, _nCol, 1, 0);
                ChainReactionRecursion(_nRow + 1, _nCol, _color, nDepth);
            }
        }
        else
        {
            // Odd rows sit shifted right, so their diagonal neighbours are in columns c and c+1,
            // and the rightmost usable column is nMaxCol - 2.
            if (_nCol != 0)
            {
                FPSCounter.AddGizmoPos(_nRow, _nCol, 0, -1);
                ChainReactionRecursion(_nRow, _nCol - 1, _color, nDepth);
            }
            if (_nCol != nMaxCol - 2)
            {
                FPSCounter.AddGizmoPos(_nRow, _nCol, 0, 1);
                ChainReactionRecursion(_nRow, _nCol + 1, _color, nDepth);
            }

            FPSCounter.AddGizmoPos(_nRow, _nCol, -1, 0);
            ChainReactionRecursion(_nRow - 1, _nCol, _color, nDepth);
            FPSCounter.AddGizmoPos(_nRow, _nCol, 1, 0);
            ChainReactionRecursion(_nRow + 1, _nCol, _color, nDepth);
            FPSCounter.AddGizmoPos(_nRow, _nCol, -1, 1);
            ChainReactionRecursion(_nRow - 1, _nCol + 1, _color, nDepth);
            FPSCounter.AddGizmoPos(_nRow, _nCol, 1, 1);
            ChainReactionRecursion(_nRow + 1, _nCol + 1, _color, nDepth);
        }
    }

    /// <summary>
    /// Visits one neighbour. It records any linked bubble for InkOpenStart, whatever its colour,
    /// and then continues the fill only when the colour matches and the cell is not yet marked.
    /// </summary>
    void ChainReactionRecursion(int _nRow, int _nCol, BubbleColor _color, int _nDepth)
    {
        if (listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink() != null)
        {
            Bubble obj = listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink();
            if (!listInkToColor.Contains(obj))
            {
                listInkToColor.Add(obj);
            }
        }
        if (listColorGrid[_nRow * nMaxCol + _nCol] == _color && listCheckedGrid[_nRow * nMaxCol + _nCol] == false)
        {
            ChainReaction(_nRow, _nCol, _color, _nDepth);
        }

        // Set after every visit, so once the outermost ChainReaction returns, the flag is true.
        bCheckClusterComplet = true;
    }

    /// <summary>
    /// Removes every cell marked by the last ChainReaction, but only when the fill has finished and
    /// reached the cluster size. It clears their colour and grid entries and flags their bubbles to
    /// pop. It then resets the marks and returns whether anything popped. The box links are not
    /// cleared here.
    /// </summary>
    public bool PopCluster()
    {
        bool bPop = false;

        if (bCheckClusterComplet && bClusterFlag)
        {
            for (int row = 0; row < nMaxRow; row++)
            {
                for (int col = 0; col < nMaxCol; col++)
                {
                    int index = row * nMaxCol + col;
                    if (listCheckedGrid[index] == true)
                    {
                        listColorGrid[index] = BubbleColor.NONE;
                        listGrid[index] = null;
                        // Marks the bubble to pop with a delay of 0. Its box link stays in place,
                        // which is why the neighbour searches skip bubbles that are flagged to
                        // pop.
                        listBoxGrid[index].GetBubbleLink().SetPopFlag(true, 0f);
                    }
                }
            }

            ResetChecked();

            bPop = true;
        }
        else
        {
            bPop = false;
        }

        return bPop;
    }

    /// <summary>
    /// Works out which bubbles are still held up. It flood-fills from every cell in row 0, then
    /// from each fixed anchor bubble that has at least one neighbour. Every cell that no fill
    /// reached is marked unanchored, so CheckCurrentLastRow and the falling logic see it as loose.
    /// </summary>
    public void CheckAnchorsStarter()
    {
        bCheckAnchorComplet = false;

        ResetChecked();

        for (int col = 0; col < nMaxCol; col++)
        {
            CheckAnchors(0, col);
        }

        // Anchor bubbles are entered only as starting points here, because CheckAnchorsRecursion
        // does not step into anchor types.
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject obj in objArr)
        {
            Bubble objBubble = obj.GetComponent<Bubble>();
            if (objBubble.GetFixedAnchorBubble() == true)
            {
                int _nCount = Instance.SearchNearAllBubbleCount(objBubble.GetRow(), objBubble.GetCol());

                if (_nCount > 0)
                {
                    CheckAnchors(objBubble);
                }
            }
        }

        // Only sets cells to false. Reached cells were already set true by CheckAnchors, so every
        // cell ends up in one of the two states.
        for (int row = 0; row < nMaxRow; row++)
        {
            for (int col = 0; col < nMaxCol; col++)
            {
                if (listCheckedGrid[row * nMaxCol + col] == false)
                {
                    listAnchoredGrid[row * nMaxCol + col] = false;
                }
            }
        }

        bCheckAnchorComplet = true;
    }

    public void CheckAnchors(Bubble _Bubble)
    {
        CheckAnchors(_Bubble.GetRow(), _Bubble.GetCol());
    }

    /// <summary>
    /// Marks the cell as visited and anchored if it has a grid entry and is not yet marked, then
    /// spreads to the same six hex neighbours as ChainReaction. An empty or already marked cell
    /// ends the fill there.
    /// </summary>
    public void CheckAnchors(int _nRow, int _nCol)
    {
        if (listGrid[_nRow * nMaxCol + _nCol] != null && listCheckedGrid[_nRow * nMaxCol + _nCol] == false)
        {
            listCheckedGrid[_nRow * nMaxCol + _nCol] = true;
            listAnchoredGrid[_nRow * nMaxCol + _nCol] = true;
        }
        else
        {
            return;
        }

        if (_nRow % 2 == 0)
        {
            if (_nRow != 0)
            {
                if (_nCol != 0)
                {
                    CheckAnchorsRecursion(_nRow - 1, _nCol - 1);
                }
                if (_nCol != nMaxCol - 1)
                {
                    CheckAnchorsRecursion(_nRow - 1, _nCol);
                }
            }

            if (_nCol != 0)
            {
                CheckAnchorsRecursion(_nRow, _nCol - 1);
                CheckAnchorsRecursion(_nRow + 1, _nCol - 1);
            }
            if (_nCol != nMaxCol - 1)
            {
                CheckAnchorsRecursion(_nRow, _nCol + 1);
                CheckAnchorsRecursion(_nRow + 1, _nCol);
            }
        }
        else
        {
            if (_nCol != 0)
            {
                CheckAnchorsRecursion(_nRow, _nCol - 1);
            }
            if (_nCol != nMaxCol - 2)
            {
                CheckAnchorsRecursion(_nRow, _nCol + 1);
            }

            CheckAnchorsRecursion(_nRow - 1, _nCol);
            CheckAnchorsRecursion(_nRow + 1, _nCol);
            CheckAnchorsRecursion(_nRow - 1, _nCol + 1);
            CheckAnchorsRecursion(_nRow + 1, _nCol + 1);
        }
    }

    /// <summary>
    /// Continues the anchor fill only into cells that have a grid entry, are not yet marked and
    /// have a linked bubble. Any type from Anchor through AnchorPurple is left out, so one anchor
    /// does not carry support through another.
    /// </summary>
    void CheckAnchorsRecursion(int _nRow, int _nCol)
    {
        if (listGrid[_nRow * nMaxCol + _nCol] != null
            && listCheckedGrid[_nRow * nMaxCol + _nCol] == false
            && listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink() != null)
        {
            BubbleType _Type = listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink().GetBubbleType();

            if ((int)_Type < (int)BubbleType.Anchor
                || (int)_Type > (int)BubbleType.AnchorPurple)
            {
                CheckAnchors(_nRow, _nCol);
            }
        }
    }

    /// <summary>
    /// Replaces every Change bubble directly next to the cell. Each one gets its own colour drawn
    /// uniformly from the colours on the board.
    /// </summary>
    public void SwitchChangeToBase(int _nRow, int _nCol)
    {
        List<Bubble> list = Instance.GetNearBubbleListStarter(_nRow, _nCol, 1, BubbleType.Change);

        for (int i = list.Count - 1; i >= 0; i--)
        {
            BubbleColor color = ServiceableColorChangeBubble();

            SwitchBubbleToBase(list[i], color);
        }
    }

    /// <summary>
    /// Creates the replacement from the colour's integer used directly as a bubble type, and puts
    /// it in the same cell. Unity destroys the old object at the end of the frame, so it can still
    /// show up in tag searches until then.
    /// </summary>
    void SwitchBubbleToBase(Bubble _obj, BubbleColor _Color)
    {
        int nRow = _obj.GetRow();
        int nCol = _obj.GetCol();

        Destroy(_obj.gameObject);

        Bubble create = CreateBubble(nRow, nCol, (BubbleType)_Color);
        listBoxGrid[nRow * nMaxCol + nCol].SetBubbleLink(create);
    }

    /// <summary>
    /// Turns up to nOctopusCount random normal bubbles within nOctopusRange of the octopus into ink
    /// bubbles of the same colour. Each chosen bubble is taken out of the candidate list, so none
    /// is picked twice. bOctopusProcess stays true while this runs.
    /// </summary>
    public void OctopusPopSpray(int _nRow, int _nCol)
    {
        BubbleOctopus.bOctopusProcess = true;

        List<Bubble> _listNearBubble = Instance.GetNearNormalBubbleListStarter(_nRow, _nCol, GlobalData.nOctopusRange);

        for (int i = 0; i < GlobalData.nOctopusCount; i++)
        {
            if (_listNearBubble.Count == 0)
            {
                break;
            }

            int nIndex = Random.Range(0, _listNearBubble.Count);

            Bubble _obj = _listNearBubble[nIndex];

            // The ink bubble is built from the old bubble's row, column and colour before that
            // bubble is destroyed.
            SwitchBaseToInk(_listNearBubble[nIndex].GetRow(), _listNearBubble[nIndex].GetCol(), _listNearBubble[nIndex].GetColor());
            _listNearBubble.Remove(_listNearBubble[nIndex]);
            Destroy(_obj.gameObject);
        }

        BubbleOctopus.bOctopusProcess = false;
    }

    /// <summary>
    /// Checks every Bubble-tagged object. Only starfish bubbles that are in the starfish type range
    /// and flagged to pop are swapped, so other starfish stay as they are.
    /// </summary>
    public void ChangeStarfishToBase()
    {
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject obj in objArr)
        {
            Bubble _obj = obj.GetComponent<Bubble>();

            if (_obj.GetIsStarfish()) SwitchStarfishToBase(_obj);
        }
    }

    /// <summary>
    /// Puts a base bubble of the starfish's colour in the same cell and destroys the starfish.
    /// </summary>
    void SwitchStarfishToBase(Bubble _obj)
    {
        if ((int)_obj.GetBubbleType() >= (int)BubbleType.StarfishRed
            && (int)_obj.GetBubbleType() < (int)BubbleType.StarfishMax
            && _obj.GetPopFlag() == true)
        {
            Bubble create = CreateBubble(_obj.GetRow(), _obj.GetCol(), (BubbleType)_obj.GetColor());
            listBoxGrid[_obj.GetRow() * nMaxCol + _obj.GetCol()].SetBubbleLink(create);
            Destroy(_obj.gameObject);
        }
    }

    /// <summary>
    /// The starfish type is the colour's integer plus 70. SwitchStarfishToBase undoes this by using
    /// the colour alone.
    /// </summary>
    void SwitchBaseToStarfish(Bubble _obj)
    {
        int nRow = _obj.GetRow();
        int nCol = _obj.GetCol();

        Bubble create = CreateBubble(nRow, nCol, (BubbleType)_obj.GetColor() + 70);
        listBoxGrid[nRow * nMaxCol + nCol].SetBubbleLink(create);
        Destroy(_obj.gameObject);
    }

    /// <summary>
    /// With _bPop, restores the ink bubbles collected next to the last cluster fill and empties
    /// that list. Without it, restores the ink bubbles directly next to the bubble held by the
    /// catapult, read from its row and column.
    /// </summary>
    public void InkOpenStart(bool _bPop)
    {
        if (_bPop)
        {
            for (int i = 0; i < listInkToColor.Count; i++)
            {
                SwitchInkToBase(listInkToColor[i]);
            }

            listInkToColor.Clear();
        }
        else
        {
            List<Bubble> listNearBubble = GetNearAllBubbleListStarter(Catapult.Instance.GetCatapultBubble().GetRow(), Catapult.Instance.GetCatapultBubble().GetCol(), 1);
            for (int nIndex = 0; nIndex < listNearBubble.Count; nIndex++)
            {
                SwitchInkToBase(listNearBubble[nIndex]);
            }
            listNearBubble.Clear();
        }
    }

    /// <summary>
    /// The ink type is the colour's integer plus 50. It places the ink bubble in the cell and plays
    /// a one-off ink effect in the effect layer.
    /// </summary>
    void SwitchBaseToInk(int _nRow, int _nCol, BubbleColor _Color)
    {
        Bubble create = CreateBubble(_nRow, _nCol, (BubbleType)_Color + 50);
        listBoxGrid[_nRow * nMaxCol + _nCol].SetBubbleLink(create);

        // Ink Effect Create 
        GameObject objInkOpenEffect = Instantiate(BubbleOctopus.GetGameObjectInkEffect(), create.transform.position, transform.rotation);
        objInkOpenEffect.transform.SetParent(GlobalData.objGameUIBubbleEffect1.transform);
        objInkOpenEffect.transform.localScale = Vector3.one;
        Animator objInkOpenEffectAnimator = objInkOpenEffect.GetComponent<Animator>();
        objInkOpenEffectAnimator.enabled = true;
        // Removes the effect once the length of the animator's current layer-0 state has passed.
        Destroy(objInkOpenEffect, objInkOpenEffectAnimator.GetCurrentAnimatorStateInfo(0).length);
    }

    /// <summary>
    /// Acts only on ink-type bubbles that are not flagged to pop. Any other bubble passed in is
    /// left unchanged.
    /// </summary>
    void SwitchInkToBase(Bubble _obj)
    {
        if ((int)_obj.GetBubbleType() >= (int)BubbleType.InkRed
            && (int)_obj.GetBubbleType() < (int)BubbleType.InkMax
            && _obj.GetPopFlag() == false)
        {
            Bubble create = CreateBubble(_obj.GetRow(), _obj.GetCol(), (BubbleType)_obj.GetColor());
            listBoxGrid[_obj.GetRow() * nMaxCol + _obj.GetCol()].SetBubbleLink(create);
            Destroy(_obj.gameObject);
        }
    }

    public int SearchNearAllBubbleCount(int _nRow, int _nCol)
    {
        return SearchBubbleCountStarter(_nRow, _nCol, true, false);
    }

    public int SearchNearNormalBubbleCount(int _nRow, int _nCol)
    {
        return SearchBubbleCountStarter(_nRow, _nCol, false, true);
    }

    public int SerachNearBubbleCount(int _nRow, int _nCol, BubbleType _Type)
    {
        return SearchBubbleCountStarter(_nRow, _nCol, false, false, _Type);
    }

    /// <summary>
    /// Counts the bubbles in the up to six cells next to the given cell, using the same hex rules
    /// as ChainReaction. The mode flags choose what counts: every bubble, normal bubbles (types
    /// from Red up to but not including RescueRed), or one exact type.
    /// </summary>
    int SearchBubbleCountStarter(int _nRow, int _nCol, bool _bAllBubble, bool _bNormalBubble, BubbleType _Type = BubbleType.NONE)
    {
        int _nCount = 0;

        if (_nRow % 2 == 0)
        {
            if (_nRow != 0)
            {
                if (_nCol != 0)
                {
                    _nCount = SearchBubble(_nRow - 1, _nCol - 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
                }
                if (_nCol != nMaxCol - 1)
                {
                    _nCount = SearchBubble(_nRow - 1, _nCol, _bAllBubble, _bNormalBubble, _Type, _nCount);
                }
            }

            if (_nCol != 0)
            {
                _nCount = SearchBubble(_nRow, _nCol - 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
                _nCount = SearchBubble(_nRow + 1, _nCol - 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
            }
            if (_nCol != nMaxCol - 1)
            {
                _nCount = SearchBubble(_nRow, _nCol + 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
                _nCount = SearchBubble(_nRow + 1, _nCol, _bAllBubble, _bNormalBubble, _Type, _nCount);
            }
        }
        else
        {
            if (_nCol != 0)
            {
                _nCount = SearchBubble(_nRow, _nCol - 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
            }
            if (_nCol != nMaxCol - 2)
            {
                _nCount = SearchBubble(_nRow, _nCol + 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
            }

            _nCount = SearchBubble(_nRow - 1, _nCol, _bAllBubble, _bNormalBubble, _Type, _nCount);
            _nCount = SearchBubble(_nRow + 1, _nCol, _bAllBubble, _bNormalBubble, _Type, _nCount);
            _nCount = SearchBubble(_nRow - 1, _nCol + 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
            _nCount = SearchBubble(_nRow + 1, _nCol + 1, _bAllBubble, _bNormalBubble, _Type, _nCount);
        }

        return _nCount;
    }

    /// <summary>
    /// Returns _nCount, plus one if the cell's linked bubble matches the mode. In normal mode, a
    /// bubble outside the normal range can still count if its type equals _Type.
    /// </summary>
    int SearchBubble(int _nRow, int _nCol, bool _bAllBubble, bool _bNormalBubble, BubbleType _Type, int _nCount)
    {
        if (listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink() != null)
        {
            Bubble _obj = listBoxGrid[_nRow * nMaxCol + _nCol].GetBubbleLink();
            if (_bAllBubble == true)
            {
                return _nCount + 1;
            }
            else
            {
                if (_bNormalBubble == true
                    && (int)_obj.GetBubbleType() >= (int)BubbleType.Red
                    && (int)_obj.GetBubbleType() < (int)BubbleType.RescueRed)
                {
                    return _nCount + 1;
                }
                else
                {
                    if (_obj.GetBubbleType() == _Type)
                    {
                        return _nCount + 1;
                    }
                }
            }
        }
        return _nCount;
    }

    /// <summary>
    /// Collects every linked bubble that is not flagged to pop, within _nDepth hex steps of the
    /// cell.
    /// </summary>
    public List<Bubble> GetNearAllBubbleListStarter(int _nRow, int _nCol, int _nDepth)
    {
        List<Bubble> list = new List<Bubble>();

        GetNearBubbleListStarter(_nRow, _nCol, _nDepth, 0, ref list, true, false, BubbleType.NONE);

        return list;
    }

    public List<Bubble> GetNearNormalBubbleListStarter(int _nRow, int _nCol, int _nDepth)
    {
        List<Bubble> list = new List<Bubble>();

        GetNearBubbleListStarter(_nRow, _nCol, _nDepth, 0, ref list, false, true, BubbleType.NONE);

        return list;
    }

    public List<Bubble> GetNearBubbleListStarter(int _nRow, int _nCol, int _nDepth, BubbleType _Type)
    {
        List<Bubble> list = new List<Bubble>();

        GetNearBubbleListStarter(_nRow, _nCol, _nDepth, 0, ref list, false, false, _Type);

        return list;
    }

    /// <summary>
    /// A depth-limited walk. Each neighbour probe increases _nCount and recurses until it equals
    /// _nDepth. Depth 1 collects only the adjacent bubbles. The walk passes through empty cells
    /// too, so its range is distance on the grid, not connection between bubbles. At depth 2 or
    /// more, the starting cell can be collected as a neighbour of its own neighbours.
    /// </summary>
    public void GetNearBubbleListStarter(int _nRow, int _nCol, int _nDepth, int _nCount, ref List<Bubble> _listBubble, bool _bAllBubble, bool _bNormalBubble, BubbleType _Type = BubbleType.NONE)
    {
        // Starting with _nCount equal to _nDepth, for example depth 0, returns without collecting
        // anything.
        if (_nDepth == _nCount)
        {
            return;
        }

        if (_nRow % 2 == 0)
        {
            if (_nRow != 0)
            {
                if (_nCol != 0)
                {
                    NearSearchBubble(_nRow - 1, _nCol - 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
                }
                if (_nCol != nMaxCol - 1)
                {
                    NearSearchBubble(_nRow - 1, _nCol, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
                }
            }

            if (_nCol != 0)
            {
                NearSearchBubble(_nRow, _nCol - 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
                NearSearchBubble(_nRow + 1, _nCol - 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            }
            if (_nCol != nMaxCol - 1)
            {
                NearSearchBubble(_nRow, _nCol + 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
                NearSearchBubble(_nRow + 1, _nCol, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            }
        }
        else
        {
            if (_nCol != 0)
            {
                NearSearchBubble(_nRow, _nCol - 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            }
            if (_nCol != nMaxCol - 2)
            {
                NearSearchBubble(_nRow, _nCol + 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            }

            NearSearchBubble(_nRow - 1, _nCol, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            NearSearchBubble(_nRow + 1, _nCol, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            NearSearchBubble(_nRow - 1, _nCol + 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
            NearSearchBubble(_nRow + 1, _nCol + 1, _nDepth, _nCount, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
        }
    }

    /// <summary>
    /// Adds the cell's bubble if it matches the mode, is not flagged to pop and is not already in
    /// the list. The Contains check stops duplicates when cells are reached by more than one path.
    /// </summary>
    void NearSearchBubble(int _nRow, int _nCol, int _nDepth, int _nCount, ref List<Bubble> _listBubble, bool _bAllBubble, bool _bNormalBubble, BubbleType _Type = BubbleType.NONE)
    {
        if (_nRow < nMaxRow)
        {
            int index = _nRow * nMaxCol + _nCol;
            if (listBoxGrid[index].GetBubbleLink() != null)
            {
                Bubble obj = listBoxGrid[index].GetBubbleLink();
                // In all-bubbles mode, bAdd starts true, and the type test in the else branch
                // cannot turn it false.
                bool bAdd = _bAllBubble ? true : false;

                if (_bNormalBubble == true && _bAllBubble == false)
                {
                    if ((int)obj.GetBubbleType() >= (int)BubbleType.Red
                        && (int)obj.GetBubbleType() < (int)BubbleType.RescueRed)
                    {
                        bAdd = true;
                    }
                }
                else
                {
                    if (obj.GetBubbleType() == _Type)
                    {
                        bAdd = true;
                    }
                }

                if (bAdd == true && obj.GetPopFlag() == false && _listBubble.Contains(obj) == false)
                {
                    _listBubble.Add(obj);
                }
            }

            // The walk continues from this cell whether or not it holds a bubble.
            GetNearBubbleListStarter(_nRow, _nCol, _nDepth, _nCount + 1, ref _listBubble, _bAllBubble, _bNormalBubble, _Type);
        }
    }

    /// <summary>
    /// Spreads starfish once every nStarfishBreedMaxTurn calls. If that value is 3, the third call
    /// that is not blocked does the breeding and resets the count. It then turns up to
    /// nStarfishBreedCount random normal neighbours of starfish near the visible area into
    /// starfish, using each starfish at most once.
    /// </summary>
    public void BreedStarfish()
    {

        // While a starfish is popping, the countdown pauses as well, not only the breeding.
        if (BubbleStarfish.GetPopStarfish())
        {
            return;
        }

        nStarfishBreedTurn--;

        if (nStarfishBreedTurn > 0)
        {
            return;
        }

        nStarfishBreedTurn = GlobalData.nStarfishBreedMaxTurn;

        int nLastRow = CheckCurrentLastRow();

        int nCount = 0;

        // Only starfish whose parent bubble is at or below row lastRow - nLimitRow can breed,
        // which keeps breeding to the rows near the scrolled view.
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("BubbleStar");
        List<Starfish> _listStarfish = new List<Starfish>();
        for (int i = 0; i < objArr.Length; i++)
        {
            Starfish _obj = objArr[i].GetComponent<Starfish>();
            if (_obj.GetParentBubble().GetRow() < nLastRow - nLimitRow)
            {
                continue;
            }
            _listStarfish.Add(_obj);
        }

        // Runs until the list of starfish is empty or the breed count is reached. Starfish with no
        // normal neighbour are dropped without adding to the count.
        while (true)
        {
            if (_listStarfish.Count <= 0)
            {
                break;
            }

            int nIndex = Random.Range(0, _listStarfish.Count);

            if (_listStarfish[nIndex] != null)
            {
                Bubble _obj = _listStarfish[nIndex].GetParentBubble();

                List<Bubble> _listNearBubble = GetNearNormalBubbleListStarter(_obj.GetRow(), _obj.GetCol(), 1);

                if (_listNearBubble.Count == 0)
                {
                    _listStarfish.Remove(_listStarfish[nIndex]);
                    continue;
                }

                int nRandom = Random.Range(0, _listNearBubble.Count);
                if (_listNearBubble[nRandom] != null)
                {
                    SwitchBaseToStarfish(_listNearBubble[nRandom]);
                }
                _listStarfish.Remove(_listStarfish[nIndex]);
                nCount++;
                if (nCount >= GlobalData.nStarfishBreedCount) break;
            }
        }
    }

    /// <summary>
    /// Nudges the bubbles within two hex steps of the cell where a bubble landed. Direct neighbours
    /// get push strength 1, and the second ring gets 2, which halves the force. The push direction
    /// is worked out from the box position of the landing cell.
    /// </summary>
    public void CheckPushBubble(int _nRow, int _nCol)
    {
        Vector3 pos = listBoxGrid[_nRow * nMaxCol + _nCol].GetComponent<RectTransform>().localPosition;

        // For an even row, each column test stops the offsets from going past the left or right
        // edge. The rows two above are probed only when the row is not 0.
        if (_nRow % 2 == 0)
        {
            if (_nRow != 0)
            {
                if (_nCol > 0)
                {
                    PushBubble(pos, _nRow - 1, _nCol - 1, 1);
                    PushBubble(pos, _nRow - 2, _nCol - 1, 2);
                }
                if (_nCol > 1)
                {
                    PushBubble(pos, _nRow - 1, _nCol - 2, 2);
                }
                if (_nCol < nMaxCol - 1)
                {
                    PushBubble(pos, _nRow - 1, _nCol, 1);
                    PushBubble(pos, _nRow - 2, _nCol + 1, 2);
                }
                if (_nCol < nMaxCol - 2)
                {
                    PushBubble(pos, _nRow - 1, _nCol + 1, 2);
                }
                PushBubble(pos, _nRow - 2, _nCol, 2);
            }

            if (_nCol > 0)
            {
                PushBubble(pos, _nRow, _nCol - 1, 1);
                PushBubble(pos, _nRow + 1, _nCol - 1, 1);
                PushBubble(pos, _nRow + 2, _nCol - 1, 2);
            }
            if (_nCol > 1)
            {
                PushBubble(pos, _nRow, _nCol - 2, 2);
                PushBubble(pos, _nRow + 1, _nCol - 2, 2);
            }

            if (_nCol < nMaxCol - 1)
            {
                PushBubble(pos, _nRow, _nCol + 1, 1);
                PushBubble(pos, _nRow + 1, _nCol, 1);
                PushBubble(pos, _nRow + 2, _nCol + 1, 2);
            }
            if (_nCol < nMaxCol - 2)
            {
                PushBubble(pos, _nRow, _nCol + 2, 2);
                PushBubble(pos, _nRow + 1, _nCol + 1, 2);
            }
            PushBubble(pos, _nRow + 2, _nCol, 2);
        }
        else
        {
            // For an odd row, the rows two above exist only from row 2 down, and the right edge
            // tests use nMaxCol - 2 and nMaxCol - 3 because odd rows are shifted right.
            if (_nRow > 1)
            {
                PushBubble(pos, _nRow - 2, _nCol, 2);
                if (_nCol > 0)
                {
                    PushBubble(pos, _nRow - 2, _nCol - 1, 2);
                }
                if (_nCol < nMaxCol - 2)
                {
                    PushBubble(pos, _nRow - 2, _nCol + 1, 2);
                }
            }

            if (_nCol > 0)
            {
                PushBubble(pos, _nRow, _nCol - 1, 1);
                PushBubble(pos, _nRow - 1, _nCol - 1, 2);
                PushBubble(pos, _nRow + 1, _nCol - 1, 2);
                PushBubble(pos, _nRow + 2, _nCol - 1, 2);
            }
            if (_nCol > 1)
            {
                PushBubble(pos, _nRow, _nCol - 2, 2);
            }

            if (_nCol < nMaxCol - 2)
            {
                PushBubble(pos, _nRow, _nCol + 1, 1);
                PushBubble(pos, _nRow - 1, _nCol + 2, 2);
                PushBubble(pos, _nRow + 1, _nCol + 2, 2);
                PushBubble(pos, _nRow + 2, _nCol + 1, 2);
            }
            if (_nCol < nMaxCol - 3)
            {
                PushBubble(pos, _nRow, _nCol + 2, 2);
            }

            PushBubble(pos, _nRow - 1, _nCol, 1);
            PushBubble(pos, _nRow - 1, _nCol + 1, 1);
            PushBubble(pos, _nRow + 1, _nCol, 1);
            PushBubble(pos, _nRow + 1, _nCol + 1, 1);
            PushBubble(pos, _nRow + 2, _nCol, 2);
        }
    }

    /// <summary>
    /// Pushes the bubble in the target cell if there is one and it is not flagged to pop. Ring 1
    /// uses force 16 and interval 300, and ring 2 halves both to 8 and 150. The direction is the
    /// normalised vector from the bubble to the landing box, and the bubble's own box is passed as
    /// its home position.
    /// </summary>
    static void PushBubble(Vector3 _BoxPosition, int _nRow, int _nCol, int _nSpace)
    {
        Box box = listBoxGrid[_nRow * nMaxCol + _nCol];
        Bubble obj = box.GetBubbleLink();

        float fPushForce = 16f;
        float fInterval = 300;

        if (_nSpace == 2)
        {
            fPushForce *= 0.5f;
            fInterval *= 0.5f;
        }

        if (obj != null && obj.GetPopFlag() == false)
        {
            Vector3 direction = (_BoxPosition - obj.GetComponent<RectTransform>().localPosition).normalized;
            obj.PushBubbleStartRoutine(box.GetComponent<RectTransform>(), direction, fPushForce, fInterval);
        }
    }

    /// <summary>
    /// Resets the counter of bubbles fired in the clear-out, then runs the firing sequence over
    /// several frames.
    /// </summary>
    public void ClearShootBubble()
    {
        nClearShootCount = 0;

        StartCoroutine(ClearShootBubbleStartRoutine());
    }

    /// <summary>
    /// Clears out what the player has left over at the end of a level, in order. It removes the
    /// extra catapult bubbles, fires the remaining shots, then every full skill gauge, then at most
    /// one shell-box bubble. There is a 0.1 s pause between shots, and each bubble fired adds one
    /// to nClearShootCount.
    /// </summary>
    IEnumerator ClearShootBubbleStartRoutine()
    {
        if (Catapult.Instance.GetCatapultExtraBubble() != null)
        {
            Destroy(Catapult.Instance.GetCatapultExtraBubble().gameObject);
        }
        // Destroying the second extra bubble gives its shot back to the shoot count, so it is
        // fired in the loop below.
        if (Catapult.Instance.GetCatapultExtraBubble2() != null)
        {
            PlayerManager.Instance.IncreaseShootCount(1);
            Destroy(Catapult.Instance.GetCatapultExtraBubble2().gameObject);
        }
        if (PlayerManager.Instance.GetShowCount() != 0)
        {
            // Fires one clear-shoot bubble whenever the catapult is empty and lowers both counters
            // each time. It keeps going while the shoot count is zero or more.
            while (PlayerManager.Instance.GetShootCount() >= 0)
            {
                if (Catapult.Instance.GetCatapultBubble() == null)
                {
                    Catapult.Instance.CreateClearShootBubble();

                    if (Catapult.Instance.GetCatapultBubble() != null)
                    {
                        nClearShootCount++;

                        Catapult.Instance.GetCatapultBubble().BubbleClearShoot(false);

                        PlayerManager.Instance.DecreaseShootCount(1);
                        PlayerManager.Instance.DecreaseShowCount(1);

                        Catapult.Instance.ClearCatapultBubble();
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }
        }

        // Checks the four skill slots. Each one enabled for the level with a full gauge is reset
        // and fires a skill bubble whose colour is the slot index cast to BubbleColor.
        for (int i = 0; i < 4; i++)
        {
            if (LevelData.GetSkill(i) && SkillManager.Instance.GetSkillGage(i) >= SkillManager.Instance.GetSkillGageMax(i))
            {
                SkillManager.Instance.ResetSkillGage(i);

                if (Catapult.Instance.GetCatapultBubble() == null)
                {
                    Catapult.Instance.CreateClearShootBubbleSkill((BubbleColor)i);
                    if (Catapult.Instance.GetCatapultBubble() != null)
                    {
                        nClearShootCount++;

                        Catapult.Instance.GetCatapultBubble().BubbleClearShoot(true);

                        Catapult.Instance.ClearCatapultBubble();
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }
        }

        // Fires a single shell-box bubble and stops. It retries every 0.1 s while the catapult is
        // busy and the shell box still reports it can be cleared.
        while (ShellBox.Instance.IsShellBoxClear())
        {
            if (Catapult.Instance.GetCatapultBubble() == null)
            {
                Catapult.Instance.CreateClearShellBox();
                if (Catapult.Instance.GetCatapultBubble() != null)
                {
                    nClearShootCount++;

                    Catapult.Instance.GetCatapultBubble().BubbleClearShellBox();

                    Catapult.Instance.ClearCatapultBubble();
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
