/*
 * Counts shells toward GlobalData.nShellBoxNum, persists the count under the PlayerPrefs key
 * ShellBoxCount, and draws it as a cover image whose fill shrinks as the count grows. While the
 * box is full, Update spawns an effect every half second. OpenShellBox places a clam at a given
 * position and, after 0.5 s, adds a touch button unless the box is already marked opened.
 * ClickShellBox then draws a weighted gift, grants items or gold, resets and saves the count, and
 * marks the box opened. The open state must be cleared before the next OpenShellBox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;

public class ShellBox : MonoBehaviour {

	/// <summary>
	/// Set only by InitInstance. With no Awake here, Instance stays null until some caller runs
	/// InitInstance.
	/// </summary>
	private static ShellBox s_Instance = null;
	public static ShellBox Instance
	{
		get {
			return s_Instance;
		}
	}
	
	// Update is called once per frame
	void Update () {
        // The cover fill shrinks as shells accumulate: with 50 of 200 shells it is 1 - 0.25 =
        // 0.75.
        float fFillAmount = 1.0f - ((float)nShellBoxCount / (float)GlobalData.nShellBoxNum);
        imgShellBoxCover.fillAmount = fFillAmount;

        if (GlobalData.nShellBoxNum <= nShellBoxCount)
        {
            // The timer advances only while the box is full. Subtracting the delay keeps leftover
            // time (0.53 s becomes 0.03 s), so spawns stay about 0.5 s apart.
            fFullEffectTimer += Time.deltaTime;
            if(fFullEffectTimer >= fFullEffectDelay)
            {
                fFullEffectTimer -= fFullEffectDelay;
                GameObject newObj = Instantiate(objShellBoxEffect, objShellBoxEffectParent);
                Animator objAnimator = newObj.GetComponent<Animator>();
                objAnimator.enabled = true;
                // Each effect is destroyed after the length of its Animator's current state on
                // layer 0.
                Destroy(newObj, objAnimator.GetCurrentAnimatorStateInfo(0).length);
            }
        }
    }

	public static bool IsInstance()
	{
		return (s_Instance) ? true : false;
	}

	/// <summary>
	/// Must be called explicitly before Instance is usable. A second caller destroys its own
	/// GameObject.
	/// </summary>
	public void InitInstance()
	{
		if( s_Instance == null )
		{
			s_Instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	public void Init()
	{
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts empty. The loaded
        // value is not clamped here.
        nShellBoxCount = PlayerPrefs.GetInt("ShellBoxCount");
        animatorShellBoxBG.enabled = false;
        imgShellBoxBG.transform.localScale = Vector3.one;
    }

    public void AddShellBox(int _nCount = 1)
    {
        // During a stage clear no shells are added, but the clamp below still runs.
        if(!GlobalData.bClearStage)
        {
            nShellBoxCount += _nCount;

            // Caps this effect at five live children under the effect parent. The full-box effect
            // in Update has no such cap.
            if (5 > objShellBoxEffectParent.childCount)
            {
                GameObject newObj = Instantiate(objShellBoxEffect, objShellBoxEffectParent);
                Animator objAnimator = newObj.GetComponent<Animator>();
                objAnimator.enabled = true;
                Destroy(newObj, objAnimator.GetCurrentAnimatorStateInfo(0).length);
            }
        }

        // Clamps the count: with a maximum of 200, 199 plus 3 gives 202 and is stored as 200. Only
        // SaveShellBox or ResetShellBoxCount write the count to PlayerPrefs.
        if (nShellBoxCount > GlobalData.nShellBoxNum)
        {
            nShellBoxCount = GlobalData.nShellBoxNum;
        }
    }

    public void ResetShellBoxCount()
    {
        nShellBoxCount = 0;
        PlayerPrefs.SetInt("ShellBoxCount", nShellBoxCount);
    }

    /// <summary>
    /// Writes the count as given, with no clamp or save.
    /// </summary>
    public void SetShellBoxCount(int _nCount)
    {
        nShellBoxCount = _nCount;
    }

    public int GetShellBoxCount()
    {
        return nShellBoxCount;
    }

    public void SaveShellBox()
    {
        PlayerPrefs.SetInt("ShellBoxCount", nShellBoxCount);
    }

    public bool IsShellBoxClear()
    {
        if(GlobalData.nShellBoxNum <= nShellBoxCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ClickShellBox sets this to true. Callers must set it back to false before the next
    /// OpenShellBox, or ShowTouch will not create the touch button.
    /// </summary>
    public void SetOpenCompletShellBox(bool _bOpenComplet)
    {
        bOpenShellBox = _bOpenComplet;
    }

    public bool IsOpenCompletShellBox()
    {
        return bOpenShellBox;
    }
    
    /// <summary>
    /// Must run before ClickShellBox, which uses the animator, reward image and position stored
    /// here. The clam prefab must contain clam_open/clam_result02 with an Image, or the lookup
    /// throws.
    /// </summary>
    public void OpenShellBox(Vector3 _vPosition)
    {
        vIngameShellBoxPosition = _vPosition;
        
        GameObject newObj = Instantiate(Resources.Load("Prefabs/Ingame/clam_result", typeof(GameObject)), this.transform) as GameObject;
        newObj.transform.position = _vPosition;

        aniIngameShellBox = newObj.GetComponent<Animator>();
        aniIngameShellBox.enabled = true;
        imgIngameShellBoxReward = newObj.transform.Find("clam_open").transform.Find("clam_result02").GetComponent<Image>();

        StartCoroutine(ShowTouch(0.5f));
    }

    public void ClickShellBox()
    {
        aniIngameShellBox.Play("clam_result02");

        int nStage = 14;
        int nTotalWeight = 0;
        int nStartWeight = 0;
        // Below level 14, gift indices 0 to 2 are left out of both the total and the draw.
        if (GlobalData.nCurrentLevel < nStage)
        {
            nStartWeight = 3;
        }

        for (int nIndex = nStartWeight; nIndex < SOLVITIX.ShellBoxData.MAX_CNT; ++nIndex)
        {
            nTotalWeight += SOLVITIX.ShellBoxData.GetGiftChance(nIndex);
        }

        // The integer Random.Range excludes the maximum, so the roll runs from 0 to total - 1.
        int nWeight = UnityEngine.Random.Range(0, nTotalWeight);

        int nSelectGift = 0;
        nStartWeight = 0;
        if (GlobalData.nCurrentLevel < nStage)
        {
            nStartWeight = 3;
        }

        // Walks the same index range as the total and subtracts each chance until the roll falls
        // inside one. With chances 5, 5, 5, 40, 60 and a roll of 12: 12 - 5 = 7, 7 - 5 = 2, and 2
        // < 5 picks index 2. With a total of 0 the roll is 0, so the last index in range is
        // chosen.
        for (int nIndex = nStartWeight; nIndex < SOLVITIX.ShellBoxData.MAX_CNT; ++nIndex)
        {
            nSelectGift = nIndex;
            int nChance = SOLVITIX.ShellBoxData.GetGiftChance(nIndex);
            if (nWeight < nChance)
            {
                break;
            }
            else
            {
                nWeight -= nChance;
            }
        }
        

        SOLVITIX.ShellBoxData.eType giftType = SOLVITIX.ShellBoxData.GetGiftType(nSelectGift);

        GameObject newObj = Instantiate(Resources.Load("Prefabs/Ingame/ef_combo_high", typeof(GameObject)), objShellBoxEffectParent) as GameObject;
        newObj.transform.position = vIngameShellBoxPosition;
        Animator objAnimator = newObj.GetComponent<Animator>();
        objAnimator.enabled = true;
        Destroy(newObj, objAnimator.GetCurrentAnimatorStateInfo(0).length);

        StartCoroutine(ShellBoxOpenSound(0.75f));
        // Types ITEM1 to ITEM3 add items and save; any other gift type pays gold.
        if (giftType == SOLVITIX.ShellBoxData.eType.ITEM1)
        {
            SOLVITIX.Item.AddCnt(SOLVITIX.Item.eItem.ITEM1, SOLVITIX.ShellBoxData.GetGiftQty(nSelectGift));
            SOLVITIX.Item.Save();
            imgIngameShellBoxReward.sprite = sprRewardItem1;
        }
        else if (giftType == SOLVITIX.ShellBoxData.eType.ITEM2)
        {
            SOLVITIX.Item.AddCnt(SOLVITIX.Item.eItem.ITEM2, SOLVITIX.ShellBoxData.GetGiftQty(nSelectGift));
            SOLVITIX.Item.Save();
            imgIngameShellBoxReward.sprite = sprRewardItem2;
        }
        else if (giftType == SOLVITIX.ShellBoxData.eType.ITEM3)
        {
            SOLVITIX.Item.AddCnt(SOLVITIX.Item.eItem.ITEM3, SOLVITIX.ShellBoxData.GetGiftQty(nSelectGift));
            SOLVITIX.Item.Save();
            imgIngameShellBoxReward.sprite = sprRewardItem3;
        }
        else
        {
            SOLVITIX.User.GOLD += SOLVITIX.ShellBoxData.GetGiftQty(nSelectGift);
            SOLVITIX.User.Save();
            imgIngameShellBoxReward.sprite = sprRewardGold;

            StartCoroutine(ShowGoldText(0.9f, nSelectGift));
        }

        // Marking the box opened here also stops a pending ShowTouch from creating its button when
        // the click comes within 0.5 s.
        ResetShellBoxCount();
        SetOpenCompletShellBox(true);
        if (objTouchButton != null)
        {
            Destroy(objTouchButton);
        }
    }

    IEnumerator ShowGoldText(float _fDelay, int _nSelectGift)
    {
        yield return new WaitForSeconds(_fDelay);

        GameObject objShellBoxQty = Instantiate(Resources.Load("Prefabs/Ingame/ef_shellbox_bonus", typeof(GameObject)), this.transform) as GameObject;
        objShellBoxQty.transform.Find("Text_WhaleScore").transform.Find("Text_Score3").GetComponent<Text>().text = "+" + SOLVITIX.ShellBoxData.GetGiftQty(_nSelectGift).ToString();
        // The downward shift is written into the stored position, so it stays 1 unit lower until
        // the next OpenShellBox.
        vIngameShellBoxPosition.y += -1.0f;
        objShellBoxQty.transform.position = vIngameShellBoxPosition;
        Animator objAnimator_ = objShellBoxQty.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objShellBoxQty, objAnimator_.GetCurrentAnimatorStateInfo(0).length);
    }

    IEnumerator ShowTouch(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);

        if (IsOpenCompletShellBox() == false)
        {
            objTouchButton = Instantiate(objTouchButtonPrefab, this.transform);
            objTouchButton.transform.position = vIngameShellBoxPosition + new Vector3(0.0f, -0.3f, 0.0f);
            objTouchButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Plays the first sound at once and the second after the delay.
    /// </summary>
    IEnumerator ShellBoxOpenSound(float _fDleay)
    {
        Sound.PlayEff(Sound.eType.FX_SWALLOW, false);

        yield return new WaitForSeconds(_fDleay);
        Sound.PlayEff(Sound.eType.FX_PLUS_BUBBLE, false);
    }

    public Image imgShellBoxCover;
    public Animator animatorShellBoxBG;
    public Image imgShellBoxBG;
    private int nShellBoxCount;
    public Transform objShellBoxEffectParent;
    public GameObject objShellBoxEffect;
    private bool bOpenShellBox;

    private GameObject objIngameShellBox;
    private Animator aniIngameShellBox;
    private Image imgIngameShellBoxReward;
    private Vector3 vIngameShellBoxPosition;


    public Sprite sprRewardItem1;
    public Sprite sprRewardItem2;
    public Sprite sprRewardItem3;
    public Sprite sprRewardGold;

    public GameObject objTouchButtonPrefab;
    private GameObject objTouchButton;

    private float fFullEffectTimer = 0.0f;
    /// <summary>
    /// Interval between full-box effects in Update.
    /// </summary>
    private float fFullEffectDelay = 0.5f;
}
