/*
 * Tracks the player's counters for a level: shots left, the bubble count shown to the player,
 * moves made, rescue bubbles remaining, a pending plus-or-minus adjustment, item flags and a hurry
 * state. Init must run after LevelData is ready, since it seeds the shot and shown counts from the
 * level limit and loads the effect prefabs. Callers queue changes with AddPlusMinusCount and apply
 * them with ShowPlusMinus, which adjusts both counters, plays a number popup and clears the queue.
 * Jellyfish helpers spawn a jellyfish under some conditions, and AddBubble_Jellyfish grants a
 * random number of extra bubbles with a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerManager : MonoBehaviour
{
	// 인스턴스 선언
	private static PlayerManager s_Instance = null;

	// 프로퍼티 형태로 외부에 노출됨
	public static PlayerManager Instance
	{
		get
		{
			return s_Instance;
		}
	}

	public static bool IsInstance()
	{
		return (s_Instance) ? true : false;
	}

	// 인스턴스 초기화
	public void InitInstance()
	{
		// Same singleton rule as the other managers: the first instance wins, and later copies
		// destroy their GameObject.
		if (s_Instance == null)
		{
			s_Instance = this;
		}
		else
			Destroy(this.gameObject);
	}

	// 발사 가능 횟수
	private int nShootCount = 0;
	// 보여지고 있는 버블의 수
	private int nShowBubbleCount = 0;
	// 이동한 횟수
	private int nMoveCount = 0;

	// 초기 구출버블의 수
	private int nRescueMaxCount = 0;
	// 구출해야 할 버블의 수
	private int nRescueCount = 0;

	// 차이 이펙트
	private int nPlusMinusCount = 0;
	private GameObject objPlusMinus;
	private GameObject objPlusMinusParent;
	public Sprite sprPlus, sprMinus;

	//아이템 사용
	private bool bItemSuperGuide = false;	// 슈퍼 가이드
	private bool bItemExtraBubble = false;	// 엑스트라 버블

	// 허투루
	private bool bHurry = false;
	private GameObject objHurryUp;

	// 해파리
	private GameObject objJellyfish;

	public void Init()
	{
		// Shot and shown counts start equal, but separate methods change them, so they can drift
		// apart.
		nShootCount = LevelData.GetLimitCount();
		nShowBubbleCount = nShootCount;

		bItemSuperGuide = false;
		bItemExtraBubble = false;

		nMoveCount = 0;

		objPlusMinus = (GameObject)Resources.Load("Prefabs/Ingame/ef_plusminus2", typeof(GameObject));
		objPlusMinusParent = GameObject.Find("Img_Count");

		objHurryUp = (GameObject)Resources.Load("Prefabs/Ingame/ef_hurryup", typeof(GameObject));
		objJellyfish = (GameObject)Resources.Load("Prefabs/character/jellyfish", typeof(GameObject));
		bHurry = false;
	}

	// 남아있는 구출해야 할 버블의 개수
	// _bMaxCount : true - 초기의 구출 버블 개수 기록
	//              false - 현재 남아있는 버블 개수 체크
	public int CheckRescueCount(bool _bMaxCount = false)
	{
		nRescueCount = 0;

		// Recounts from scratch on each call by scanning every object tagged Bubble, so the result
		// replaces any value lowered by RescueSuccess.
		GameObject[] objBobbles = GameObject.FindGameObjectsWithTag("Bubble");
		foreach (GameObject objBubble in objBobbles)
		{
			Bubble script = objBubble.GetComponent<Bubble>();
			// Rescue types form a contiguous range of BubbleType, from RescueRed up to but not
			// including RescueMax.
			if ((int)script.GetBubbleType() >= (int)BubbleType.RescueRed &&
			    (int)script.GetBubbleType() < (int)BubbleType.RescueMax)
			{
				nRescueCount++;
			}
		}

		if (_bMaxCount)
		{
			// Passing true also records this count as the starting total that GetRescueMaxCount
			// returns.
			nRescueMaxCount = nRescueCount;
		}

		return nRescueCount;
	}

	public void RescueSuccess()
	{
		// Lowers the cached count without rescanning the scene.
		nRescueCount--;
	}

	public void ShowPlusMinus()
	{
		// A zero total skips both counters and the popup, but the queue is still reset below.
		if (GetPlusMinusCount() != 0)
		{
			IncreaseShowCount(GetPlusMinusCount());
			IncreaseShootCount(GetPlusMinusCount());

			ShowPlusMinusEffect(GetPlusMinusCount());
		}

		ResetPlusMinus();
	}

	// 플러스,마이너스 이펙트 출력
	private void ShowPlusMinusEffect(int _nCount)
	{
		GameObject objParticle;
		// Created under the Img_Count object found in Init.
		objParticle = Instantiate(objPlusMinus, objPlusMinusParent.transform);

		GameObject objPopup = objParticle.transform.Find("ef_plusminus").gameObject;
		GameObject objScore00 = objPopup.transform.Find("number00").gameObject;
		GameObject objScore01 = objPopup.transform.Find("number01").gameObject;
		GameObject objScore02 = objPopup.transform.Find("number02").gameObject;

		objScore00.SetActive(false);
		objScore01.SetActive(false);
		objScore02.SetActive(false);

		// Zero leaves the prefab's base sprite unchanged and plays no sound.
		if (_nCount > 0)
		{
			objPopup.transform.Find("base").GetComponent<Image>().sprite = sprPlus;
			SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_PLUS_BUBBLE);
		}
		else if (_nCount < 0)
		{
			objPopup.transform.Find("base").GetComponent<Image>().sprite = sprMinus;
			SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_MINUS_BUBBLE);
		}

		// From here on only the magnitude is shown; the sign is carried by the base sprite.
		_nCount = Mathf.Abs(_nCount);

		// Values under 10 use the single digit on number00. Larger values are split into tens and
		// ones: 23 puts sprite 2 on number01 and sprite 3 on number02.
		if (_nCount < 10)
		{
			objScore00.SetActive(true);
			objScore00.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount);
		}
		else
		{
			objScore01.SetActive(true);
			objScore01.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount / 10);
			objScore02.SetActive(true);
			objScore02.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount % 10);
		}

		Animator anim = objParticle.transform.GetChild(0).GetComponent<Animator>();
		anim.enabled = true;
		// Lifetime is the length of the animator's current state, read right after the animator is
		// enabled.
		Destroy(objParticle, anim.GetCurrentAnimatorStateInfo(0).length);
	}

	public void ShowContinuePlus(int _nPlusBubble)
	{
		// Raises a negative shot count back up to -1 one step at a time before adding the bonus.
		// For example, -3 reaches -1 after two steps, then a bonus of 5 gives 4. Each step also
		// raises the shown count.
		while (GetShootCount() < -1)
		{
			IncreaseShowCount(1);
			IncreaseShootCount(1);
		}

		IncreaseShowCount(_nPlusBubble);
		IncreaseShootCount(_nPlusBubble);

		ShowPlusMinusEffect(_nPlusBubble);
	}

	public void ShowHurryUp()
	{
		bHurry = true;

		GameObject objParticle;
		// Created under the catapult UI with its scale reset to 1, and removed after the length of
		// the ef_hurry animator's current state.
		objParticle = Instantiate(objHurryUp, GlobalData.objGameUICatapult.transform);
		objParticle.transform.localScale = Vector3.one;

		objParticle.transform.SetParent(GlobalData.objGameUICatapult.transform);
		GameObject objPopup = objParticle.transform.Find("ef_hurry").gameObject;

		Animator anim = objPopup.GetComponent<Animator>();
		anim.enabled = true;
		Destroy(objParticle.gameObject, anim.GetCurrentAnimatorStateInfo(0).length);
	}

	public void CreateJellyfish()
	{
		// A jellyfish can only appear when the shown count is from 2 up to nJellyfishMinBubble
		// inclusive.
		if (GetShowCount() > GlobalData.nJellyfishMinBubble ||
            GetShowCount() <= 1)
		{
			return;
		}

		int nVal = 0;
		// Range(0, 100) yields 0 to 99, and the spawn goes ahead when the roll is at or below
		// nJellyfishProbability. A value of 9 lets 10 of the 100 rolls through.
		nVal = UnityEngine.Random.Range(0, 100);

		if (nVal > GlobalData.nJellyfishProbability)
		{
			return;
		}

		GameObject objJelly = Instantiate(objJellyfish, GlobalData.objJellyfishUI.transform);
		bool bRight = false;
		// Range(0, 2) yields 0 or 1, giving an even chance of either direction.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			bRight = true;
		}
		objJelly.GetComponent<Jellyfish>().InitJellyfish(bRight);
	}

	public void AddBubble_Jellyfish(Vector3 _vPosition)
	{
		// The integer Range excludes its upper bound, so the +1 makes the grant run from 1 to
		// nJellyfishAddBubble.
		int nVal = UnityEngine.Random.Range(0, GlobalData.nJellyfishAddBubble) + 1;

		IncreaseShowCount(nVal);
		IncreaseShootCount(nVal);

        ShowJellyfishPlusEffect(nVal, _vPosition);
	}

    public void ShowJellyfishPlusEffect(int _nCount, Vector3 _vPosition)
    {
        GameObject objParticle;
        objParticle = Instantiate(objPlusMinus, objPlusMinusParent.transform);
        // Unlike ShowPlusMinusEffect, this popup is moved to the given world position plus 0.7
        // upward and always shows the plus sprite.
        objParticle.transform.position = _vPosition + new Vector3(0f, 0.7f, 0f);

        GameObject objPopup = objParticle.transform.Find("ef_plusminus").gameObject;
        GameObject objScore00 = objPopup.transform.Find("number00").gameObject;
        GameObject objScore01 = objPopup.transform.Find("number01").gameObject;
        GameObject objScore02 = objPopup.transform.Find("number02").gameObject;

        objScore00.SetActive(false);
        objScore01.SetActive(false);
        objScore02.SetActive(false);

        objPopup.transform.Find("base").GetComponent<Image>().sprite = sprPlus;
        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_PLUS_BUBBLE);

        _nCount = Mathf.Abs(_nCount);

        if (_nCount < 10)
        {
            objScore00.SetActive(true);
            objScore00.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount);
        }
        else
        {
            objScore01.SetActive(true);
            objScore01.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount / 10);
            objScore02.SetActive(true);
            objScore02.GetComponent<Image>().sprite = ScoreManager.Instance.GetScoreSprite(_nCount % 10);
        }

        Animator anim = objParticle.transform.GetChild(0).GetComponent<Animator>();
        anim.enabled = true;
        Destroy(objParticle, anim.GetCurrentAnimatorStateInfo(0).length);
    }

	// Get / Set ---------
	public int GetRescueCount()
	{
		return nRescueCount;
	}

	public int GetRescueMaxCount()
	{
		return nRescueMaxCount;
	}

	// 클리어 슛 횟수
	public int GetShootCount()
	{
		return nShootCount;
	}

	// 보여지는 버블 수
	public int GetShowCount()
	{
        // The shown count is clamped at 0, while GetShootCount returns the raw value, which can be
        // negative.
        if (nShowBubbleCount < 0)
        {
            return 0;
        }

        return nShowBubbleCount;
	}

	public void DecreaseShootCount(int _nSpend = 1)
	{
		nShootCount -= _nSpend;
	}

	public void IncreaseShootCount(int _nIncrease = 1)
	{
		nShootCount += _nIncrease;
	}

	public void DecreaseShowCount(int _nSpend = 1)
	{
		nShowBubbleCount = nShowBubbleCount - _nSpend;
	}

	public void IncreaseShowCount(int _nIncrease = 1)
	{
		nShowBubbleCount += _nIncrease;
	}

	public void SetItemSuperGuide(bool _bUseItem)
	{
		bItemSuperGuide = _bUseItem;
		// Also pushes the new flag to the catapult UI, so UIUpdaterCatapult.Instance must exist
		// when this is called.
		UIUpdaterCatapult.Instance.CatapultChangeSuperGuide(bItemSuperGuide);
	}

	public bool GetItemSuperGuide()
	{
		return bItemSuperGuide;
	}

	public void SetItemExtraBubble(bool _bUseItem)
	{
		bItemExtraBubble = _bUseItem;
	}

	public bool GetItemExtraBubble()
	{
		return bItemExtraBubble;
	}

	public int GetMoveCount()
	{
		return nMoveCount;
	}

	// 이동횟수 추가
	public void AddMoveCount()
	{
		nMoveCount++;
	}

	// 플러스 마이너스
	public void ResetPlusMinus()
	{
		nPlusMinusCount = 0;
	}

	public void AddPlusMinusCount(int _nCount)
	{
		nPlusMinusCount += _nCount;
	}

	public int GetPlusMinusCount()
	{
		return nPlusMinusCount;
	}

	public void SetHurryUp(bool _bool)
	{
		bHurry = _bool;
	}

	public bool GetHurryUp()
	{
		return bHurry;
	}
}
