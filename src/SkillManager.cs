/*
 * Keeps a charge gauge and an armed flag for each of four bubble colours, Red, Yellow, Green and
 * Blue, indexed by SkillColor. Bubble types are credited to the gauges through IncreaseSkillGage.
 * SetSkill either arms a full colour, emptying its gauge and calling
 * Catapult.Instance.ReloadSkillBubble, or shows a popup whose callback fills the gauge.
 * GetSkillCode packs the armed flags into a five-digit code, which GetSkillReflect and
 * GetSkillReflectEffect map to values from GlobalData. Init must run before play so that the
 * maximums are set.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour
{

    public enum SkillColor
    {
        Red = 0,
        Yellow,
        Green,
        Blue,
        Max
    }

    /// <summary>
    /// Indices 0..3 follow SkillColor; every accessor except GetIsSkillColor throws
    /// IndexOutOfRangeException for any other index.
    /// </summary>
    private int[] nCurrentSkillGage = new int[4];
    private bool[] bCurrentSkill = new bool[4];
    private int[] nMaxSkillGage = new int[4];
    private static SkillManager s_Instance = null;

    public static SkillManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        return (s_Instance ? true : false);
    }

    public void InitInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }


    public void Init()
    {
        // A level gauge of 0 means the level sets none, so the global default maximum is used
        // instead.
        for (int i = 0; i < 4; i++)
        {
            nCurrentSkillGage[i] = 0;
            if (LevelData.GetSkillGage(i) == 0)
            {
                nMaxSkillGage[i] = GlobalData.nSkillGageMax;
            }
            else
            {
                nMaxSkillGage[i] = LevelData.GetSkillGage(i);
            }
        }
    }

    /// <summary>
    /// Every colour variant of a bubble counts toward its base colour, and other types leave all
    /// gauges alone. No cap applies, so a gauge can pass its maximum; SetSkill treats any value at
    /// or above the maximum as full.
    /// </summary>
    public void IncreaseSkillGage(BubbleType _Type)
    {
        switch (_Type)
        {
            case BubbleType.Red:
            case BubbleType.RescueRed:
            case BubbleType.InkRed:
            case BubbleType.OctopusRed:
            case BubbleType.StarfishRed:
            case BubbleType.PlusRed:
            case BubbleType.MinusRed:
                nCurrentSkillGage[0]++;
                break;
            case BubbleType.Yellow:
            case BubbleType.RescueYellow:
            case BubbleType.InkYellow:
            case BubbleType.OctopusYellow:
            case BubbleType.StarfishYellow:
            case BubbleType.PlusYellow:
            case BubbleType.MinusYellow:
                nCurrentSkillGage[1]++;
                break;
            case BubbleType.Green:
            case BubbleType.RescueGreen:
            case BubbleType.InkGreen:
            case BubbleType.OctopusGreen:
            case BubbleType.StarfishGreen:
            case BubbleType.PlusGreen:
            case BubbleType.MinusGreen:
                nCurrentSkillGage[2]++;
                break;
            case BubbleType.Blue:
            case BubbleType.RescueBlue:
            case BubbleType.InkBlue:
            case BubbleType.OctopusBlue:
            case BubbleType.StarfishBlue:
            case BubbleType.PlusBlue:
            case BubbleType.MinusBlue:
                nCurrentSkillGage[3]++;
                break;
        }
    }

    /// <summary>
    /// Arms all four colours without touching the gauges, then asks the catapult to reload its
    /// skill bubble.
    /// </summary>
    public void UseItemSkill()
    {
        bCurrentSkill[0] = true;
        bCurrentSkill[1] = true;
        bCurrentSkill[2] = true;
        bCurrentSkill[3] = true;

        Catapult.Instance.ReloadSkillBubble();
    }

    public int GetSkillGage(SkillColor _eSkillColor)
    {
        return nCurrentSkillGage[(int)_eSkillColor];
    }
    public int GetSkillGage(int _nSkillColor)
    {
        return GetSkillGage((SkillColor)_nSkillColor);
    }

    public int GetSkillGageMax(SkillColor _eSkillColor)
    {
        return nMaxSkillGage[(int)_eSkillColor];
    }
    public int GetSkillGageMax(int _nSkillColor)
    {
        return GetSkillGageMax((SkillColor)_nSkillColor);
    }

    public void ResetSkillGage(SkillColor _eSkillColor)
    {
        nCurrentSkillGage[(int)_eSkillColor] = 0;
    }
    public void ResetSkillGage(int _nSkillColor)
    {
        ResetSkillGage((SkillColor)_nSkillColor);
    }

    public void SetSkill(SkillColor _eSkillColor, bool bIsTutorial = false)
    {
        // Skills can only be set while the game is in the Ready state.
        if (GameManager.GetGameState() != GameManager.GameState.Ready)
        {
            return;
        }

        int nSkillColor_ = (int)_eSkillColor;

        // An armed colour stays armed until ResetSkill, so repeated requests do nothing.
        if (bCurrentSkill[nSkillColor_])
        {
            return;
        }

        if (nCurrentSkillGage[nSkillColor_] < nMaxSkillGage[nSkillColor_])
        {
            // When the gauge is not full, the popup is shown with the colour as a 1-based number;
            // its callback only fills the gauge, so SetSkill must be called again to arm the
            // colour.
            SOLVITIX.PopupSkillCharge.SetTutorial(bIsTutorial);

            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_CLICK);
            SOLVITIX.Popup.Make<SOLVITIX.PopupSkillCharge>("PopupSkillCharge").Show( GlobalData.canvasGameUI.GetComponent<RectTransform>(), nSkillColor_ + 1, ()=>{
                nCurrentSkillGage[nSkillColor_] = nMaxSkillGage[nSkillColor_];
                ParticleManager.Instance.ParticleSkillUse((SkillColor)nSkillColor_);

                // In level 6, filling a gauge also advances an active tutorial.
                if (GlobalData.nCurrentLevel == 6)
                {
                    if (TutorialManager.Instance != null && TutorialManager.Instance.IsTutorial())
                        TutorialManager.Instance.TutorialNext();
                }
            });
        }
        else
        {
            // When the gauge is full: arm the colour, empty its gauge, then update the bottom UI,
            // the catapult and the particles.
            bCurrentSkill[nSkillColor_] = true;
            nCurrentSkillGage[nSkillColor_] = 0;
            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_SKILL_LOAD);
            GameObject.Find("-BottomUI").GetComponent<UIUpdaterBottom>().ClickSkill(_eSkillColor);
            Catapult.Instance.ReloadSkillBubble();
            ParticleManager.Instance.ParticleSkillUse((SkillColor)nSkillColor_);
        }
    }

    /// <summary>
    /// Disarms every colour but leaves the gauges as they are.
    /// </summary>
    public void ResetSkill()
    {
        for (int i = 0; i < 4; i++)
        {
            bCurrentSkill[i] = false;
        }
    }

    public bool GetIsSkill()
    {
        for (int i = 0; i < 4; i++)
        {
            if (bCurrentSkill[i] == true)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetIsSkillColor(SkillColor _Color)
    {
        if (_Color >= SkillColor.Red && _Color < SkillColor.Max)
        {
            return bCurrentSkill[(int)_Color];
        }
        return false;
    }
    public bool GetIsSkillColor(int _nSkillColor)
    {
        return GetIsSkillColor((SkillColor)_nSkillColor);
    }

    /// <summary>
    /// A leading 1 followed by one decimal digit per colour: Red in the thousands, Yellow in the
    /// hundreds, Green in the tens and Blue in the units. Red and Green armed gives 11010; nothing
    /// armed gives 10000.
    /// </summary>
    public int GetSkillCode()
    {
        int nResult = 10000;
        if (bCurrentSkill[0] == true)
        {
            nResult += 1000;
        }
        if (bCurrentSkill[1] == true)
        {
            nResult += 100;
        }
        if (bCurrentSkill[2] == true)
        {
            nResult += 10;
        }
        if (bCurrentSkill[3] == true)
        {
            nResult += 1;
        }
        return nResult;
    }

    public int GetSkillReflect(int _nSkillCode)
    {
        // Every listed code has the Green digit set; nothing armed, any combination without Green,
        // and all four colours armed (11111) fall through to 10.
        int nResult = 10;
        switch (_nSkillCode)
        {
            case 10010:
                nResult = GlobalData.nSkillReflect10010;
                break;
            case 11010:
                nResult = GlobalData.nSkillReflect11010;
                break;
            case 10110:
                nResult = GlobalData.nSkillReflect10110;
                break;
            case 10011:
                nResult = GlobalData.nSkillReflect10011;
                break;
            case 11110:
                nResult = GlobalData.nSkillReflect11110;
                break;
            case 11011:
                nResult = GlobalData.nSkillReflect11011;
                break;
            case 10111:
                nResult = GlobalData.nSkillReflect10111;
                break;
        }
        return nResult;
    }
    public int GetSkillReflectEffect(int _nSkillCode)
    {
        // Uses the same codes as GetSkillReflect and returns 3 for any code that is not listed.
        int nResult = 3;
        switch (_nSkillCode)
        {
            case 10010:
                nResult = GlobalData.nSkillReflectEffect10010;
                break;
            case 11010:
                nResult = GlobalData.nSkillReflectEffect11010;
                break;
            case 10110:
                nResult = GlobalData.nSkillReflectEffect10110;
                break;
            case 10011:
                nResult = GlobalData.nSkillReflectEffect10011;
                break;
            case 11110:
                nResult = GlobalData.nSkillReflectEffect11110;
                break;
            case 11011:
                nResult = GlobalData.nSkillReflectEffect11011;
                break;
            case 10111:
                nResult = GlobalData.nSkillReflectEffect10111;
                break;
        }
        return nResult;
    }
}
