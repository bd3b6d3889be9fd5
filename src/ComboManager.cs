/*
 * Counts consecutive combo hits and spawns short-lived UI effects that show the count.
 * InitInstance registers the singleton. Init must run before any effect is shown, because it
 * resets the count, reads the anchor position and loads the prefabs. Callers change the count
 * through ComboProcess or the increase and reset methods, then call ShowComboEffect. It picks
 * prefabs and sprites by the count and starts coroutines that instantiate them under
 * GlobalData.objGameUICombo and destroy them after their first animation state's length.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ComboManager : MonoBehaviour
{
    private static ComboManager s_Instance = null;
    /// <summary>
    /// Current streak: set to zero by Init, ResetCombo and ComboType.False, and raised by whatever
    /// amount IncreaseCombo receives.
    /// </summary>
    int nComboCount;
    Vector3 vComboEffectPosition;
    GameObject objComboLow;
    GameObject objComboHigh;
    GameObject objComboText;
    /// <summary>
    /// Only the most recently spawned effects are kept here, since each coroutine overwrites these
    /// fields.
    /// </summary>
    GameObject objCurrentPopEffect;
    GameObject objCurrentTextEffect;
    public Sprite[] sprComboText;

    public Sprite[] sprNumber;
    GameObject objBigComboText;

    /// <summary>
    /// Added to local positions, these place the big combo label 30 units above the anchor and the
    /// digit row 30 units below it.
    /// </summary>
    Vector3 vBigComboPosition1 = new Vector3(0, 30, 0);
    Vector3 vBigComboPosition2 = new Vector3(0, -30, 0);

    public enum ComboType
    {
        Increase,
        Keep,
        False,

        Max
    }

    public static ComboManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        return s_Instance ? true : false;
    }

    public void InitInstance()
    {
        if (s_Instance == null)
            s_Instance = this;
        else
            Destroy(gameObject);
    }

    public void Init()
    {
        nComboCount = 0;
        vComboEffectPosition = GameObject.Find("-ComboEffectUI").transform.position;
        objComboLow = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_low", typeof(GameObject));
        objComboHigh = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_high", typeof(GameObject));
        objComboText = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_text", typeof(GameObject));
        objBigComboText = (GameObject)Resources.Load("Prefabs/Ingame/ef_combo_bigtext", typeof(GameObject));
    }

    /// <summary>
    /// The count changes only for Increase and False. Keep, and Max, which has no case, leave it as
    /// it is.
    /// </summary>
    public void ComboProcess(ComboType _Type, int _nIncreaseCombo = 1)
    {
        switch (_Type)
        {
            case ComboType.Increase:
                IncreaseCombo(_nIncreaseCombo);  
                break;
            case ComboType.Keep:
                break;
            case ComboType.False:
                ResetCombo();
                break;
        }
    }

    public int GetComboCount()
    {
        return nComboCount;
    }

    public void ResetCombo()
    {
        nComboCount = 0;
    }

    public void IncreaseCombo(int _nCombo = 1)
    {
        nComboCount += _nCombo;
    }

    public void ShowComboEffect()
    {
        // For counts 2 to 5, the low pop is shown with text sprite count−2 (count 3 uses sprite
        // 1). For 6 to 9, the high pop uses the same indexing (count 9 uses sprite 7). For 10 to
        // 99, the high pop is shown with sprite 8 and a two-digit number. Below 2 nothing shows,
        // and from 100 up only the high pop shows.
        if (nComboCount >= 2)
        {
            if(nComboCount <= 5)
            {
                StartCoroutine(ShowPopEffect(objComboLow, 0));
                StartCoroutine(ShowTextEffect(objComboText, sprComboText[nComboCount - 2], 0));
            }
            else
            {
                StartCoroutine(ShowPopEffect(objComboHigh, 0));

                if (nComboCount < 10)
                {
                    StartCoroutine(ShowTextEffect(objComboText, sprComboText[nComboCount - 2], 0));
                }
                else if (nComboCount < 100)
                {
                    StartCoroutine(ShowBigTextEffect(objComboText, sprComboText[8], nComboCount, 0));
                }
            }

        }
    }

    IEnumerator ShowPopEffect(GameObject _objPopEffect, float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        // The instance is created after the coroutine's wait, not during the ShowComboEffect call.
        objCurrentPopEffect = Instantiate(_objPopEffect, vComboEffectPosition, transform.rotation);
        objCurrentPopEffect.transform.SetParent(GlobalData.objGameUICombo.transform);
        objCurrentPopEffect.transform.localScale = Vector3.one;
        objCurrentPopEffect.GetComponent<Animator>().enabled = true;
        // The lifetime is the length of layer 0's current state, read just after the Animator is
        // enabled.
        Destroy(objCurrentPopEffect, objCurrentPopEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }

    IEnumerator ShowTextEffect(GameObject _objComboText, Sprite _imgText, float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        objCurrentTextEffect = Instantiate(_objComboText, vComboEffectPosition, transform.rotation);
        objCurrentTextEffect.transform.SetParent(GlobalData.objGameUICombo.transform);
        objCurrentTextEffect.transform.localScale = Vector3.one;
        // SetNativeSize resizes the image to fit whichever sprite was just assigned.
        objCurrentTextEffect.transform.Find("combo_text").GetComponent<Image>().sprite = _imgText;
        objCurrentTextEffect.transform.Find("combo_text").GetComponent<Image>().SetNativeSize();
        objCurrentTextEffect.GetComponent<Animator>().enabled = true;
        Destroy(objCurrentTextEffect, objCurrentTextEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }

    IEnumerator ShowBigTextEffect(GameObject _objComboText, Sprite _imgText, int _nCombo, float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        objCurrentTextEffect = Instantiate(_objComboText, vComboEffectPosition, transform.rotation);
        objCurrentTextEffect.transform.SetParent(GlobalData.objGameUICombo.transform);
        objCurrentTextEffect.transform.localScale = Vector3.one;
        objCurrentTextEffect.transform.localPosition += vBigComboPosition1;
        objCurrentTextEffect.transform.Find("combo_text").GetComponent<Image>().sprite = _imgText;
        objCurrentTextEffect.transform.Find("combo_text").GetComponent<Image>().SetNativeSize();
        objCurrentTextEffect.GetComponent<Animator>().enabled = true;
        Destroy(objCurrentTextEffect, objCurrentTextEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

        // The number row is a separate object with its own lifetime.
        GameObject objComboCount = Instantiate(objBigComboText, vComboEffectPosition, transform.rotation);
        objComboCount.transform.SetParent(GlobalData.objGameUICombo.transform);
        objComboCount.transform.localScale = Vector3.one;
        objComboCount.transform.localPosition += vBigComboPosition2;
        // Index 10 fills the leading slot, and the other two slots use digit values 0 to 9. For
        // 47, the tens digit is 47/10 = 4 and the ones digit is 47%10 = 7.
        objComboCount.transform.Find("string_big00").GetComponent<Image>().sprite = sprNumber[10];
        objComboCount.transform.Find("string_big01").GetComponent<Image>().sprite = sprNumber[_nCombo / 10];
        objComboCount.transform.Find("string_big02").GetComponent<Image>().sprite = sprNumber[_nCombo % 10];
        objComboCount.GetComponent<Animator>().enabled = true;
        Destroy(objComboCount, objComboCount.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }
}
