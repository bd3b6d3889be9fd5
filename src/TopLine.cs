/*
 * Spawns a row of quill prefabs as children of this object when the bubble field's last row
 * reaches BubbleManager.nLimitRow. It asks them to remove themselves when the row moves back past
 * the limit or the game is cleared. bUpdate records whether a row is showing, so each showing
 * spawns quills once.
 */
using UnityEngine;

//! @class TopLine
//! @brief top of game ui curtain
public class TopLine : MonoBehaviour
{
    // Use this for initialization
    private GameObject objQuill;
    void Awake()
    {
        objQuill = Resources.Load("Prefabs/Ingame/quill", typeof(GameObject)) as GameObject;
    }

    bool bUpdate;
    float fGap = 64.0f;

    // Update is called once per frame
    void Update()
    {
        if (BubbleManager.Instance != null && GameManager.Instance != null)
        {
            if (GameManager.GetGameState() == GameManager.GameState.GameClear)
            {
                // Every frame of GameClear calls DestroyQuillStart on each child, which must carry
                // a Quill component; bUpdate is left unchanged.
                for(int nIndex=0; nIndex<transform.childCount; ++nIndex)
                {
                    transform.GetChild(nIndex).gameObject.GetComponent<Quill>().DestroyQuillStart();
                }
            }
            else
            {
                // show quill
                int nLastRow = BubbleManager.Instance.GetCurrentLastRow();

                // Showing needs the last row at or under the limit, the scroll ready, and one of
                // the listed states. The GameClearShoot check below shows the row whatever the
                // last row is.
                if (nLastRow <= BubbleManager.nLimitRow && bUpdate == false && BubbleManager.bScrollReady == true)
                {
                    if (GameManager.GetGameState() == GameManager.GameState.Ready || GameManager.GetGameState() == GameManager.GameState.GameClear || GameManager.GetGameState() == GameManager.GameState.GameClearDrop)
                    {
                        bUpdate = true;
                        ShowQuill();
                    }
                }
                
                if (GameManager.GetGameState() == GameManager.GameState.GameClearShoot && bUpdate == false && BubbleManager.bScrollReady == true)
                {
                    bUpdate = true;
                    ShowQuill();
                }

                // destroy quill
                if (nLastRow > BubbleManager.nLimitRow && bUpdate == true && GameManager.GetGameState() != GameManager.GameState.GameClearShoot)
                {
                    bUpdate = false;
                    for (int nIndex = 0; nIndex < transform.childCount; ++nIndex)
                    {
                        transform.GetChild(nIndex).gameObject.GetComponent<Quill>().DestroyQuillStart();
                    }
                }
            }
        }
    }

    void ShowQuill()
    {
        float fStartX = -544.0f;
        // Stepping from -544 to 544 by 64 gives 18 quills: -544 + 17 * 64 = 544.
        while (fStartX <= 544.0f)
        {
            Vector3 newPos = new Vector3(fStartX, 0f, 0f);
            
            GameObject newObj;
            newObj = Instantiate(objQuill);
            // Each instance is parented first, then given unit local scale and its position, so
            // both apply in this object's local space.
            newObj.transform.SetParent(this.transform);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = newPos;

            fStartX += fGap;
        }
    }
}
