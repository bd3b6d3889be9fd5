/*
 * Drives the bottom in-game HUD: four skill gauges and three item counters. Init looks up each
 * skill slot by name, shows only the skills the level enables, and caches the gauge images and
 * counter texts. Each frame, Update refreshes the item counts and moves every gauge toward the
 * ratio reported by SkillManager. When a gauge first reaches full, Update replaces the button with
 * a ready animation, an effect, a sound and particles. ClickSkill undoes that ready state so the
 * slot can fill and trigger again.
 */
using UnityEngine;
using UnityEngine.UI;

using SOLVITIX;

public class UIUpdaterBottom : MonoBehaviour
{
    GameObject objReady = null;

    /// <summary>
    /// All four-slot arrays are indexed by SkillManager.SkillColor cast to int.
    /// </summary>
    public GameObject[] objSkill = new GameObject[4];
    GameObject[] objSkillParent = new GameObject[4];
    Image[] imgSkillGage = new Image[4];
    Animator[] objSkillAnimation = new Animator[4];
    bool[] bSkillReady = new bool[4];
    GameObject[] objReadyOn = new GameObject[4];

    public Text txtStage;

    Text[] objItemText = new Text[3];

    public void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            // Slots are named -Skill00 to -Skill03.
            objSkillParent[i] = transform.Find("-Skill0" + i.ToString()).gameObject;
            objSkillParent[i].SetActive(LevelData.GetSkill(i));

            imgSkillGage[i] = objSkillParent[i].transform.Find("-Button").transform.Find("-SkillGage").GetComponent<Image>();
            imgSkillGage[i].fillAmount = 0.0f;
        }
        objReady = Resources.Load("Prefabs/Ingame/ef_skillready_text", typeof(GameObject)) as GameObject;

        txtStage.text = GlobalData.nCurrentLevel.ToString();

        objItemText[0] = transform.Find("-Item00").Find("CountBoard").Find("Text").GetComponent<Text>();
        objItemText[1] = transform.Find("-Item01").Find("CountBoard").Find("Text").GetComponent<Text>();
        objItemText[2] = transform.Find("-Item02").Find("CountBoard").Find("Text").GetComponent<Text>();
    }

    void Update()
    {
        if (objItemText[0] != null)
        {
            objItemText[0].text = SOLVITIX.Item.GetCnt(SOLVITIX.Item.eItem.ITEM1).ToString();
        }
        if (objItemText[1] != null)
        {
            objItemText[1].text = SOLVITIX.Item.GetCnt(SOLVITIX.Item.eItem.ITEM2).ToString();
        }
        if (objItemText[2] != null)
        {
            objItemText[2].text = SOLVITIX.Item.GetCnt(SOLVITIX.Item.eItem.ITEM3).ToString();
        }

        for (int i = 0; i < 4; i++)
        {
            // Slots that Init has not filled are skipped.
            if (imgSkillGage[i] == null)
            {
                continue;
            }

            if (LevelData.GetSkill(i))
            {
                // For example, 30 of 60 gives 0.5. The displayed fill moves toward that value by
                // at most 1 per second and is clamped so it never overshoots.
                float fAmount = (float)SkillManager.Instance.GetSkillGage(i) / (float)SkillManager.Instance.GetSkillGageMax(i);

                if (fAmount > imgSkillGage[i].fillAmount)
                {
                    imgSkillGage[i].fillAmount += Time.deltaTime;
                    if (fAmount < imgSkillGage[i].fillAmount)
                    {
                        imgSkillGage[i].fillAmount = fAmount;
                    }
                }
                else if (fAmount < imgSkillGage[i].fillAmount)
                {
                    imgSkillGage[i].fillAmount -= Time.deltaTime;
                    if (fAmount > imgSkillGage[i].fillAmount)
                    {
                        imgSkillGage[i].fillAmount = fAmount;
                    }
                }

                // The ready animation is created once, hidden, and recreated only after
                // ClickSkill's delayed destroy has made the reference null.
                if (objSkillAnimation[i] == null)
                {
                    objSkillAnimation[i] = Instantiate(objSkill[i], objSkillParent[i].transform).GetComponent<Animator>();
                    objSkillAnimation[i].gameObject.SetActive(false);
                }

                // bSkillReady makes the ready effects fire once per fill rather than every frame
                // while the gauge stays full.
                if (bSkillReady[i] == false && imgSkillGage[i].fillAmount >= 1.0f)
                {
                    bSkillReady[i] = true;
                    objSkillParent[i].transform.Find("-Button").gameObject.SetActive(false);
                    objSkillAnimation[i].gameObject.SetActive(true);
                    objSkillAnimation[i].enabled = true;
                    objSkillAnimation[i].SetBool("UseSkill", false);

                    objReadyOn[i] = Instantiate(objReady, objSkillParent[i].transform);
                    objReadyOn[i].GetComponent<Animator>().enabled = true;

                    SOLVITIX.Sound.PlayEff(Sound.eType.FX_ACTIVATE_SKILL, false);
                    ParticleManager.Instance.ParticleSkillReady((SkillManager.SkillColor)i, objSkillParent[i].transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Plays the use animation, restores the button, and destroys the animation object after its
    /// current state length. The ready text is removed at once.
    /// </summary>
    public void ClickSkill(SkillManager.SkillColor _eSkillColor)
    {
        int nSkillColor = (int)_eSkillColor;

        bSkillReady[nSkillColor] = false;

        objSkillAnimation[nSkillColor].SetBool("UseSkill", true);
        objSkillParent[nSkillColor].transform.Find("-Button").gameObject.SetActive(true);
        Destroy(objSkillAnimation[nSkillColor].gameObject, objSkillAnimation[nSkillColor].GetCurrentAnimatorStateInfo(0).length);
        Destroy(objReadyOn[nSkillColor], 0.0f);
    }
}
