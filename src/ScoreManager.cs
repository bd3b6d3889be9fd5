/*
 * Holds the running score and shows floating score popups built from digit sprites. Init resets
 * the score and loads the two popup prefabs. IncreaseScore by pop type maps each type to a
 * GlobalData point value, and IncreaseComboScore adds a capped combo bonus. AddScoreObject starts
 * a delayed popup that uses a two-digit or three-digit prefab depending on the score's size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	// 인스턴스 선언
	private static ScoreManager s_Instance = null;

	// 프로퍼티 형태로 외부에 노출됨
	public static ScoreManager Instance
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
		if (s_Instance == null)
		{
			s_Instance = this;
		}
		else
			Destroy(this.gameObject);
	}

	private int nCurrentScore = 0;
	private GameObject objScore;
	private GameObject objScore3;

	private Vector3 vObjScoreSize = new Vector3(0.75f, 0.75f, 0.75f);
	private Vector3 vObjScoreSize3 = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Digit sprites indexed 0 to 9; every digit lookup here and in PlayerManager reads this array.
    /// </summary>
    public Sprite[] imgScore = new Sprite[10];
	public Sprite imgPlus;

	public void Init()
	{
		nCurrentScore = 0;
		objScore = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_string_new2", typeof(GameObject));
		objScore3 = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_string2", typeof(GameObject));
	}

	public void IncreaseScore(int _nScore)
	{
		nCurrentScore += _nScore;
	}

	public int IncreaseScore(BubblePopType _Type)
	{
		switch (_Type)
		{
			// Pop and Skill share the same value. A type not listed adds nothing and returns 0.
			case BubblePopType.Pop:
			case BubblePopType.Skill:
				{
					IncreaseScore(GlobalData.nBubblePopScore);
					return GlobalData.nBubblePopScore;
				}
			case BubblePopType.Drop:
				{
					IncreaseScore(GlobalData.nBubbleDropScore);
					return GlobalData.nBubbleDropScore;
				}
			case BubblePopType.ClearShoot:
				{
					IncreaseScore(GlobalData.nBubbleSettlingScore);
					return GlobalData.nBubbleSettlingScore;
				}
			case BubblePopType.ClearShootSkill:
				{
					IncreaseScore(GlobalData.nSkillScore);
					return GlobalData.nSkillScore;
				}
		}

		return 0;
	}

	public void IncreaseComboScore(int _nCombo)
	{
        int nCombo = _nCombo;
        // The bonus is (combo - 1) times nComboBonusScore, with combo capped at 10. A combo of 1
        // adds 0, and a combo of 15 adds 9 times the bonus.
        if (nCombo > 10)
        {
            nCombo = 10;
        }

		IncreaseScore((nCombo - 1) * GlobalData.nComboBonusScore);
	}

	public int GetCurrentScore()
	{
		return nCurrentScore;
	}

	// 점수 획득 이펙트
	public void AddScoreObject(int _nScore, Vector3 _vPosition, float _fDelay = 0f)
	{
		// 스킬없어짐
		if (SkillManager.Instance.GetSkillCode() == 11111)
		{
			return;
		}

		StartCoroutine(ShowScoreEffect(_nScore, _vPosition, _fDelay));
	}

	IEnumerator ShowScoreEffect(int _nScore, Vector3 _vPosition, float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);

		if (_nScore < 100)
		{
			GameObject objParticle;
			objParticle = Instantiate(objScore, _vPosition, this.transform.rotation);

			GameObject objPopup;
			objPopup = objParticle.transform.Find("ef_combo_string_new").gameObject;

			// Two-digit split for scores under 100: 57 gives 5.7, truncated to 5, and 57 % 10 = 7.
			ChangeImage(objPopup.transform.Find("ef_combo_string02").gameObject, (int)(_nScore / 10f));
			ChangeImage(objPopup.transform.Find("ef_combo_string01").gameObject, _nScore % 10);

			// The popup is spawned at _vPosition, then moved under the score effect layer before
			// its scale is set.
			objParticle.transform.SetParent(GlobalData.objGameUIScoreEffect.transform);
			objParticle.transform.localScale = vObjScoreSize;

			Animator anim = objPopup.GetComponent<Animator>();
			anim.enabled = true;
			Destroy(objParticle, anim.GetCurrentAnimatorStateInfo(0).length);
		}
		else
		{
			GameObject objParticle;
			objParticle = Instantiate(objScore3, _vPosition, this.transform.rotation);

			GameObject objPopup;
			objPopup = objParticle.transform.Find("ef_combo_string").gameObject;

			int nNum;
			// Three-digit split: 340 gives 340 / 100 = 3, then 40 / 10 = 4, then 340 % 10 = 0.
			nNum = _nScore / 100;
			ChangeImage(objPopup.transform.Find("ef_combo_string02").gameObject, nNum);

			nNum = (_nScore % 100) / 10;
			ChangeImage(objPopup.transform.Find("ef_combo_string01").gameObject, nNum);

			ChangeImage(objPopup.transform.Find("ef_combo_string00").gameObject, _nScore % 10);

			objParticle.transform.SetParent(GlobalData.objGameUIScoreEffect.transform);
			objParticle.transform.localScale = vObjScoreSize3;

			Animator anim = objPopup.GetComponent<Animator>();
			anim.enabled = true;
			Destroy(objParticle, anim.GetCurrentAnimatorStateInfo(0).length);
		}
	}

	private void ChangeImage(GameObject _objImage, int _nNum)
	{
		_objImage.GetComponent<Image>().sprite = imgScore[_nNum];
	}

	private void ChangeImagePlus(GameObject _objImage)
	{
		_objImage.GetComponent<Image>().sprite = imgPlus;
		_objImage.GetComponent<Image>().SetNativeSize();
	}

	public Sprite GetScoreSprite(int _nNumber)
	{
		return imgScore[_nNumber];
	}

	public Sprite GetScoreSpritePlus()
	{
		return imgPlus;
	}
}
